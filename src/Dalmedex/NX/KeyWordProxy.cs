/*
 * Loads the chat filter words and the loading configuration from the "config/proxy" asset bundle
 * the first time this proxy registers. The bundle's text assets are dispatched by asset name. The
 * keyword tree is deserialized into KeyWordTools.Instance.keyTreeB, the dynamic load config is
 * handed to ResourceManager, and any other asset is ignored. The bundle is unloaded once the loop
 * has run.
 */
namespace Dalmedex.NX
{
    using UnityEngine;
    using Resource;

    public class KeyWordProxy : BaseProxy
    {
        /// <summary>
        /// Static, so the load runs once per process even if the proxy is created and registered
        /// again; it is set before the asynchronous load begins.
        /// </summary>
        public static bool isLoadKeyWord = false;

        public KeyWordProxy() : base("KeyWord") { }

        protected override void OnRegister()
        {
            base.OnRegister();
            if (false == isLoadKeyWord)
            {
                isLoadKeyWord = true;

                //屏蔽字库&　loading配置，先加载
                ABFileLoader loader = new ABFileLoader("config/proxy", true);
                ResourceManager.Instance.LoadLoader(loader, (AssetBundleLoader lb) =>
                {
                    var assets = loader.LoadAllAssets<TextAsset>();
                    for (int i = 0, count = assets.Length; i < count; ++i)
                    {
                        switch(assets[i].name)
                        {
                            case "data_chat_key_word":
                                DealChatWord(assets[i]);
                                break;
                            case "dynmoduleres":
                                DealLodingConfig(assets[i]);
                                break;
                        }
                    }
                    ResourceManager.Instance.Unload("config/proxy", true, false);
                }, true);
            }
        }

        private void DealChatWord(TextAsset txtData)
        {
            // Deserialization reports through a callback. A null result leaves any earlier tree in
            // place, and until a tree is set Replace only strips emoji and leaves the words as
            // they are.
            UnSerialProto.Instance.UnSerialize(txtData.bytes, typeof(KeyWordTreeB), (object obj) =>
            {
                if (null != obj) {
                    KeyWordTools.Instance.keyTreeB = ((KeyWordTreeB)obj);
                }
            });
        }
        private void DealLodingConfig(TextAsset txtData)
        {
            UnSerialProto.Instance.UnSerialize(txtData.bytes, typeof(DynLoadConfigData), (object obj) =>
            {
                if (null != obj)
                {
                    ResourceManager.Instance.SetLoadingConfig((DynLoadConfigData)obj);
                }
            });
        }
    }
}
