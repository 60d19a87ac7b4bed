/*
 * Hosts a single Lua runtime for the game. LuaManager.New waits for shader setup, then attaches
 * the component to the scene object named LuaManager. Awake creates the LuaLoader and LuaState,
 * opens native libraries and binds C# types. Start then runs Main.lua, adds a LuaLooper and calls
 * MainStart. Other code reaches Lua through Instance by function name, and Destroy calls the quit
 * hook before Close tears the runtime down; LuaLoader supplies script bytes from scripts inserted
 * in memory or from files on disk.
 */
using System.Collections.Generic;
using System.IO;
using System;
using LuaInterface;
using UnityEngine;

namespace Dalmedex.NX
{
    public class LuaLoader : LuaFileUtils
    {
        /// <summary>
        /// Replaces the base class's shared instance with this loader, so the most recently built
        /// LuaLoader is the one stored there.
        /// </summary>
        public LuaLoader()
        {
            instance = this;
            beZip = true;
        }

        /// <summary>
        /// Keys must omit the .lua suffix, because ReadFile strips it before the lookup. The first
        /// content stored under a key stays, and later inserts with the same key are ignored. The
        /// table is static, so every loader shares it.
        /// </summary>
        public static void InsertLuaScript(string key, byte[] content)
        {
            if (!m_dicScript.ContainsKey(key))
            {
                m_dicScript.Add(key, content);
            }
        }

        /// <summary>
        /// Loads the bundle at AppConst.DataPath plus the lower-cased name and registers it with
        /// the lua/ prefix removed; e.g. lua/x.unity3d is searched as x.unity3d. A missing file, or
        /// one that is not a bundle, is skipped without error.
        /// </summary>
        public void AddBundle(string bundleName)
        {
            string path = AppConst.DataPath + bundleName.ToLower();
            if (File.Exists(path))
            {
                AssetBundle bundle = AssetBundle.LoadFromFile(path);
                if (bundle != null)
                {
                    bundleName = bundleName.Replace("lua/", string.Empty);
                    AddSearchBundle(bundleName.ToLower(), bundle);
                }
            }
        }

        /// <summary>
        /// Main.lua is looked up as Main. When neither the in-memory table nor the path from
        /// ResourcePath.GetLuaFilePath has the script, an empty array comes back, not null.
        /// </summary>
        public override byte[] ReadFile(string fileName)
        {
            if (fileName.EndsWith(".lua"))
            {
                fileName = fileName.Substring(0, fileName.Length - 4);
            }
            // A script inserted under this name is read before the file.
            byte[] script;
            if (m_dicScript.TryGetValue(fileName, out script))
            {
                return script;
            }
            fileName = Resource.ResourcePath.GetLuaFilePath(fileName);
            if (File.Exists(fileName))
            {
                return File.ReadAllBytes(fileName);
            }
            return new byte[0];
        }

        static Dictionary<string, byte[]> m_dicScript = new Dictionary<string, byte[]>();
    }

    public class LuaManager : MonoBehaviour
    {
        public static LuaManager Instance
        {
            get
            {
                return m_instance;
            }
        }

        /// <summary>
        /// The component is added only after ShaderManager finishes Init. AddComponent runs Awake
        /// at once, and Start runs afterwards. The scene must already contain a GameObject named
        /// LuaManager.
        /// </summary>
        public static void New()
        {
            ShaderManager.Instance.Init(delegate ()
            {
                GameObject obj = GameObject.Find("LuaManager");
                m_instance = obj.AddComponent<LuaManager>();
            });
        }

        /// <summary>
        /// MainOnApplicationQuit runs while the Lua state is still alive. Close then calls the Lua
        /// teardown hook and frees the state, after which Instance is null.
        /// </summary>
        public static void Destroy()
        {
            if (null != m_instance)
            {
                m_instance.CallFunction("MainOnApplicationQuit");

                m_instance.Close();
                Destroy(m_instance);
                m_instance = null;
            }
        }

        public static void CheckUpdate()
        {

        }

        /// <summary>
        /// Order matters: the state is started and delegates are set up before Main.lua runs, and
        /// the looper gets the state only after Main.lua has loaded.
        /// </summary>
        public void InitStart()
        {
            m_luaState.Start();
            DelegateFactory.Init();
            StartMain();
            StartLooper();
        }

        public void DoFile(string filename)
        {
            m_luaState.DoFile(filename);
        }

