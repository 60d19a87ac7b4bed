/*
 * Replaces the SDK on Android. Six method names are handled on the device through JhSDKCallback,
 * and any other name goes to SDKInterfaceAndroid, which calls the current activity. Login reports
 * a locally generated account id, and buying reports a fixed JSON result.
 */
namespace Soldevio.SDK
{
    using UnityEngine;
    using System;
    using Dalmedex.NX;
    using LitJson;


	public class SDKIfAndroidWithoutSdk : SDKInterfaceAndroid
    {
		public SDKIfAndroidWithoutSdk(){
         }




        public override void SDKCall(string method, string strJson = null)
        {
                try
                {
                    switch (method)
                    {
                        case "login":
                            OnLogin();
                            break;
                        case "logout":
                            OnLogOut();
                            break;
                        case "exit":
                            OnLogExit();
                            break;
                        case "uploadUserData":
                            OnUpdateUserData();
                            break;
                        case "buy":
                            OnBuy();
                            break;
                        case "buyItem":
                            OnBuyItem();
                            break;
                        default:
                            base.SDKCall(method, strJson);
                            break;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError("----AndroidCall Exception----: " + e);
                }

        }

        void OnLogin()
        {
            // The id is stored in PlayerPrefs under "LoginAccId" and reused on later logins; the
            // iOS and PC versions use the same key. On the first login it is the UTC seconds with
            // a number from 0 to 98 appended, without padding: seconds 1000 with a draw of 5 give
            // "10005", and a draw of 42 gives "100042".
            string loginAccId = PlayerPrefs.GetString("LoginAccId");
            if (string.IsNullOrEmpty(loginAccId))
            {
                loginAccId = string.Format("{0}{1}", UnityUtils.secondsOfUTCNow, UnityEngine.Random.Range(0, 99));
                PlayerPrefs.SetString("LoginAccId", loginAccId);
            }

            JsonData ret = new JsonData();
            ret["isUseSDK"] = false;
            ret["uid"] = loginAccId;
            ret["user_name"] = string.Empty;
            ret["session_id"] = "session_id";
			ret["channel_id"] = "soldevio_";
			ret["game_channel_id"] = "soldevio1_";
			ret["game_id"] = "1";
            JhSDKCallback.Instance.LoginSus(ret.ToJson());
        }

        void OnLogOut()
        {
            JhSDKCallback.Instance.LogOut();
        }

        void OnLogExit()
        {
            JhSDKCallback.Instance.ShowExitUI();
        }

        /// <summary>
        /// Accepted and ignored, like buyItem; neither is passed on to the activity.
        /// </summary>
        void OnUpdateUserData()
        {
        }

        void OnBuy()
        {
            // PayBack gets the same fixed JSON on every call.
            JhSDKCallback.Instance.PayBack("{\"intResult\" : 3}");
        }

        void OnBuyItem()
        {
        }
    }
}
