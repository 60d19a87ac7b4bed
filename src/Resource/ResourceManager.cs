/*
 * Loads asset bundles on demand, with reference counting, dependency loading and a cap on
 * concurrent loads, plus XOR byte encoding and protobuf deserialization helpers. Load and
 * LoadLoader map a path to a bundle loader kept in m_dicLoader. OnDealLoadLoader then either
 * answers at once when the bundle is loaded, or queues the request in m_dicRequestVo and starts or
 * queues a StartLoad coroutine. StartLoad loads each dependency first, then the bundle, and
 * OnLoaderLoaded drains the queued requests. Unload and UnloadDep lower counts and drop loaders
 * whose Unload succeeds, while UnloadUnusedAssets resets all of this shared state at once.
 */
using UnityEngine;
using LuaInterface;
using System;
using System.IO;
using ProtoBuf.Meta;
using ProtoBuf;
using System.Collections.Generic;
using System.Text;

namespace Resource
{
    /// <summary>
    /// Lets a coroutine wait on a loader that is being loaded elsewhere. Yielded from a Unity
    /// coroutine, it is stepped until MoveNext returns false, which happens only once loadState is
    /// Loaded.
    /// </summary>
    public class LoaderEnumerator : System.Collections.IEnumerator
    {
        AssetBundleLoader m_loader;

        public LoaderEnumerator(AssetBundleLoader loader)
        {
            m_loader = loader;
        }

        public object Current
        {
            get
            {
                return m_loader.loadState;
            }
        }

        public bool MoveNext()
        {
            return !(AssetBundleLoader.LoadState.Loaded == m_loader.loadState);
        }

        public void Reset()
        {

        }

    }


    public class ResourceManager : MonoBehaviour
    {
        /// <summary>
        /// When true, the next UnloadUnusedAssets sets isUnload on every loader before asking it to
        /// unload, then clears this flag.
        /// </summary>
        public static bool isForceUnLoad = false;
        /// <summary>
        /// With 4, OnDealLoadLoader starts a load while m_intCurLoadCount is 0 through 4, so up to
        /// five StartLoad coroutines run before further bundles wait in m_listRequestLoader.
        /// </summary>
        public static int intLoaderLimit = 4;
        public static bool isDebug = true;

        /// <summary>
        /// Built on the first EncryptBytes call and reused for every later call.
        /// </summary>
        private static byte[] key;
        private static ResourceManager instance;

        /// <summary>
        /// StartLoad coroutines counted as running. A finishing load hands its slot to the next
        /// queued loader instead of decrementing.
        /// </summary>
        private int m_intCurLoadCount;

        /// <summary>
        /// First-in first-out queue of loaders that are waiting for a free load slot.
        /// </summary>
        private List<AssetBundleLoader> m_listRequestLoader = new List<AssetBundleLoader>();
        /// <summary>
        /// Requests waiting on a bundle that is not yet loaded, keyed by bundle name.
        /// </summary>
        private Dictionary<string, List<LoaderRequestVo>> m_dicRequestVo = new Dictionary<string, List<LoaderRequestVo>>();
        /// <summary>
        /// Every registered loader keyed by bundle name, including loaders created only as
        /// dependencies.
        /// </summary>
        private Dictionary<string, AssetBundleLoader> m_dicLoader = new Dictionary<string, AssetBundleLoader>();
        /// <summary>
        /// Maps a module key to its file list. SetLoadingConfig replaces the whole dictionary.
        /// </summary>
        private Dictionary<string, List<UpdateFileInfo>> m_dynLoadData = new Dictionary<string, List<UpdateFileInfo>>();

        #region 工具类
        /// <summary>
        /// A null or empty buffer returns false and leaves tObj untouched. Otherwise the buffer is
        /// deserialized as T with protobuf-net's default runtime model and true is returned.
        /// Exceptions from Deserialize are not caught here.
        /// </summary>
        public static bool UnSerialzeToT<T>(byte[] buffer, ref T tObj)
        {
            if (buffer == null || buffer.Length == 0)
            {
                return false;
            }
            TypeModel model = RuntimeTypeModel.Default;
            MemoryStream ms = new MemoryStream(buffer);
            object obj = model.Deserialize(ms, null, typeof(T));
            tObj = (T)obj;
            return true;
        }