        /// <summary>
        /// A name with no Lua function is ignored silently; the function reference is disposed
        /// after each call.
        /// </summary>
        public void CallFunction(string funcName)
        {
            LuaFunction func = m_luaState.GetFunction(funcName);
            if (func != null)
            {
                func.Call();
                func.Dispose();
            }
        }

        public void CallFunction(string funcName, object parms)
        {
            LuaFunction func = m_luaState.GetFunction(funcName);
            if (func != null)
            {
                func.Call(parms);
                func.Dispose();
            }
        }

        /// <summary>
        /// Returns the Lua function's return values, or an empty array if no function has that
        /// name.
        /// </summary>
        public object[] LazyCall(string funcName, params object[] args)
        {
            object[] ret = new object[0];
            LuaFunction func = m_luaState.GetFunction(funcName);
            if (func != null)
            {
                ret = func.LazyCall(args);
                func.Dispose();
            }
            return ret;
        }

        /// <summary>
        /// Unlike the call helpers, this hands back the reference undisposed, so the caller is left
        /// to dispose it.
        /// </summary>
        public LuaFunction GetFunction(string funcName)
        {
            return m_luaState.GetFunction(funcName);
        }

        public LuaTable GetTable(string strName)
        {
            return m_luaState.GetTable(strName);
        }

        public void LuaGC()
        {
            m_luaState.LuaGC(LuaGCOptions.LUA_GCCOLLECT);
        }

        /// <summary>
        /// Calls MainOnDetroy first, since it needs a live state. It then frees the loader, the
        /// looper component and, after a full collection, the Lua state.
        /// </summary>
        public void Close()
        {
            CallFunction("MainOnDetroy");
            if (m_loader != null)
            {
                m_loader.Dispose();
                m_loader = null;
            }
            if (null != m_loop)
            {
                m_loop.Destroy();
                Destroy(m_loop);
                m_loop = null;
            }
            if (null != m_luaState)
            {
                m_luaState.LuaGC(LuaGCOptions.LUA_GCCOLLECT);
                m_luaState.Dispose();
                m_luaState = null;
            }
        }

        void StartLooper()
        {
            m_loop = gameObject.AddComponent<LuaLooper>();
            m_loop.luaState = m_luaState;
        }

        /// <summary>
        /// Pushes the registry's _LOADED table, then opens each cjson variant and stores the module
        /// left on top of the stack under its name in _LOADED (index -2), so require finds cjson
        /// and cjson.safe. The _LOADED table stays on the stack until Awake clears it.
        /// </summary>
        protected void OpenCJson()
        {
            m_luaState.LuaGetField(LuaIndexes.LUA_REGISTRYINDEX, "_LOADED");
            m_luaState.OpenLibs(LuaDLL.luaopen_cjson);
            m_luaState.LuaSetField(-2, "cjson");

            m_luaState.OpenLibs(LuaDLL.luaopen_cjson_safe);
            m_luaState.LuaSetField(-2, "cjson.safe");
        }

        private void StartMain()
        {
            m_luaState.DoFile("Main.lua");
        }

        void OpenLibs()
        {
            m_luaState.OpenLibs(LuaDLL.luaopen_bit);
            m_luaState.OpenLibs(LuaDLL.luaopen_socket_core);
            OpenCJson();
        }

        /// <summary>
        /// Builds the runtime before Start. The loader must exist before any script is read, and
        /// LuaSetTop(0) empties the stack left by OpenLibs before types are bound.
        /// </summary>
        void Awake()
        {
            m_loader = new LuaLoader();
            m_luaState = new LuaState();
            OpenLibs();
            m_luaState.LuaSetTop(0);
            LuaBinder.Bind(m_luaState);
            LuaCoroutine.Register(m_luaState, this);
        }

        void Start()
        {
            m_fltLastTime = Time.realtimeSinceStartup;
            InitStart();
            CallFunction("MainStart");
        }

        void OnDestroy()
        {

        }

        /// <summary>
        /// Passes Lua the pause flag and the real seconds since Start or the previous pause event.
        /// E.g. Start at 10 s and a pause at 70 s sends 60, and a resume at 100 s then sends 30.
        /// </summary>
        void OnApplicationPause(bool pauseStatus)
        {
            LuaFunction func = m_luaState.GetFunction("MainOnApplicationPause");
            if (func != null)
            {
                func.Call(pauseStatus, Time.realtimeSinceStartup - m_fltLastTime);
                func.Dispose();
            }
            m_fltLastTime = Time.realtimeSinceStartup;
        }

        static LuaManager m_instance;

        LuaState m_luaState;
        LuaLoader m_loader;
        LuaLooper m_loop = null;

        private float m_fltLastTime;
    }
}
