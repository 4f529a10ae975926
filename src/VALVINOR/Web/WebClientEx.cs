/*
 * A WebClient whose requests get a configurable timeout in milliseconds, with a default of 30000,
 * or 30 seconds.
 */
using System;
using System.Net;

namespace VALVINOR.Web {
	public class WebClientEx : WebClient {
		
		private const int TIME_OUT_DEFAULT	= 30000;
		
		private int mTimeOutSpan;
		
		public WebClientEx() : this( TIME_OUT_DEFAULT ) {
		}
		
		public WebClientEx( int iTimeOutSpan ) {
			mTimeOutSpan = iTimeOutSpan;
		}
		
		public int getTimeOutSpan() {
			return mTimeOutSpan;
		}
		
		public void setTimeOutSpan( int iTimeOutSpan ) {
			mTimeOutSpan = iTimeOutSpan;
		}
		
		protected override WebRequest GetWebRequest( Uri iUrl ) {
			WebRequest aWebReq = base.GetWebRequest(iUrl);
			// Read for each request, so setTimeOutSpan affects requests created after the call.
			aWebReq.Timeout = this.mTimeOutSpan;
			return aWebReq;
		}
	}
}
