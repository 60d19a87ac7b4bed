/*
 * Pools instantiated prefabs keyed by the full resource path, which is built from a model url and
 * a pool type. Every instance created stays in its path's list, and freeInPool marks which ones
 * can be reused. GetModel reuses a free instance or loads and instantiates a new one under
 * ModelRoot. FreeModel deactivates an instance in place, and DestroyModel removes it and unloads
 * its resource. SeedModel preloads one instance, and DestroyAll wipes every list except those
 * whose keys are registered in dicLiveAcross for the given id.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Resource;
using LuaInterface;

/// <summary>
/// 道具缓冲池
/// @key=道具唯一id 
/// @property=缓冲池
/// </summary>
public class GameModelPool
{
	public delegate void GetModeFinish(GameModelItem modeItem);
	public delegate void GetSeedFinish(bool bSucess);

	public static float fltAutoClearTime = 10.0f;

	[NoToLuaAttribute]
	public const int Sprite = 1;
	[NoToLuaAttribute]
	public const int Effect = 2;
	[NoToLuaAttribute]
	public const int Other = 0;

	/// <summary>
	/// strPath is the path template, and bEffectReset makes InstantiateGameObject add NxEffectReset
	/// to new instances.
	/// </summary>
	public struct PoolTypeVo
	{
		public string strPath;
		public bool bContainAnim;
		public bool bCharacter;
		public bool bEffectReset;

		public PoolTypeVo(string path, bool anim, bool character, bool effect = false)
		{
			strPath = path;
			bContainAnim = anim;
			bCharacter = character;
			bEffectReset = effect;
		}
	}

	[NoToLuaAttribute]
	public Dictionary<int, List<string>> dicLiveAcross = new Dictionary<int, List<string>>();

	private static GameModelPool mInstance = null;

	public static GameModelPool Instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = new GameModelPool();
			}
			return mInstance;
		}
	}

	/// <summary>
	/// For example, GetPath("hero", Sprite) gives "Prefabs/Sprite/hero". A type missing from this
	/// table leaves the url unchanged.
	/// </summary>
	static Dictionary<int, PoolTypeVo> m_dicPoolType = new Dictionary<int, PoolTypeVo>()
	{
		{ Sprite, new PoolTypeVo("Prefabs/Sprite/{0}", true, true) },
		{ Effect, new PoolTypeVo("Prefabs/Effect/{0}", true, false, true) },
		{ Other, new PoolTypeVo("Prefabs/{0}", true, false, true) }
	};

	[NoToLuaAttribute]
	public static string GetPath(string modelUrl, int itemPoolType)
	{
		string strPath = modelUrl;
		if (m_dicPoolType.ContainsKey(itemPoolType))
		{
			strPath = String.Format(m_dicPoolType[itemPoolType].strPath, modelUrl);
		}
		return strPath;
	}

    [NoToLuaAttribute]
    public static PoolTypeVo GetPoolType(int itemPoolType)
    {
        // Unlike GetPath, this indexer throws for an unknown type. InstantiateGameObject calls it,
        // so itemPoolType must be one of the three keys.
        return m_dicPoolType[itemPoolType];
    }

	private IDictionary<string, IList<GameModelItem>> m_pooledObjects;

	public GameModelPool()
	{
		m_pooledObjects = new Dictionary<string, IList<GameModelItem>>();
	}

	/// <summary>
	/// 获取Model是否有预先缓存
	/// </summary>
	/// <param name="modelUrl"></param>
	/// <param name="itemPoolType"></param>
	/// <returns></returns>
	public bool HaveSeed(string modelUrl, int itemPoolType)
	{
		IList<GameModelItem> outList = null;
		string strPath = GetPath(modelUrl, itemPoolType);
		if (!m_pooledObjects.TryGetValue(strPath, out outList))
		{
			outList = new List<GameModelItem>();
			m_pooledObjects.Add(strPath, outList);
		}

		// Busy instances count as well as free ones. As a side effect, an empty list is registered
		// for the path.
		return outList.Count > 0;
	}

	/// <summary>
	/// 播种
	/// </summary>
	/// <param name="modelUrl"></param>
	/// <param name="itemPoolType"></param>
	/// <param name="callBack"></param>
	public void SeedModel(string modelUrl, int itemPoolType, GetSeedFinish callBack)
	{
		if (HaveSeed(modelUrl, itemPoolType))
		{
			callBack(true);
			return;
		}
		else
		{
			//开始播种
			GetModel(modelUrl, itemPoolType, delegate(GameModelItem modeItem)
			{ 
				if (null == modeItem)
				{
					callBack(false);
					return;
				}
				// Release is called on the new instance before reporting success, so seeding never
				// hands the instance to a caller.
				modeItem.Release(); 
				callBack(true); 
			});
		}
	}

	/// <summary>
	/// 冒泡的时候，根据道具url和道具类型获得模型
	/// </summary>
	/// <param name="modelUrl"></param>
	/// <param name="itemPoolType"></param>
	/// <param name="callBack"></param>
	public bool GetModel(string modelUrl, int itemPoolType, GetModeFinish callBack, int intMaxPool = 0)
	{
		// Only null is rejected here. An empty url still reaches GetPath.
		if (modelUrl == null)
		{
			Debug.Log("Path is null " + "modelUrl=" + modelUrl + " " + "itemPoolType=" + itemPoolType);
			return false;
		}

		string path = GetPath(modelUrl, itemPoolType);
		IList<GameModelItem> outList = null;
		if (!m_pooledObjects.TryGetValue(path, out outList))
		{
			outList = new List<GameModelItem>();
			m_pooledObjects.Add(path, outList);
		}

		// This caps busy instances per path. With intMaxPool 2, two busy instances and one free
		// one, busyCount is 2 and the call returns false without invoking callBack, even though a
		// free instance exists.
		if (0 < intMaxPool)
		{
			int busyCount = 0;
			for (int i = 0; i < outList.Count; i++)
			{
				if (!outList[i].freeInPool)
				{
					busyCount++;
				}
			}

			if (busyCount >= intMaxPool)
			{
				return false;
			}
		}

		GameModelItem model = null;
		for (int i = 0, count = outList.Count; i < count; ++i)
		{
			// The first free instance is reused synchronously.
			if (outList[i].freeInPool)
			{
				model = outList[i];
				model.gameObject.SetActive(true);
				model.freeInPool = false;
				callBack(model);

				return true;
			}
		}

		{
			//Load
			ResourceManager.Instance.Load(path, delegate(UnityEngine.Object obj, object param)
			{
				if (null == obj)
				{
					Debug.LogError("Not Find Obj: " + path);
					callBack(null);
					return;
				}
				GameModelItem tempModel = InstantiateGameObject(obj as GameObject, modelUrl, itemPoolType);
				outList.Add(tempModel);
				callBack(tempModel);

			}, true, true);
		}

		return true;
	}

	/// <summary>
	/// 释放模型
	/// </summary>
	/// <param name="model"></param>
	public void FreeModel(GameModelItem model)
	{
		if (model.freeInPool)
		{
			return;
		}
        // The instance stays in its list. Its transform is reset to the origin and identity
        // rotation, so a reused instance starts from a known pose.
        model.freeInPool = true;

		model.gameObject.SetActive(false);
		model.gameObject.transform.position = Vector3.zero;
		model.gameObject.transform.rotation = Quaternion.identity;
	}

	/// <summary>
	/// 清除模型(页面关闭的时候外部调用)
	/// </summary>
	/// <param name="model"></param>
	public void DestroyModel(GameModelItem model)
	{
		IList<GameModelItem> outList = null;
		// This only acts when a list exists for the instance's path. Unload is called once per
		// destroyed instance.
		if (m_pooledObjects.TryGetValue(GetPath(model.modelUrl, model.itemPoolType), out outList))
		{
			if (null != model.gameObject)
			{
				UnityEngine.Object.Destroy(model.gameObject);
			}

			outList.Remove(model);
			UnLoad(model.modelUrl, model.itemPoolType);
		}
	}

    public void UnLoad(string modelUrl, int itemPoolType)
	{
		string path = GetPath(modelUrl, itemPoolType);
		ResourceManager.Instance.Unload(path, true, false);
	}

	/// <summary>
	/// 清空缓冲池(切换场景的时候外部调用)
	/// </summary>
	public void DestroyAll(int intIconId = -1)
	{
		List<string> ids = new List<string>();
		if(dicLiveAcross.ContainsKey(intIconId) && null != dicLiveAcross[intIconId])
		{	
			ids = dicLiveAcross[intIconId];
		}

		string key = "";

		IDictionary<string, IList<GameModelItem>> dicPooledObjectNotDel = new Dictionary<string, IList<GameModelItem>>();
		IDictionary<string, IList<GameModelItem>> dicPooledObjectByLiveAcross = new Dictionary<string, IList<GameModelItem>>();


		//跨场景播放不进行缓存清除
		for (int i = 0; i < ids.Count; i++)
		{
			key = ids[i];
			// Every registered key is passed to Cache, whether or not the pool holds a list for
			// it.
			ResourceManager.Instance.Cache(key);
			if(m_pooledObjects.ContainsKey(key))
			{
				dicPooledObjectByLiveAcross.Add(key,m_pooledObjects[key]);
			}
		}

		//跨场景播放不进行缓存清除
		foreach(var kvp in m_pooledObjects)
		{
			// Any path not registered for intIconId is scheduled for destruction.
			if(!dicPooledObjectByLiveAcross.ContainsKey(kvp.Key))
			{
				dicPooledObjectNotDel.Add(kvp.Key,kvp.Value);
			}
		}

		foreach(var kvp in dicPooledObjectNotDel)
		{
			IList<GameModelItem> outList = kvp.Value;
			foreach (var _obj in outList)
			{
				if (null != _obj)
				{
					if (null != _obj.gameObject)
					{
						UnityEngine.Object.Destroy(_obj.gameObject);
					}
				}
			}
			// Each doomed list is emptied after its objects are destroyed.
			outList.Clear();
		}

		dicPooledObjectNotDel.Clear();
		// The pool now holds only the kept lists, so every other path starts empty on its next
		// GetModel.
		m_pooledObjects = dicPooledObjectByLiveAcross;
	}
	
	private GameModelItem InstantiateGameObject(GameObject prefabObj, string modelUrl, int poolType)
	{
		PoolTypeVo vo = GetPoolType(poolType);
		GameObject obj = NGUITools.AddChild(LayerManager.Instance.ModelRoot, prefabObj);
		GameModelItem tempModel = UnityUtils.CheckComponent<GameModelItem>(obj);
		tempModel.gameObject.SetActive(true);

		tempModel.itemPoolType = poolType;
		tempModel.modelUrl = modelUrl;
		// A fresh instance is returned busy. It becomes reusable only after FreeModel.
		tempModel.freeInPool = false;
		tempModel.modelPool = this;
		if (vo.bEffectReset)
		{
			tempModel.gameObject.AddComponent<NxEffectReset>();
		}
		return tempModel;
	}
}
