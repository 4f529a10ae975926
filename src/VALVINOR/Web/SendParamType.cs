/*
 * Two ways to send request parameters: GET is 0, POST is 1.
 */
using UnityEngine;

namespace VALVINOR.Web {
	public enum SendParamType {

		GET = 0,
		POST = 1
	}
}
