/*
 * Result codes with three values: success, not available and error.
 */
namespace SWorker
{
	public enum SocialWorkerResult
	{
		Success = 0,
		NotAvailable = 1,
		Error = 2,
	}
}
