// Stand-in for tolua's LuaLooper, LuaFileUtils, LuaCoroutine and its attributes
// (MonoPInvokeCallbackAttribute, NoToLuaAttribute).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace LuaInterface
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type) { }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class NoToLuaAttribute : Attribute { }

    // Where DoFile and require get scripts; the game's LuaLoader overrides ReadFile.
    public class LuaFileUtils
    {
        protected static LuaFileUtils instance = null;
        public bool beZip = false;
        protected Dictionary<string, AssetBundle> zipMap = new Dictionary<string, AssetBundle>();

        public static LuaFileUtils Instance { get { return instance ?? (instance = new LuaFileUtils()); } }

        /// <summary>
        /// ReadFile here only adds .lua and reads that path relative to the working directory,
        /// ignoring beZip and the bundles in zipMap; tolua's searches its list of search paths, or
        /// reads from the bundles when beZip is set.
        /// </summary>
        public virtual byte[] ReadFile(string fileName)
        {
            if (!fileName.EndsWith(".lua")) fileName += ".lua";
            return File.Exists(fileName) ? File.ReadAllBytes(fileName) : null;
        }

        public void AddSearchBundle(string name, AssetBundle bundle) { zipMap[name] = bundle; }

        public virtual void Dispose()
        {
            instance = null;
            foreach (AssetBundle bundle in zipMap.Values) bundle.Unload(true);
            zipMap.Clear();
        }
    }

    // Calls the script's global Update(deltaTime, unscaledDeltaTime), LateUpdate() and
    // FixedUpdate(fixedDeltaTime) each frame when they exist.
    public class LuaLooper : MonoBehaviour
    {
        public LuaState luaState = null;

        void Update() { CallLua("Update", Time.deltaTime, Time.unscaledDeltaTime); }
        void LateUpdate() { CallLua("LateUpdate"); }
        void FixedUpdate() { CallLua("FixedUpdate", Time.fixedDeltaTime); }

        void CallLua(string name, params object[] args)
        {
            if (luaState != null && luaState.L != IntPtr.Zero) luaState.CallGlobal(name, args);
        }

        public void Destroy() { luaState = null; }
    }

    // tolua's coroutine globals: StartCoroutine(f, ...), StopCoroutine(co), and inside a coroutine
    // WaitForSeconds(t), WaitForFixedUpdate(), WaitForEndOfFrame(), Yield(o), each resumed by a
    // Unity coroutine on the given MonoBehaviour.
    public static class LuaCoroutine
    {
        static MonoBehaviour behaviour;

        const string Script = @"
local wait = ...
local create, resume, running, status, yield, traceback = coroutine.create, coroutine.resume, coroutine.running, coroutine.status, coroutine.yield, debug.traceback
local stopped = setmetatable({}, { __mode = 'k' })
local function go(co, ...)
  if stopped[co] or status(co) == 'dead' then return end
  local ok, err = resume(co, ...)
  if not ok then error(traceback(co, err), 0) end
end
local function pause(kind, arg)
  local co = running()
  wait(kind, arg, function() go(co) end)
  return yield()
end
function StartCoroutine(f, ...) local co = create(f) go(co, ...) return co end
function StopCoroutine(co) stopped[co] = true end
function WaitForSeconds(t) return pause(1, t) end
function WaitForFixedUpdate() return pause(2) end
function WaitForEndOfFrame() return pause(3) end
function Yield(o) return pause(4, o) end";

        public static void Register(LuaState state, MonoBehaviour mb)
        {
            behaviour = mb;
            LuaDLL.luaL_loadbuffer(state.L, Encoding.UTF8.GetBytes(Script), "=LuaCoroutine");
            LuaDLL.tolua_pushcfunction(state.L, Wait);
            LuaDLL.lua_call(state.L, 1, 0);
        }

        static int Wait(IntPtr L)
        {
            try
            {
                long kind = LuaDLL.lua_tointeger(L, 1);
                object instruction = kind == 1 ? new WaitForSeconds((float)LuaDLL.lua_tonumber(L, 2))
                    : kind == 2 ? new WaitForFixedUpdate() : kind == 3 ? (object)new WaitForEndOfFrame() : ToLua.ToObject(L, 2);
                behaviour.StartCoroutine(Resume(instruction, ToLua.CheckLuaFunction(L, 3)));
                return 0;
            }
            catch (Exception e) { return LuaDLL.toluaL_exception(L, e); }
        }

        static IEnumerator Resume(object instruction, LuaFunction resume)
        {
            yield return instruction;
            if (resume.IsAlive) resume.Call();
            resume.Dispose();
        }
    }
}
