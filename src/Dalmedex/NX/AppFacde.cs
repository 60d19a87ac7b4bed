/*
 * Singleton registry that stores proxies by their proxyName, calling a proxy's Register when it is
 * added and UnRegister when it is removed.
 */
using System.Collections.Generic;

namespace Dalmedex.NX
{
    public class AppFacde : Singleton<AppFacde>
    {
        private Dictionary<string, BaseProxy> m_dicProxy = new Dictionary<string, BaseProxy>();

        #region ProxyName

        public const string KeyWord = "KeyWord";
        public const string Lua = "Lua";
        public const string SDK = "SDK";
        public const string Loading = "Loading";
		public const string ClientError = "ClientError";
		public const string Record = "Record";
		

        #endregion

        /// <summary>
        /// A proxy whose name is already present is ignored, and its Register is not called, so the
        /// first instance stays registered.
        /// </summary>
        public void RegisterProxy(BaseProxy proxy)
        {
            if (false == m_dicProxy.ContainsKey(proxy.proxyName))
            {
                m_dicProxy.Add(proxy.proxyName, proxy);
                proxy.Register();
            }
        }

        public BaseProxy RetrieveProxy(string name)
        {
            if (m_dicProxy.ContainsKey(name))
            {
                return m_dicProxy[name];
            }
            return null;
        }

        /// <summary>
        /// Returns null for an unknown name; if the stored proxy is not a T, the cast throws
        /// InvalidCastException.
        /// </summary>
        public T RetrieveProxy<T>(string name) where T : BaseProxy
        {
            if (m_dicProxy.ContainsKey(name))
            {
                return (T) m_dicProxy[name];
            }
            return null;
        }

        /// <summary>
        /// UnRegister runs while the proxy is still in the map; an unknown name does nothing.
        /// </summary>
        public void RemoveProxy(string name)
        {
            if (m_dicProxy.ContainsKey(name))
            {
                m_dicProxy[name].UnRegister();
                m_dicProxy.Remove(name);
            }
        }
    }
}
