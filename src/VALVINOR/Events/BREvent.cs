/*
 * Callback delegates with no return value, taking zero to three typed parameters.
 */
namespace VALVINOR.Events
{
    public delegate void BREvent();
    public delegate void BREvent<T>(T iParam);
    public delegate void BREvent<T0, T1>(T0 iParam0, T1 iParam1);
    public delegate void BREvent<T0, T1, T2>(T0 iParam0, T1 iParam1, T2 iParam2);
}
