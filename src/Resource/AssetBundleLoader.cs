/*
 * Loads and unloads asset bundles with reference counting. AssetBundleLoader holds the bundle, its
 * dependencies, a reference count and a state that goes None, Loading, Loaded, then back to None
 * on unload. The subclasses choose how the bytes are read: ABFileLoader from a file path,
 * ABWwwCacheLoader through WWW's download cache, and ABWwwLoader through a plain WWW request. A
 * load with LoadType.Default asks UpdateManager whether to read the decompressed local copy or the
 * stream copy. Loads run only from None, so a repeated call does nothing and gives no callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Resource
{
    public class ABFileLoader : AssetBundleLoader
    {
        /// <summary>
        /// Bundle names are lower-cased unless bAutoToLows is false.
        /// </summary>
        public ABFileLoader(string path, bool bAutoToLows = true)
        {
            if (bAutoToLows)
            {
                strBundleName = path.ToLower();
            }
            else
            {
                strBundleName = path;
            }
        }

        public override string strStreamPath
        {
            get { return ResourcePath.GetStreamFilePath(strBundleName); }
        }

        public override string strLocalPath
        {
            get { return ResourcePath.GetDecompressFilePath(strBundleName); }
        }

        /// <summary>
        /// Prefers the decompressed local file and falls back to the stream path when it is absent.
        /// </summary>
        public override string strLoadPath
        {
            get
            {
                var strPath = strLocalPath;
                if (!File.Exists(strPath))
                {
                    strPath = strStreamPath;
                }
                return strPath;
            }
        }

        /// <summary>
        /// Both load methods are iterators, so nothing happens until they are enumerated, e.g. by
        /// StartCoroutine. Here the callback runs before the state turns Loaded, so inside it
        /// loadState still reads Loading.
        /// </summary>
        public override IEnumerator LoadAsync(OnLoaderLoaded onCall = null, int type = LoadType.Default)
        {
            if (m_loadState == LoadState.None)
            {
                m_loadState = LoadState.Loading;

                string strPath = null;
                if (type == LoadType.Default)
                {
                    // UpdateManager decides between the local cache and the stream folder. If it
                    // also answers Default, strLoadPath picks by whether the local file exists.
                    type = UpdateManager.Instance.GetResLocation(strBundleName);
                }

                if (type == LoadType.Cache)
                {
                    strPath = strLocalPath;
                }
                else if (type == LoadType.Stream)
                {
                    strPath = strStreamPath;
                }
                else if (type == LoadType.Default)
                {
                    strPath = strLoadPath;
                }

                // A failed read leaves request.assetBundle null, which OnLoadEnd stores; the state
                // still becomes Loaded and the callback still runs.
                AssetBundleCreateRequest request = AssetBundle.LoadFromFileAsync(strPath);
                yield return request;

                OnLoadEnd(request.assetBundle);
                if (onCall != null)
                {
                    onCall(this);
                }
                m_loadState = LoadState.Loaded;
            }
        }

        /// <summary>
        /// Reads synchronously and finishes on the first enumeration step; here the state is Loaded
        /// before the callback runs.
        /// </summary>
        public override IEnumerator Load(OnLoaderLoaded onCall = null, int type = LoadType.Default)
        {
            if (m_loadState == LoadState.None)
            {
                m_loadState = LoadState.Loading;

                string strPath = null;
                if (type == LoadType.Default)
                {
                    type = UpdateManager.Instance.GetResLocation(strBundleName);
                }

                if (type == LoadType.Cache)
                {
                    strPath = strLocalPath;
                }
                else if (type == LoadType.Stream)
                {
                    strPath = strStreamPath;
                }
                else if (type == LoadType.Default)
                {
                    strPath = strLoadPath;
                }

                OnLoadEnd(AssetBundle.LoadFromFile(strPath));
                m_loadState = LoadState.Loaded;

                if (onCall != null)
                {
                    onCall(this);
                }
            }
            yield break;
        }

        public override bool Unload(bool isAll = false)
        {

            // Unloads only a loaded bundle that allows unloading and is not marked cached; the one
            // bundle named in the condition is never unloaded here. A refused call clears the
            // cached mark, so the next Unload can succeed.
            if (null != m_bundle && isUnload && !m_isCache && "font/fontsimhei" !=strBundleName)
            {
                OnUnload(isAll);
                m_loadState = LoadState.None;
                return true;
            }
            m_isCache = false;
            return false;
        }
    }

    public class ABWwwCacheLoader : AssetBundleLoader
    {
        private bool m_isFullPath;
        private WWW www;

        /// <summary>
        /// With isFullPath, the default, the name is used unchanged as the URL. Otherwise it is a
        /// bundle name, lower-cased unless bAutoLower is false, and turned into a WWW path.
        /// </summary>
        public ABWwwCacheLoader(string path, bool isFullPath = true, bool bAutoLower = true)
        {
            strBundleName = path;
            m_isFullPath = isFullPath;
            if (!isFullPath)
            {
                if (bAutoLower)
                {
                    strBundleName = path.ToLower();
                }
            }
        }

        public override string strStreamPath
        {
            get { return ResourcePath.GetStreamWwwPath(strBundleName); }
        }

        public override string strLocalPath
        {
            get { return ResourcePath.GetDecompressWwwPath(strBundleName); }
        }

        /// <summary>
        /// bExistsLocalFile checks the decompressed file path; when that file exists, the WWW form
        /// of the same path is used.
        /// </summary>
        public override string strLoadPath
        {
            get
            {
                string strPath = null;
                if (!bExistsLocalFile)
                {
                    strPath = strStreamPath;
                }
                else
                {
                    strPath = strLocalPath; ;
                }
                return strPath;
            }
        }

        /// <summary>
        /// Raw content of the finished request. It is empty or null before a load and after Unload
        /// disposes the request.
        /// </summary>
        public byte[] bytes
        {
            get { return www == null ? new byte[0] : www.bytes; }
        }

        public Texture2D texture
        {
            get { return www == null ? null : www.texture; }
        }

        public string text
        {
            get { return www == null ? null : www.text; }
        }
        
        public override IEnumerator LoadAsync(OnLoaderLoaded onCall = null, int type = LoadType.Default)
        {
            if (m_loadState == LoadState.None)
            {
                m_loadState = LoadState.Loading;
                string strPath = null;
                if (m_isFullPath)
                {
                    strPath = strBundleName;
                }
                else
                {
                    if (type == LoadType.Default)
                    {
                        type = UpdateManager.Instance.GetResLocation(strBundleName);
                    }

                    if (type == LoadType.Cache)
                    {
                        strPath = strLocalPath;
                    }
                    else if (type == LoadType.Stream)
                    {
                        strPath = strStreamPath;
                    }
                    else if (type == LoadType.Default)
                    {
                        strPath = strLoadPath;
                    }
                }
                // Unity's cache is keyed by URL and version, and version 1 is always passed, so a
                // URL fetched once is served from the cache afterwards.
                www = WWW.LoadFromCacheOrDownload(strPath, 1);
                yield return www;

                // On error the bundle is left unset, yet the state still becomes Loaded and the
                // callback runs, so LoadAsset then returns null.
                if (www.error != null)
                {
                    Debug.Log("E:" + strPath);
                    Debug.Log("E:" + www.error);
                }
                else
                {
                    OnLoadEnd(www.assetBundle);
                }
                m_loadState = LoadState.Loaded;

                if (onCall != null)
                {
                    onCall(this);
                }
            }
            yield break;
        }
        /// <summary>
        /// A successful unload also disposes the WWW request the bundle came from, and returns the
        /// loader to None so it can load again.
        /// </summary>
        public override bool Unload(bool isAll = false)
        {
            if (null != m_bundle && isUnload && !m_isCache)
            {
                OnUnload(isAll);
                www.Dispose();
                www = null;
                m_loadState = LoadState.None;
                return true;
            }
            if (null == m_bundle && null != www)
            {
                // A failed load, or data that is no bundle, leaves no bundle; the request is disposed all the same.
                www.Dispose();
                www = null;
            }
            m_isCache = false;
            return false;
        }
    }

    public class ABWwwLoader : AssetBundleLoader
    {
        private bool m_isFullPath;
        private WWW www;

        /// <summary>
        /// Follows the same naming and path rules as ABWwwCacheLoader.
        /// </summary>
        public ABWwwLoader(string path, bool isFullPath = true, bool bAutoLower = true)
        {
            strBundleName = path;
            m_isFullPath = isFullPath;
            if (!isFullPath)
            {
                if (bAutoLower)
                {
                    strBundleName = path.ToLower();
                }
            }
        }

        public override string strStreamPath
        {
            get { return ResourcePath.GetStreamWwwPath(strBundleName); }
        }

        public override string strLocalPath
        {
            get { return ResourcePath.GetDecompressWwwPath(strBundleName); }
        }

        public override string strLoadPath
        {
            get
            {
                string strPath = null;
                if (!bExistsLocalFile)
                {
                    strPath = strStreamPath;
                }
                else
                {
                    strPath = strLocalPath; ;
                }
                return strPath;
            }
        }

        public byte[] bytes
        {
            get { return www == null ? new byte[0] : www.bytes; }
        }

        public Texture2D texture
        {
            get { return www == null ? null : www.texture; }
        }

        public string text
        {
            get { return www == null ? null : www.text; }
        }



        public override IEnumerator LoadAsync(OnLoaderLoaded onCall = null, int type = LoadType.Default)
        {
            if (m_loadState == LoadState.None)
            {
                m_loadState = LoadState.Loading;
                string strPath = null;
                if (m_isFullPath)
                {
                    strPath = strBundleName;
                }
                else
                {
                    if (type == LoadType.Default)
                    {
                        type = UpdateManager.Instance.GetResLocation(strBundleName);
                    }

                    if (type == LoadType.Cache)
                    {
                        strPath = strLocalPath;
                    }
                    else if (type == LoadType.Stream)
                    {
                        strPath = strStreamPath;
                    }
                    else if (type == LoadType.Default)
                    {
                        strPath = strLoadPath;
                    }
                }

                // A plain WWW request bypasses the download cache and fetches the path on every
                // load.
                www = new WWW(strPath);
                yield return www;

                if (www.error != null)
                {
                    Debug.Log("E:" + strPath);
                    Debug.Log("E:" + www.error);
                }
                else
                {
                    OnLoadEnd(www.assetBundle);
                }
                m_loadState = LoadState.Loaded;

                if (onCall != null)
                {
                    onCall(this);
                }
            }
        }

        public override bool Unload(bool isAll = false)
        {
            if (null != m_bundle && isUnload && !m_isCache)
            {
                OnUnload(isAll);
                www.Dispose();
                www = null;
                m_loadState = LoadState.None;
                return true;
            }
            if (null == m_bundle && null != www)
            {
                // A failed load, or data that is no bundle, leaves no bundle; the request is disposed all the same.
                www.Dispose();
                www = null;
            }
            m_isCache = false;
            return false;
        }
    }

    public class AssetBundleLoader
    {
        /// <summary>
        /// Default (-1) means ask UpdateManager; Stream and Cache pick the stream copy or the
        /// decompressed local copy directly.
        /// </summary>
        public class LoadType
        {
            public const int Default = -1;
            public const int Stream = 0;
            public const int Cache = 1;
        }

        /// <summary>
        /// Unload is another name for None, so an unloaded loader can load again.
        /// </summary>
        public enum LoadState
        {
            None,
            Unload = None,
            Loading,
            Loaded,
        }

        public delegate void OnLoaderLoaded(AssetBundleLoader loader);

        /// <summary>
        /// AutoUnload unloads only when this is zero or below. The loader never changes the count
        /// itself; callers raise and lower it.
        /// </summary>
        public int intRefCount;
        public string strBundleName;
        public List<AssetBundleLoader> listDeps = new List<AssetBundleLoader>();
        public bool bAutoUnload;

        /// <summary>
        /// Set to false to keep the bundle through any Unload call.
        /// </summary>
        public bool isUnload = true;

        private UnityEngine.Object m_mainAssets;

        /// <summary>
        /// Protects the bundle from the next Unload. The subclasses' Unload clears it whenever it
        /// refuses, so it holds for one refusal only.
        /// </summary>
        protected bool m_isCache;

        protected AssetBundle m_bundle;
        protected LoadState m_loadState;

        public virtual string strStreamPath
        {
            get { return null; }
        }
        public virtual string strLocalPath
        {
            get { return null; }
        }
        public virtual string strLoadPath
        {
            get { return null; }
        }

        public bool bExistsLocalFile
        {
            get { return File.Exists(ResourcePath.GetDecompressFilePath(strBundleName)); }
        }

        public LoadState loadState
        {
            get { return m_loadState; }
        }

        public virtual IEnumerator LoadAsync(OnLoaderLoaded onCall = null, int type = LoadType.Default)
        {
            yield break;
        }

        public virtual IEnumerator Load(OnLoaderLoaded onCall = null, int type = LoadType.Default)
        {
            yield break;
        }

        public virtual bool Unload(bool isAll = false)
        {
            return true;
        }

        /// <summary>
        /// Marks this loader and, recursively, all its dependencies, so a cached bundle's
        /// dependencies are not unloaded beneath it.
        /// </summary>
        public void SetCache(bool value)
        {
            m_isCache = value;
            for(int i = 0, cnt = listDeps.Count; i < cnt; ++i)
            {
                listDeps[i].SetCache(value);
            }
        }

        public bool AutoUnload(bool isAll = false)
        {
            if (0 >= intRefCount)
            {
                return Unload(isAll);
            }
            return false;
        }

        public T LoadAsset<T>(string name) where T : UnityEngine.Object
        {
            if (null != m_bundle)
            {
                return m_bundle.LoadAsset<T>(name);
            }
            return null;
        }

        public UnityEngine.Object[] LoadAllAssets()
        {
            if (null != m_bundle)
            {
                return m_bundle.LoadAllAssets();
            }
            return new UnityEngine.Object[0];
        }

        public T[] LoadAllAssets<T>() where T : UnityEngine.Object
        {
            if (null != m_bundle)
            {
                return m_bundle.LoadAllAssets<T>();
            }
            return new T[0];
        }

        /// <summary>
        /// The main asset is the first object LoadAllAssets returns. It is computed on first access
        /// and kept until the bundle is reloaded or unloaded; scene bundles are skipped and give
        /// null.
        /// </summary>
        public UnityEngine.Object mainAsset
        {
            get
            {
                if (null == m_mainAssets && null != m_bundle && !m_bundle.isStreamedSceneAssetBundle)
                {
                    var objs = m_bundle.LoadAllAssets();
                    m_mainAssets = objs.Length == 0 ? null : objs[0];
                }
                return m_mainAssets;
            }
        }

        /// <summary>
        /// Shares the cached main asset with mainAsset. The direct cast throws InvalidCastException
        /// when the first asset is of another type.
        /// </summary>
        public T MainAsset<T>() where T : UnityEngine.Object
        {
            if (null == m_mainAssets && null != m_bundle && !m_bundle.isStreamedSceneAssetBundle)
            {
                var objs = m_bundle.LoadAllAssets();
                m_mainAssets = objs.Length == 0 ? null : objs[0];
            }
            return (T)m_mainAssets;
        }

        /// <summary>
        /// Clears the cached main asset so it is recomputed from the new bundle.
        /// </summary>
        protected void OnLoadEnd(AssetBundle value)
        {
            m_bundle = value;
            m_mainAssets = null;
        }

        /// <summary>
        /// Callers must check m_bundle first. With isAll true, objects already loaded from the
        /// bundle are destroyed as well.
        /// </summary>
        protected void OnUnload(bool isAll)
        {
            m_mainAssets = null;
            m_bundle.Unload(isAll);
            m_bundle = null;
        }
    }

}
