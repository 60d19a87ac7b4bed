/*
 * Both methods only turn a null param into an empty string and make no native call. SDKCall
 * therefore does nothing, and SDKCallWithReturn always returns an empty string rather than the "0"
 * the Android and PC versions give.
 */
namespace Dalmedex.NX
{
    using UnityEngine;
    using LitJson;
    using System;

    internal class RecordInterfaceIOS : RecordInterface
    {
        public RecordInterfaceIOS()
        {

        }

        public override void SDKCall(string method, string param = null)
        {
            try
            {
                if (null == param)
                {
                    param = string.Empty;
                }
            }
            catch (Exception e)
            {
                Debug.LogError("----Record SDKCall Exception----: " + e);
            }
        }

		public override string SDKCallWithReturn(string method, string param=null)
        {
            try
            {
                if (null == param)
                {
                    param = string.Empty;
                }
            }
            catch (Exception e)
            {
                Debug.LogError("----Record SDKCallWithReturn Exception----: " + e);
            }

            return string.Empty;
        }

    }
}