        /// <summary>
        /// 加密数据
        /// </summary>
        /// <returns>The bytes.</returns>
        /// <param name="data">Data.</param>
        public static byte[] EncryptBytes(byte[] data)
        {
            if (key == null)
            {
                key = Encoding.Default.GetBytes("YOUR_LUA_KEY");
            }
            // XORs in place with the key repeated: byte i uses key[i % key.Length], so for a key
            // of length k, byte k reuses key[0]. The input array itself is modified and returned.
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = (byte)(data[i] ^ key[i % key.Length]);
            }
            return data;
        }

        /// <summary>
        /// 解密数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static byte[] DecryptBytes(byte[] data)
        {
            // XOR with the same key is its own inverse, so a second pass restores the original
            // bytes. Like EncryptBytes, this overwrites the array it is given.
            return EncryptBytes(data);              
        }
        #endregion



        /// <summary>
        /// Created lazily on first access, on a new GameObject that is kept across scene loads.
        /// Later accesses return the same component.
        /// </summary>
        public static ResourceManager Instance
        {
            get
            {
                if (null == instance)
                {
                    GameObject go = new GameObject("ResourceManager");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<ResourceManager>();
                }
                return instance;
            }
        }

        public void ListLoader()
        {
            foreach (KeyValuePair<string, AssetBundleLoader> loader in m_dicLoader)
            {
                Debug.Log("path:" + loader.Key);
            }
        }


        #region 资源信息
        public void CompareVersion(System.Action<int> oncall,bool isFirst = false)
        {
            // Forwards to the UpdateManager singleton; the result arrives through oncall.
            UpdateManager.Instance.CompareVersion(oncall,isFirst);
        }

        [NoToLuaAttribute()]
        public void SetLoadingConfig(DynLoadConfigData dynLoadData)
        {
            // Keeps a reference to the config's dictionary rather than a copy, so later changes to
            // dicResModules are visible here.
            m_dynLoadData = dynLoadData.dicResModules;
        }

        public void DownModules(string strKey,System.Action<int> onCall)
        {
            // An unknown module key reports 0 at once, without calling UpdateManager.
            if(m_dynLoadData.ContainsKey(strKey))
            UpdateManager.Instance.DownModuleRes(m_dynLoadData[strKey], onCall);
            else
            onCall(0);
        }
        #endregion

        #region lru管理
        public void UnloadUnusedAssets()
        {
            // Stops every running StartLoad and its nested loads. That is why the loop skips
            // Loading loaders and the counters and queues are reset below.
            StopAllCoroutines();
            int intCount = m_dicLoader.Count;
            Dictionary<string, AssetBundleLoader> dicTemp = new Dictionary<string, AssetBundleLoader>();
            foreach (KeyValuePair<string, AssetBundleLoader> kv in m_dicLoader)
            {
                // Clears every reference count; only loaders whose AutoUnload returns false are
                // kept, but not one whose load was stopped above, so a later request loads it anew.
                kv.Value.intRefCount = 0;
                if (isForceUnLoad)
                {
                    kv.Value.isUnload = true;
                }
                if (AssetBundleLoader.LoadState.Loading != kv.Value.loadState && !kv.Value.AutoUnload(false))
                {
                    dicTemp.Add(kv.Key, kv.Value);
                }
            }
            isForceUnLoad = false;
            Debug.Log(Time.time + " UnloadUnusedAssets:" + intCount + " ," + dicTemp.Count);
            // Pending requests and queued loads are dropped without their callbacks ever being
            // called.
            m_dicLoader.Clear();
            m_dicLoader = dicTemp;
            m_intCurLoadCount = 0;
            m_listRequestLoader.Clear();
            m_dicRequestVo.Clear();
            // Unity's unused assets and the managed heap are collected only after the released
            // loaders are gone from m_dicLoader.
            Resources.UnloadUnusedAssets();
            GC.Collect();
        }

        public void Cache(string path)
        {
            string strBundleName;
            string strAssetName;
            UpdateManager.Instance.GetAbName(path, out strBundleName, out strAssetName);
            // Only affects a bundle that already has a loader; for any other path this does
            // nothing.
            if (m_dicLoader.ContainsKey(strBundleName))
            {
                m_dicLoader[strBundleName].SetCache(true);
            }
        }
        #endregion

        #region 加载全流程
        public void Load(string path, ResourceCallback callback = null, System.Object parms = null, bool isUnload = true)
        {
            string strBundleName;
            string strAssetName;
            // UpdateManager.GetAbName splits path into a bundle name and an asset name. isUnload
            // applies only when this call creates the loader; an existing loader keeps its own
            // setting. Each call adds one reference, which a matching Unload should release.
            UpdateManager.Instance.GetAbName(path, out strBundleName, out strAssetName);
            AssetBundleLoader loader = null;
            if (m_dicLoader.ContainsKey(strBundleName))
            {
                loader = m_dicLoader[strBundleName];
            }
            else
            {
                loader = new ABFileLoader(strBundleName);
                loader.isUnload = isUnload;
                m_dicLoader.Add(strBundleName, loader);
            }
            OnDealLoadLoader(loader, new LoaderRequestVo(strAssetName, callback, parms));
        }

