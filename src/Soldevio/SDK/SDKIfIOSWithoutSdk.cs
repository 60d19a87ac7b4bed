/*
 * Replaces the SDK on iOS, locally handling the same six methods as the Android version. Other
 * names go to SDKInterfaceIOS, whose SDKCall sends nothing, so on this path only those six methods
 * have any effect.
 */
namespace Soldevio.SDK
{
    using UnityEngine;
    using System;
    using Dalmedex.NX;
    using LitJson;

	public class SDKIfIOSWithoutSdk : SDKInterfaceIOS
    {
		public SDKIfIOSWithoutSdk(){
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
            // Shares the "LoginAccId" PlayerPrefs key with the other versions, so a stored id is
            // reused. A new id is the UTC seconds followed by a draw from 0 to 98: seconds 2000
            // with a draw of 9 give "20009".
            string accountId = PlayerPrefs.GetString("LoginAccId");
            if (string.IsNullOrEmpty(accountId))
            {
                accountId = string.Format("{0}{1}", UnityUtils.secondsOfUTCNow, UnityEngine.Random.Range(0, 99));
                PlayerPrefs.SetString("LoginAccId", accountId);
            }

            // The fields match the Android and PC login JSON, with isUseSDK false.
            JsonData loginData = new JsonData();
            loginData["isUseSDK"] = false;
            loginData["uid"] = accountId;
            loginData["user_name"] = string.Empty;
            loginData["session_id"] = "session_id";
            loginData["channel_id"] = "soldevio_";
            loginData["game_channel_id"] = "soldevio1_";
            loginData["game_id"] = "1";
            JhSDKCallback.Instance.LoginSus(loginData.ToJson());
        }

        void OnLogOut()
        {
            JhSDKCallback.Instance.LogOut();
        }

        void OnLogExit()
        {
            // Exit is handed to Lua's ShowExitUI; nothing here quits the application.
            JhSDKCallback.Instance.ShowExitUI();
        }

        /// <summary>
        /// Accepted and ignored, as is buyItem.
        /// </summary>
        void OnUpdateUserData()
        {
        }

        void OnBuy()
        {
            // The same fixed JSON on every purchase request.
            JhSDKCallback.Instance.PayBack("{\"intResult\" : 3}");
        }

        void OnBuyItem()
        {
        }
	}
}
