/*
 * Sends recording calls to the Unity player's current activity through JNI, logging exceptions
 * instead of throwing them.
 */
namespace Dalmedex.NX
{
    using UnityEngine;
    using LitJson;
    using System;

    internal class RecordInterfaceAndroid : RecordInterface
    {
        private AndroidJavaObject _jo;

        public RecordInterfaceAndroid()
        {
            using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                // The activity is fetched once. The using block disposes the UnityPlayer class
                // handle, while the activity object is kept for every call.
                _jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            }
        }

        public override void SDKCall(string method, string param = null)
        {
            try
            {
                // With no param the method is called without arguments, so the Java side needs a
                // matching parameterless method.
                if(null == param)
                {
                    _jo.Call(method);
                }
                else
                {
                    _jo.Call(method, param);
                }
            }
            catch(Exception e)
            {
                Debug.LogError("----Record AndroidCall Exception----: " + e);
            }
        }

		public override string SDKCallWithReturn(string method, string param=null)
        {
            try
            {
                if (null == param)
                {
                    return _jo.Call<string>(method);
                }
                else
                {
                    return _jo.Call<string>(method, param);
                }
            }
            catch (Exception e)
            {
                Debug.LogError("----Record AndroidCall Exception----: " + e);
                // A failure returns "0", the same value the PC version always returns.
                return "0";
            }
        }
    }
}
