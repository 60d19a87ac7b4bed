/*
 * Lets Lua request a return to the login flow and carries it out on the C# side. BackToLogin only
 * raises isBackToLogin. OnBackToLogin, kept out of the Lua bindings, clears the flag, removes the
 * Lua proxy, empties model pools and sounds, forces unused assets out and reruns the UpdateManager
 * load; OnUpdateFinish then registers a new LuaProxy.
 */
using UnityEngine;

namespace Dalmedex.NX
{
    public class LuaToCsInterface
    {
        public static LuaToCsInterface Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new LuaToCsInterface();
                }
                return m_instance;
            }
        }

        public void BackToLogin()
        {
            isBackToLogin = true;
        }

        [LuaInterface.NoToLua]
        public void OnBackToLogin()
        {
            isBackToLogin = false;
            Singleton<AppFacde>.Instance.RemoveProxy("Lua");
            UIModelManager.Instance.DestroyAll(-1);
            IconModelPool.Instance.DestroyAll(-1);
            GameModelPool.Instance.DestroyAll(-1);
            SoundManager.Instance.ClearSoundAndMusic(-1);
            Resource.ResourceManager.isForceUnLoad = true;
            Resource.ResourceManager.Instance.UnloadUnusedAssets();
            Resource.UpdateManager.Instance.StartCoroutine(Resource.UpdateManager.Instance.Load(OnUpdateFinish));
        }

        private void OnUpdateFinish()
        {
            Debug.Log("OnUpdateFinish");
            Singleton<AppFacde>.Instance.RegisterProxy(new LuaProxy());
        }

        private static LuaToCsInterface m_instance;
        public bool isBackToLogin;
    }
}
