/*
 * iOS stub: Init and SDKCall only turn null into an empty string and send nothing.
 * SDKCallWithReturn always returns an empty string, so keyboard height, UUID and SDK info requests
 * all get empty results.
 */
namespace Soldevio.SDK
{
    using UnityEngine;
    using System;
    using Dalmedex.NX;

    public class SDKInterfaceIOS : JhSDKInterface
    {
		public SDKInterfaceIOS(){}

		public override void Init()
        {
			Debug.Log ("-----SDKInterfaceAndroid Init-----");
			SDKCall ("init", null);
		}

        public override void SDKCall(string method, string strJson = null)
        {
            try
            {
                if (null == strJson)
                {
                    strJson = string.Empty;
                }
            }
            catch (Exception e)
            {
                Debug.LogError("----SDKCall Exception----: " + e);
            }
        }

		public override string SDKCallWithReturn(string method, string strJson = null)
        {
            return string.Empty;
        }
    }
}
