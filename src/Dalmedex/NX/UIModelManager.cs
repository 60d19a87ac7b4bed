/*
 * A lazily created singleton that loads UI prefabs through ResourceManager and instantiates them
 * under NGUI parents. GetPath returns the URL unchanged, so model URLs go to ResourceManager as
 * they are. GetUIGameObject chains onto GetAssetObject and instantiates the loaded prefab under a
 * parent, UIRoot2D by default. It hands the caller an inactive instance, or null when loading
 * fails.
 */
using UnityEngine;

namespace Dalmedex.NX
{
    public class UIModelManager
    {
        public static UIModelManager Instance {
            get {
                if (null == m_instance) {
                    m_instance = new UIModelManager();
                }
                return m_instance;
            }
        }

        /// <summary>
        /// Destroys LayerManager's whole uiPool object through NGUITools.
        /// </summary>
        [LuaInterface.NoToLuaAttribute]
        public void DestroyAll(int intId = -1)
        {
            DestroyUIGameObject(LayerManager.Instance.uiPool);
        }

        /// <summary>
        /// isAll is forwarded to ResourceManager.Unload, with false as its third argument.
        /// </summary>
        public void UnLoad(string modelUrl, bool isAll = true)
        {
            string strPach = GetPath(modelUrl);
            Resource.ResourceManager.Instance.Unload(strPach, isAll, false);
        }

        /// <summary>
        /// The callback always runs: after an error log it gets null when the loaded object is not
        /// a GameObject. The caller's parms is forwarded, not the loader's own param.
        /// </summary>
        public void GetAssetObject(string modelUrl, Resource.ResourceCallback callback, bool isChangeSceneDestroy = true, object parms = null)
        {
            string path = GetPath(modelUrl);
            Resource.ResourceManager.Instance.Load(path, (obj, param) =>
            {
                var assetObj = (obj as GameObject);
                if (null == assetObj) {
                    UnityEngine.Debug.LogError("obj is null ,path=" + path);
                }
                callback(assetObj, parms);
            }, null, isChangeSceneDestroy);
        }

        public void GetUIGameObject(string modelUrl, LoadUIFinish call,
                                    GameObject parent = null, bool isChangeSceneDestroy = true, object parms = null)
        {
            // Without an explicit parent, instances go under the 2D UI root.
            if (null == parent) {
                parent = LayerManager.Instance.UIRoot2D;
            }
            string path = GetPath(modelUrl);
            GetAssetObject(modelUrl, (obj, data) =>
            {
                GameObject instantiate = null;
                if (null != obj) {
                    instantiate = NGUITools.AddChild(parent, obj as GameObject);
                }
                else {
                    UnityEngine.Debug.Log("=load error=" + path + "==obj==" + (null == obj));
                }

                if (null == instantiate) {
                    UnityEngine.Debug.Log("error:" + path);
                }
                else {
                    // Left inactive so the caller decides when it is shown.
                    instantiate.SetActive(false);
                }
                // Called on failure too, with null, so callers must check the object.
                call(instantiate, parms);
            }, isChangeSceneDestroy);
        }

        public void DestroyUIGameObject(GameObject obj)
        {
            if (null != obj) {
                // Null objects are skipped.
                NGUITools.Destroy(obj);
            }
        }

        public void DestroyUIGameObject(string modelUrl, GameObject obj)
        {
            DestroyUIGameObject(obj);
        }

        public GameObject AddChild(GameObject parent, GameObject prefab)
        {
            return NGUITools.AddChild(parent, prefab);
        }

        public GameObject AddChild(GameObject parent)
        {
            return NGUITools.AddChild(parent);
        }

        private string GetPath(string modelUrl)
        {
            return modelUrl;
        }

        public delegate void LoadUIFinish(GameObject obj, object parms = null);

        public const string strPrefabPath = "UIPb/{0}";

        private static UIModelManager m_instance;

        public UIModelManager()
        {
        }
    }
}
