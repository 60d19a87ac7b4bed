/*
 * Emulates the SDK locally for the editor and any platform without its own version, and is the
 * fallback in both branches of JhSDKInterface.Instance. SDKCall answers login, logout, exit and
 * buying through JhSDKCallback and copies text to the clipboard. SDKCallWithReturn answers with
 * the device id, the clipboard text, a keyboard height of 0 and empty SDK info as JSON. Unknown
 * names do nothing in SDKCall and return an empty string from SDKCallWithReturn.
 */
namespace Soldevio.SDK
{
    using UnityEngine;
    using System;
    using Dalmedex.NX;
    using LitJson;

    public class SDKInterfacePc : JhSDKInterface
    {
        public SDKInterfacePc()
        {
            Debug.Log("------SDKInterfacePc-------");
        }

        public override void Init()
        {
            Debug.Log("-----SDKInterfacePc Init-----");
            SDKCall("init", null);
        }

        public override void SDKCall(string method, string strJson = null)
        {
            try
            {
                // There is no default case, so names outside this list, "init" included, are
                // ignored.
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
                    case "copyTextToClipboard":
                        OnCopyTextToClipboard(strJson);
                        break;
                }
            }
            catch (Exception e)
            {
                Debug.LogError("----AndroidCall Exception----: " + e);
            }
        }

        public override string SDKCallWithReturn(string method, string strJson = null)
        {
            try
            {
                switch (method)
                {
                    case "getUUID":
                        // The same device id source the Android version uses for getUUID.
                        return UnityEngine.SystemInfo.deviceUniqueIdentifier;
                    case "getTextFromClipboard":
                        return OnGetTextFromClipboard();
                    case "getKeyboardHeight":
                        // Height 0 makes KeyWordTools.GetKeyBoardHeight return (Screen.height - 0)
                        // / Screen.height = 1.
                        return "{\"height\" : 0}";
                    case "getSdkInfo":
                        JsonData ret = new JsonData();
                        // Empty channel fields here, while the faked login reports the "soldevio_"
                        // channel values.
                        ret["channel_id"] = string.Empty;
                        ret["game_channel_id"] = string.Empty;
                        ret["game_id"] = string.Empty;
                        return ret.ToJson();
                }
            }
            catch (Exception e)
            {
                Debug.LogError("----AndroidCall Exception----: " + e);
            }

            return string.Empty;
        }

        void OnLogin()
        {
            // The same PlayerPrefs id as the without-SDK classes: stored once and reused
            // afterwards. A new id is the UTC seconds followed by a draw from 0 to 98.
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
        /// uploadUserData and buyItem are accepted and do nothing.
        /// </summary>
        void OnUpdateUserData()
        {

        }

        void OnBuy()
        {
            // The same fixed JSON result as the without-SDK classes.
            JhSDKCallback.Instance.PayBack("{\"intResult\" : 3}");
        }

        void OnBuyItem()
        {
        }

        void OnCopyTextToClipboard(string str)
        {
            // Copies through a throwaway TextEditor: its text is set, it takes focus, and Copy
            // puts the text on the system clipboard.
            TextEditor te = new TextEditor();
            te.text = str;
            te.OnFocus();
            te.Copy();
        }

        string OnGetTextFromClipboard()
        {
            // Reads back what OnCopyTextToClipboard put there, or anything else on the system
            // clipboard.
            return GUIUtility.systemCopyBuffer;
        }
    }
}
