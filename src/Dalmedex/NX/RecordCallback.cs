/*
 * Bridges recording events to the Lua table "RecordCallback". Each public method forwards to the
 * Lua function of the same name with string arguments, and OnResToStringOver also passes a byte
 * array. RecordManager calls OnConvertOver, OnResToStringOver and ErrorEvent. The component lives
 * on the "RecordTool" GameObject, which RecordManager also uses. When Lua is not running, or the
 * table or function is missing, the event is dropped.
 */
namespace Dalmedex.NX
{
    using UnityEngine;
    using LuaInterface;

    public class RecordCallback : MonoBehaviour
    {
        private static RecordCallback _instance = null;
        public const string CALLBACK_GAMEOBJECT_NAME = "RecordTool";

        public static RecordCallback Instance
        {
            get
            {
                // Reuses an existing "RecordTool" object and adds this component if it lacks one;
                // otherwise creates the object and keeps it across scene loads.
                if (null == _instance)
                {
                    GameObject gm = GameObject.Find(CALLBACK_GAMEOBJECT_NAME);
                    if (null == gm)
                    {
                        gm = new GameObject(CALLBACK_GAMEOBJECT_NAME);
                        DontDestroyOnLoad(gm);
                        _instance = gm.AddComponent<RecordCallback>();
                    }
                    else
                    {
                        _instance = gm.GetComponent<RecordCallback>();

                        if (null == _instance)
                        {
                            _instance = gm.AddComponent<RecordCallback>();
                        }
                    }
                }
                return _instance;
            }
        }

        public void OnStartRecording()
        {
            ToLuaCall("OnStartRecording");
        }

        public void OnCancelRecording()
        {
            ToLuaCall("OnCancelRecording");
        }

        public void OnStopRecording(string deltaTime)
        {
            ToLuaCall("OnStopRecording", deltaTime);
        }

        public void OnPlayingRecord()
        {
            ToLuaCall("OnPlayingRecord");
        }

        public void OnStopPlayRecord()
        {
            ToLuaCall("OnStopPlayRecord");
        }

        public void OnConvertOver(string fileName)
        {
            ToLuaCall("OnConvertOver", fileName);
        }

        public void OnResToStringOver(string content, byte[] bytes)
        {
            // Takes two arguments, so it cannot go through ToLuaCall. As in ToLuaCall, the
            // function handle is disposed after the call.
            LuaTable recordTable = LuaManager.Instance.GetTable("RecordCallback");
            if (null != recordTable)
            {
                LuaFunction fun = recordTable.GetLuaFunction("OnResToStringOver");
                if (null != fun)
                {
                    fun.Call<string, byte[]>(content, bytes);
                    fun.Dispose();
                }
            }
        }

        public void ErrorEvent(string errType)
        {
            ToLuaCall("ErrorEvent", errType);
        }

        /// <summary>
        /// A null args becomes an empty string, so Lua always receives one string. The function is
        /// looked up on every call and disposed afterwards.
        /// </summary>
        private void ToLuaCall(string method, string args = null)
        {
            if (null != LuaManager.Instance)
            {
                if (null == args)
                    args = string.Empty;

                LuaTable recordTable = LuaManager.Instance.GetTable("RecordCallback");
                if (null != recordTable)
                {
                    LuaFunction fun = recordTable.GetLuaFunction(method);
                    if (null != fun)
                    {
                        fun.Call<string>(args);
                        fun.Dispose();
                    }
                }
            }
        }
    }
}
