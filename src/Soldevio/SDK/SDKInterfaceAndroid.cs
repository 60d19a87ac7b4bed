/*
 * Passes SDK calls to the Unity player's current activity through JNI, always with one string
 * argument; null becomes an empty string, so the Java methods must take a String. getUUID is
 * answered locally with the device's unique identifier. Exceptions are logged and swallowed, and
 * SDKCallWithReturn then returns an empty string.
 */
namespace Soldevio.SDK
{
    using UnityEngine;
    using System;
    using Dalmedex.NX;
    using LitJson;

    public class SDKInterfaceAndroid : JhSDKInterface
    {
        private AndroidJavaObject m_jo;
		public SDKInterfaceAndroid(){
			Debug.Log ("------SDKInterfaceAndroid-------");
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                // Fetched once here and used for every call; subclasses get it through this
                // constructor.
                m_jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            }
		}

		public override void Init()
        {
			Debug.Log ("-----SDKInterfaceAndroid Init-----");
			// Init is just the "init" call with an empty argument.
			SDKCall ("init", null);
		}

        public override void SDKCall(string method, string strJson = null)
        {
            try
            {
                if(null == strJson)
                {
                    strJson = string.Empty;
                }
                m_jo.Call(method, strJson);
            }
            catch(Exception e)
            {
                Debug.LogError("----AndroidCall Exception----: " + e);
            }
        }

		public override string SDKCallWithReturn(string method, string strJson = null)
        {
            try
            {
				if ("getUUID" == method)
				{
					return UnityEngine.SystemInfo.deviceUniqueIdentifier;
				}

				if (null == strJson)
                {
                    strJson = string.Empty;
                }
                
                return m_jo.Call<string>(method, strJson);
            }
            catch (Exception e)
            {
                Debug.LogError("----AndroidCall Exception----: " + e);
            }

            return string.Empty;
        }
    }
}
