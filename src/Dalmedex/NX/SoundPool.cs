/*
 * Pools GameObjects that carry an AudioSource, keyed by sound name. GetSound either hands back the
 * oldest freed item for that name or loads "Sound/{name}" and wraps the AudioClip in a new
 * GameSoundItem under the sound root. Freed items go back into the per-name list only when
 * isDontDestroy is set; other items are destroyed and their clip is unloaded. Items that are
 * handed out are not held in any list, so ClearAllPool and ClearPool destroy only items sitting
 * free in the pool. SoundConfiger only holds volume levels and mute flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalmedex.NX;

namespace Dalmedex.NX
{
    /// <summary>
    /// Wraps one child GameObject named after its sound url. freeInPool is true only while the item
    /// sits in its pool list.
    /// </summary>
    public class GameSoundItem
    {
        //无论游戏销毁与否都不被销毁
        public bool isDontDestroy = false;
        // Paused, kept until resumed
        public bool isPause = false;
        protected bool m_freeInPool = false;
        protected string m_soundUrl;
        protected GameObject m_gameObject;
        protected AudioSource m_audioSource;
        protected GameSoundPool m_soundPool;

        public GameSoundItem(string soundUrl)
        {
            m_gameObject = NGUITools.AddChild(LayerManager.Instance.SoundRoot);
            m_gameObject.name = soundUrl;
            m_audioSource = m_gameObject.AddComponent<AudioSource>();
            this.soundUrl = soundUrl;
        }

        public GameObject gameObject
        {
            get { return m_gameObject; }
            set { m_gameObject = value; }
        }

        public bool freeInPool
        {
            get { return m_freeInPool; }
            set { m_freeInPool = value; }
        }
        public string soundUrl
        {
            get { return m_soundUrl; }
            set { m_soundUrl = value; }
        }
        public AudioSource audioSource
        {
            get { return m_audioSource; }
        }

        public GameSoundPool soundPool
        {
            get { return m_soundPool; }
            set { m_soundPool = value; }
        }

        public void PlaySound(float fltVolume, bool bLoop = false, float fltPitch = 1.0f)
        {
            if (null != audioSource)
            {
                // The object is reactivated before playing because StopSound and FreeSound
                // deactivate it.
                gameObject.SetActive(true);
                isPause = false;
                audioSource.volume = fltVolume;
                audioSource.loop = bLoop;
                audioSource.pitch = fltPitch;
                audioSource.Play();
            }
        }

        public void StopSound()
        {
            if (null != audioSource)
            {
                audioSource.Stop();
                gameObject.SetActive(false);
            }
        }

        public void SetVolume(float fltVolume = 1.0f)
        {
            if (null != audioSource)
            {
                audioSource.volume = fltVolume;
            }
        }

        public bool IsPlaying()
        {
            if (null != audioSource)
            {
                return audioSource.isPlaying;
            }
            return false;
        }

        public void Pause()
        {
            if (null != audioSource)
            {
                audioSource.Pause();
                isPause = true;
            }
        }

        public void Resume()
        {
            if (null != audioSource)
            {
                audioSource.Play();
                isPause = false;
            }
        }

        public void Free()
        {
            // Items marked isDontDestroy return to the pool that created them. m_soundPool is only
            // set in InstantiateModel.
            if (isDontDestroy)
            {
                m_soundPool.FreeSound(this);
                return;
            }
            // The rest are destroyed through the singleton pool, which also unloads the "Sound/"
            // resource.
            Singleton<GameSoundPool>.Instance.DestroySound(this);
        }

        public float GetSoundLength()
        {
            if (null != audioSource && null != audioSource.clip)
            {
                return audioSource.clip.length;
            }
            // Returns 0 when there is no AudioSource or no clip.
            return 0;
        }
    }

    public class GameSoundPool : Singleton<GameSoundPool>
    {
        public delegate void GetSoundFinish(GameSoundItem soundItem, bool isLoop);

        public Dictionary<int, List<string>> dicLiveAcross = new Dictionary<int, List<string>>();
		private IDictionary<string, IList<GameSoundItem>> m_pooledObjects = new Dictionary<string, IList<GameSoundItem>>();

        /// <summary>
        /// Every free pooled item of every sound is destroyed and the whole map is emptied. Each
        /// resource id registered under intId in dicLiveAcross is then passed to Cache. An absent
        /// or null entry gives an empty list.
        /// </summary>
        public void ClearAllPool(int intId)
        {
            
            IEnumerator<KeyValuePair<string, IList<GameSoundItem>>> iter = m_pooledObjects.GetEnumerator();
            while (iter.MoveNext())
            {
                IEnumerator<GameSoundItem> iter2 = iter.Current.Value.GetEnumerator();
                while (iter2.MoveNext())
                {
                    UnityEngine.Object.Destroy(iter2.Current.gameObject);
                }
            }
            m_pooledObjects.Clear();

            List<string> ids = new List<string>();
            if(dicLiveAcross.ContainsKey(intId) && null != dicLiveAcross[intId])
            {	
                ids = dicLiveAcross[intId];
            }
            for (int i = 0; i < ids.Count; i++)
            {
                Resource.ResourceManager.Instance.Cache(ids[i]); 
            }
        }

		public void ClearPool(string soundName)
		{
			//声音要一次性全部清除	
			string path= string.Format("Sound/{0}", soundName); 
			
			if(m_pooledObjects.ContainsKey (soundName))
			{
				//声音只可能是一种类型，不用判断是哪种类型
				IList<GameSoundItem> outList  = m_pooledObjects[soundName];
				
				foreach(var _obj in outList	)
				{	
					UnityEngine.Object.Destroy(_obj.gameObject);

                    //由于不知道传什么类型的资源进来，这里清除一下
                    Resource.ResourceManager.Instance.Unload(path, true, false);
				}
				
				m_pooledObjects.Remove(soundName);
			} 
		}

        public void GetSound(string soundUrl, GetSoundFinish callBack, bool isLoop = false,bool isDontDestroy = true)
        {
            IList<GameSoundItem> outList = null;
            // An empty list is created on first request. FreeSound depends on this, because it
            // only pools items whose url already has a list.
            if (!m_pooledObjects.TryGetValue(soundUrl, out outList))
            {
                outList = new List<GameSoundItem>();
                m_pooledObjects.Add(soundUrl, outList);
            }

            GameSoundItem soundModel = null;
            if (outList.Count > 0)
            {
                // Items are reused first in, first out, and in this branch callBack runs
                // synchronously before GetSound returns.
                soundModel = outList[0];
				outList.RemoveAt(0);
                soundModel.gameObject.SetActive(true);
                soundModel.freeInPool = false;
                callBack(soundModel, isLoop);
            }
            else
            {
                string resPath = string.Format("Sound/{0}", soundUrl);
                Resource.ResourceManager.Instance.Load(resPath, delegate(UnityEngine.Object obj, object parms)
				{
					// If the loaded object is not an AudioClip, InstantiateModel returns null and
					// callBack receives a null item.
					callBack(InstantiateModel(obj as AudioClip, soundUrl,isDontDestroy), isLoop);
                }, null, true);
            }
        }

        public void FreeSound(GameSoundItem soundObject)
        {
            // This guard stops an item from being added to its list twice.
            if (soundObject.freeInPool)
            {
                return;
            }

            IList<GameSoundItem> outList = null;
            // If no list exists for the url, for example after ClearPool removed it, the item
            // stays active and is not marked free.
            if (m_pooledObjects.TryGetValue(soundObject.soundUrl, out outList))
            {
                outList.Add(soundObject);
                soundObject.freeInPool = true;
                soundObject.gameObject.SetActive(false);
            }
        }

        public void DestroySound(GameSoundItem soundObject)
        {
            UnityEngine.Object.Destroy(soundObject.gameObject);
            Resource.ResourceManager.Instance.Unload(string.Format("Sound/{0}", soundObject.soundUrl),true, false);
        }

        /// <summary>
        /// Builds the item and links it back to this pool, so a later Free can reach FreeSound.
        /// </summary>
        private GameSoundItem InstantiateModel(AudioClip clip, string soundUrl,bool isDonDestroy = true)
        {
            if (clip == null)
            {
                Debug.LogError("Not Find Sound ===" + soundUrl);
                return null;
            }

            GameSoundItem tempModel = new GameSoundItem(soundUrl);
            tempModel.audioSource.clip = clip;
            tempModel.soundPool = this;
            tempModel.freeInPool = false;
			tempModel.isDontDestroy = isDonDestroy;
            return tempModel;
        }
    }

    public class SoundConfiger
    {
        /// <summary>
        /// Effects default to full volume and music to 0.8.
        /// </summary>
        private float m_soundVolume = 1f;
        private float m_musicVolume = 0.8f;

        public bool bCloseEffect = false;
        public bool bCloseBgm = false;
        public float soundVolume
        {
            get { return m_soundVolume; }
            set { m_soundVolume = value; }
        }
        public float musicVolume
        {
            get { return m_musicVolume; }
            set { m_musicVolume = value; }
        }
    }
}
