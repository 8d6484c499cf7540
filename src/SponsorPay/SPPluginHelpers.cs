/*
 * Provides plain data types in the SponsorPay namespace: a longitude/latitude pair, and response
 * classes that add error and availability or transaction fields to a shared success flag. A helper
 * logs a warning that names the method that called it.
 */
using UnityEngine;


namespace SponsorPay {
    public class SPLocation {
        public double Long { get; set;  }
        public double Lat { get;  set; }  
    }


    public class SPUtils
    {
        public static void printWarningMessage()
        {
            Debug.Log("WARNING: SponsorPay plugin is not available on this platform.");
            Debug.Log("WARNING: the \"" + GetMethodName() + "\" method does not do anything");
        }

        private static string GetMethodName()
        {
            System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace();
            // Frame 0 is GetMethodName and frame 1 is printWarningMessage, so frame 2 is the
            // method that called printWarningMessage. JIT inlining can shift these frames.
            System.Diagnostics.StackFrame sf = st.GetFrame(2);
            return sf.GetMethod().Name;
        }
	}


    public class BrandEngageResponse : AbstractResponse
    {
        public string error { get; set; }
        public bool offersAvailable { get; set; }
    }

    public class InterstitialResponse : AbstractResponse
    {
        public string error { get; set; }
        public bool adsAvailable { get; set; }
    }

	public class InterstitialAdStatus : AbstractResponse
	{
		public string error { get; set; }
		public string closeReason { get; set; } 
	}

    public class VCSResponse : AbstractResponse
    {
        public RequestError error { get; set; }
        public SuccessfulCurrencyResponse transaction { get; set; }
    }


    public class AbstractResponse
    {
        public bool success { get; set; }
    }

}