        public AssetBundleLoader LoadLoader(AssetBundleLoader loader, AssetBundleLoader.OnLoaderLoaded onLoaded , bool isUnload = true)
        {
            // If a loader with the same bundle name is already registered, the passed loader and
            // isUnload are ignored and the registered one is used. Callers must therefore use the
            // returned loader.
            if (m_dicLoader.ContainsKey(loader.strBundleName))
            {
                OnDealLoadLoader(m_dicLoader[loader.strBundleName], new LoaderRequestVo(loader.strBundleName, onLoaded));
            }
            else
            {              
                loader.isUnload = isUnload;
                m_dicLoader.Add(loader.strBundleName, loader);
                OnDealLoadLoader(loader, new LoaderRequestVo(loader.strBundleName, onLoaded));
            }
            return m_dicLoader[loader.strBundleName];
        }

        /// <summary>
        /// 卸载lru资源
        /// </summary>
        /// <param name="path"></param>
        /// <param name="isAll">是否卸载全部</param>
        /// <returns></returns>
        public bool Unload(string path, bool isAll = true,bool bForce = false)
        {
            
            // Does nothing and returns false while the application is quitting.
            if(ApplicationStart.bQuitApp)
            {
                return false;
            }
            string strBundleName;
            string strAssetName;
            UpdateManager.Instance.GetAbName(path, out strBundleName, out strAssetName);
            if (m_dicLoader.ContainsKey(strBundleName))
            {
                AssetBundleLoader loader = m_dicLoader[strBundleName];               
                // The count is clamped at zero, so extra Unload calls cannot push it negative. The
                // bundle is only released once its last reference is gone.
                loader.intRefCount--;
                if (0 >= loader.intRefCount)
                {
                    loader.intRefCount = 0;
                    if (bForce)
                    {
                        loader.isUnload = true;
                    }
                    // Only when loader.Unload(isAll) reports success is the entry removed and its
                    // dependencies released. On false, the loader stays registered with a count of
                    // zero.
                    if (loader.Unload(isAll))
                    {
                        m_dicLoader.Remove(strBundleName);
                        if (0 < loader.listDeps.Count)
                        {
                            UnloadDep(loader, isAll);
                        }
                        return true;
                    }
                }
                
                
            }
            return false;
        }

        private void OnDealLoadLoader(AssetBundleLoader loader, LoaderRequestVo requestVo)
        {
            // Every request adds a reference, whether it is served now or queued.
            loader.intRefCount++;
            if (AssetBundleLoader.LoadState.Loaded == loader.loadState)
            {
                // The bundle is already loaded, so the callback runs synchronously inside this
                // call.
                OnDealLoaderLoaded(loader, requestVo);
            }
            else
            {                
                string strName = loader.strBundleName;
                List<LoaderRequestVo> listCall = null;
                if (m_dicRequestVo.ContainsKey(strName))
                {
                    listCall = m_dicRequestVo[strName];
                }
                else
                {
                    listCall = new List<LoaderRequestVo>();
                    m_dicRequestVo.Add(strName, listCall);
                }
                listCall.Add(requestVo);
                // Only a loader in the Unload state starts a load. One already Loading just gains
                // a queued request, so concurrent requests for a bundle share one load.
                if (AssetBundleLoader.LoadState.Unload == loader.loadState)
                {
                    // With intLoaderLimit 4 and five loads running, m_intCurLoadCount is 5 > 4, so
                    // the loader is queued. Contains keeps a loader from being queued twice while
                    // it still sits in the Unload state.
                    if (m_intCurLoadCount > intLoaderLimit)
                    {
                        if (!m_listRequestLoader.Contains(loader))
                        {
                            m_listRequestLoader.Add(loader);
                        }
                    }
                    else
                    {
                        m_intCurLoadCount++;
                        StartCoroutine(StartLoad(loader, OnLoaderLoaded));
                    }

                }
            }
        }

