/*
 * Registers the app's proxies with AppFacde in a fixed order, so KeyWord starts its bundle load
 * before the others register, and removes them again by name.
 */
namespace Dalmedex.NX
{
    using UnityEngine;

    public class ModulesLoader : Singleton<ModulesLoader>
    {
        public ModulesLoader()
        {
        }

        public void InitModules()
        {
            AppFacde.Instance.RegisterProxy(new KeyWordProxy());
            AppFacde.Instance.RegisterProxy(new LuaProxy());
            AppFacde.Instance.RegisterProxy(new SDKProxy());
            AppFacde.Instance.RegisterProxy(new ClientErrorProxy());
            AppFacde.Instance.RegisterProxy(new LoadingProxy());
			AppFacde.Instance.RegisterProxy(new RecordProxy());
        }
        /// <summary>
        /// Removes by name, so each string must equal the name that proxy passed to BaseProxy.
        /// </summary>
        public void DestroyModels()
        {
            AppFacde.Instance.RemoveProxy("KeyWord");
            AppFacde.Instance.RemoveProxy("Lua");
            AppFacde.Instance.RemoveProxy("SDK");
            AppFacde.Instance.RemoveProxy("ClientError");
            AppFacde.Instance.RemoveProxy("Loading");
			AppFacde.Instance.RemoveProxy("Record");
        }
    }

}
