/*
 * Each public handler logs through Log, which does nothing, then calls the Lua function of the
 * same name in the "SDKCallback" table with its string argument. The without-SDK and PC classes
 * call LoginSus, LogOut, ShowExitUI and PayBack directly. Events reach Lua only while LuaManager
 * is running and the table has the function.
 */
namespace Soldevio.SDK
{
    using UnityEngine;
    using Resource;
    using LitJson;
    using Dalmedex.NX;

    /// <summary>
    /// Receives SDK events by name on the "SoltedorSDK" object and forwards them to the Lua table
    /// "SDKCallback".
    /// </summary>
    public class JhSDKCallback : MonoBehaviour
    {
        private static JhSDKCallback m_instance = null;
        public const string CALLBACK_GAMEOBJECT_NAME = "SoltedorSDK";

        public const string ServerLoginUrl = "http://203.0.113.2/user/sdk/login.php";


        public static JhSDKCallback Instance 
        {
            get
            {
                if (null == m_instance)
                {
                    // Reuses an object with this name if one exists and takes its component.
                    // Otherwise it creates the object, keeps it across scene loads and adds the
                    // component.
                    GameObject go = GameObject.Find(CALLBACK_GAMEOBJECT_NAME);
                    if (null == go)
                    {
                        go = new GameObject(CALLBACK_GAMEOBJECT_NAME);
                        DontDestroyOnLoad(go);
                        m_instance = go.AddComponent<JhSDKCallback>();
                    }
                    else
                    {
                        m_instance = go.GetComponent<JhSDKCallback>();
                    }
                }

                return m_instance; 
            }
        }

/// <summary>
/// Handler names must equal the Lua function names, since ToLuaCall looks each function up by the
/// same string.
/// </summary>
public void InitSus(string param = null)
	{
        Log("Init sus" + param);
		ToLuaCall ("InitSus", param);
	}

    public void InitFail(string param = null)
    {
        Log("Init fail" + param);
		ToLuaCall ("InitFail", param);
	}

    public void LoginSus(string param = null)
    {
        Log("LoginSus" + param);
		ToLuaCall ("LoginSus", param);
	}

    public void LoginFail(string param = null)
    {
        Log("LoginFail" + param);
		ToLuaCall ("LoginFail", param);
	}

    public void LogOut(string param = null)
    {
        Log("LogOut" + param);
		ToLuaCall ("LogOut", param);
	}

    public void LogOutFail(string param = null)
    {
		Log ("LogOutFail"+param);
		ToLuaCall ("LogOutFail", param);
	}

    public void ShowExitUI(string param = null)//用于CP
    {
        Log("ShowExitUI" + param);
		ToLuaCall ("ShowExitUI", param);
    }

    public void PayBack(string param = null)
    {
        Log("PayBack" + param);
		ToLuaCall ("PayBack", param);
	}

    void Log(string param)
    {
    }

    /// <summary>
    /// A null argument becomes an empty string. The function is looked up on every call and
    /// disposed after it, and a missing runtime, table or function drops the event without a log.
    /// </summary>
    void ToLuaCall(string name, string parms)
    {
        if (null != LuaManager.Instance)
        {
            if (null == parms)
                parms = string.Empty;
            
            LuaInterface.LuaTable sdkTable = LuaManager.Instance.GetTable("SDKCallback");
            if (null != sdkTable)
            {
                LuaInterface.LuaFunction fun = sdkTable.GetLuaFunction(name);
                if (null != fun)
                {
                    fun.Call(parms);
                    fun.Dispose();
                }
            }
        }
    }

}
}