        /// <summary>
        /// Releases one reference on each dependency that StartLoad recorded, and recurses into a
        /// dependency's own dependencies when it unloads. listDeps is cleared at the end, so a
        /// second call releases nothing.
        /// </summary>
        private void UnloadDep(AssetBundleLoader loader,bool isAll = true)
        {
            for(int i = 0; i<loader.listDeps.Count;i++)
            {
                AssetBundleLoader depLoader = loader.listDeps[i];               
                depLoader.intRefCount--;
                if (0 >= depLoader.intRefCount)
                {
                    if (depLoader.Unload(isAll))
                    {
                        if (0 < depLoader.listDeps.Count)
                        {
                            UnloadDep(depLoader, isAll);
                        }
                        m_dicLoader.Remove(depLoader.strBundleName);
                    }
                }
 
            }
            loader.listDeps.Clear();
        }

        /// <summary>
        /// Waits a frame, then handles each dependency named by UpdateManager.GetAllDependencies:
        /// it registers or reuses the dependency's loader, adds a reference and records it in
        /// listDeps. It waits for each dependency before loading the bundle itself.
        /// </summary>
        private System.Collections.IEnumerator StartLoad(AssetBundleLoader loader, AssetBundleLoader.OnLoaderLoaded onLoaded = null)
        {
            yield return new WaitForEndOfFrame();         
            
            string[] arrDeps = UpdateManager.Instance.GetAllDependencies(loader.strBundleName);
            for (int i = 0, max = arrDeps.Length; i < max; i++)
            {
                string strDepPath = arrDeps[i];
                AssetBundleLoader tempLoader;
                if (m_dicLoader.ContainsKey(strDepPath))
                {
                    tempLoader = m_dicLoader[strDepPath];
                }
                else
                {
                    tempLoader = new ABFileLoader(strDepPath);
                    m_dicLoader.Add(strDepPath, tempLoader);
                }
                tempLoader.intRefCount++;
                // A dependency stays unloadable only while every bundle using it is. True takes
                // the parent's value and false stays false, so a dependency set to true with a
                // parent set to false ends up false.
                tempLoader.isUnload = tempLoader.isUnload ? loader.isUnload : tempLoader.isUnload;
                loader.listDeps.Add(tempLoader);
                // An unloaded dependency is loaded with OnLoaderLoaded, so requests queued for it
                // directly are answered too. One that is already Loading or Loaded is waited on
                // through LoaderEnumerator. Dependency loads run inside the parent's slot and are
                // not counted.
                if (AssetBundleLoader.LoadState.Unload == tempLoader.loadState)
                {
                    yield return StartCoroutine(tempLoader.LoadAsync(OnLoaderLoaded));
                }
                else
                {
                    yield return new LoaderEnumerator(tempLoader);
                }
            }
            yield return StartCoroutine(loader.LoadAsync(onLoaded));
            
            //加载下一个
            if (0 < m_listRequestLoader.Count)
            {
                 // The finished slot passes straight to the first queued loader, so
                 // m_intCurLoadCount only drops when the queue is empty.
                 StartCoroutine(StartLoad(m_listRequestLoader[0], OnLoaderLoaded));
                 m_listRequestLoader.RemoveAt(0);
            }
            else
            {
                m_intCurLoadCount--;
            }
        }
        /// <summary>
        /// 当前loader回调
        /// </summary>
        /// <param name="loader"></param>
        private void OnLoaderLoaded(AssetBundleLoader loader)
        {
            // Answers every request queued for this bundle, in arrival order, then empties the
            // list. The list itself stays in m_dicRequestVo.
            if (m_dicRequestVo.ContainsKey(loader.strBundleName))
            {
                List<LoaderRequestVo> listCall = m_dicRequestVo[loader.strBundleName];
                for (int i = 0; i < listCall.Count; i++)
                {
                    OnDealLoaderLoaded(loader, listCall[i]);
                }
                listCall.Clear();
            }
        }


        private void OnDealLoaderLoaded(AssetBundleLoader loader, LoaderRequestVo requestVo)
        {
            // An asset callback takes precedence over a loader callback, and a request with
            // neither is dropped. A null asset name yields the bundle's mainAsset instead of a
            // named asset.
            if (null != requestVo.onAssetsCall)
            {
                UnityEngine.Object obj = null;
                if (requestVo.strAssetName == null)
                {
                    obj = loader.mainAsset;
                }
                else
                {
                    //获得unity object
                    obj = loader.LoadAsset<UnityEngine.Object>(requestVo.strAssetName);
                }
                requestVo.onAssetsCall(obj, requestVo.parms);
            }
            else if (null != requestVo.onLoaderCall)
            {
                requestVo.onLoaderCall(loader);
            }
        }
        #endregion
    }
}
