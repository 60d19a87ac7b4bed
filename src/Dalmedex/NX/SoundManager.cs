/*
 * A lazily created singleton that tracks playing sounds by name in two lists, effects and
 * background music. Names starting with "Effect" are effects and all others are music, though
 * StopSound checks the first path segment against "Bgm" instead. Items are requested from
 * GameSoundPool with a callback that starts playback and adds them to a list. Update must run
 * every frame to free effects that have finished. Volumes live in SoundConfiger and are pushed to
 * every tracked item when set; EnableSound saves and restores them.
 */
using System;
using System.Collections.Generic;
using LuaInterface;

namespace Dalmedex.NX
{
    //声音管理
    public class SoundManager
    {
        /// <summary>
        /// Created on first access; the constructor is public, so this is just the shared instance.
        /// </summary>
        public static SoundManager Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new SoundManager ();
                }
                return m_instance;
            }
        }

        /// <summary>
        /// Stores the value in the config and applies it to every tracked effect; effects loaded
        /// later take it when OnLoadSoundBack starts them.
        /// </summary>
        public float fltSoundVolume
        {
            get { return m_soundConfig.soundVolume; }
            set
            {
                m_soundConfig.soundVolume = value;
                SetSoundVolume (value);
            }
        }

        /// <summary>
        /// Stores the value and applies it to the tracked music item.
        /// </summary>
        public float fltMusicVolume
        {
            get { return m_soundConfig.musicVolume; }
            set
            {
                m_soundConfig.musicVolume = value;
                SetMusicVolume (value);
            }
        }

        public SoundManager ()
        {
            listSound = new List<GameSoundItem> ();
            listMusic = new List<GameSoundItem> ();
            m_dicSoundFormat = new Dictionary<string, string>
            {
                {".ogg", string.Empty},
                {".wav", string.Empty},
                {".mp3", string.Empty},
            };
            // Full volume by default, so EnableSound(true) before any disable restores 1.
            oldSoundVolume = 1f;
            oldMusicVolume = 1f;

            m_soundConfig = new SoundConfiger ();
        }

        [NoToLua]

        public void Update (float curTime, float tick)
        {
            // Walks backwards so RemoveAt does not skip an item. Only effects are swept here; a
            // finished music item stays listed until it is stopped or replaced.
            for (int i = listSound.Count - 1; i >= 0; i--)
            {
                GameSoundItem item = listSound [i];
                // A paused effect is kept for ResumeSound; a finished one is freed.
                if (!item.IsPlaying () && !item.isPause)
                {
                    item.StopSound ();
                    item.Free ();
                    listSound.RemoveAt (i);
                }
            }
        }

        /// <summary>
        /// Limits copies of one effect: with intLimit 5 and five items of that name already
        /// tracked, the request is dropped. Only items already added by OnLoadSoundBack are
        /// counted.
        /// </summary>
        public void PlaySound (string strSoundName, bool isLoop = false, int intLimit = 5, bool isDontDestroy = true)
        {
            if (string.IsNullOrEmpty (strSoundName))
            {
                return;
            }
            // A case-sensitive prefix test. For example, "Effect/hit" is an effect; any other name
            // is music, gated by bCloseBgm instead of bCloseEffect.
            if (strSoundName.StartsWith (EFFECT))
            {
                if (m_soundConfig.bCloseEffect == false)
                {
                    int tempCount = 0;
                    for (int i = 0; i < listSound.Count; i++)
                    {
                        if (listSound [i].soundUrl == strSoundName)
                        {
                            tempCount++;
                        }
                    }
                    if (tempCount < intLimit)
                    {
                        PlayEffect (strSoundName, isLoop, isDontDestroy);
                    }
                }
            }
            else
            {
                if (m_soundConfig.bCloseBgm == false)
                {
                    PlayMusic (strSoundName, isLoop, isDontDestroy);
                }
            }
        }

        public void StopSound (string strSoundName)
        {
            if (string.IsNullOrEmpty (strSoundName))
            {
                return;
            }
            // Unlike the prefix checks elsewhere, this matches the first '/' segment exactly.
            // "Bgm/main" stops music, while "Music/main" plays as music in PlaySound but is
            // ignored here.
            string[] arr = strSoundName.Split ('/');
            if (EFFECT == arr [0])
            {
                StopEffect (strSoundName);
            }
            else if (MUSIC == arr [0])
            {
                StopMusic (strSoundName);
            }
        }

        //暂停播放
        public void PauseSound (string strSoundName)
        {
            if (string.IsNullOrEmpty (strSoundName))
            {
                return;
            }
            if (strSoundName.StartsWith (EFFECT))
            {
                // GetEffectSound returns only the most recently added match, so one copy is paused
                // when several play.
                GameSoundItem item = GetEffectSound (strSoundName);
                if (item != null && item.IsPlaying ())
                {
                    item.Pause ();
                }
            }
            else
            {
                GameSoundItem item = GetMusicSound (strSoundName);
                if (item != null && item.IsPlaying ())
                {
                    item.Pause ();
                }
            }
        }

        //恢复播放
        public void ResumeSound (string strSoundName)
        {
            if (string.IsNullOrEmpty (strSoundName))
            {
                return;
            }
            if (strSoundName.StartsWith (EFFECT))
            {
                GameSoundItem item = GetEffectSound (strSoundName);
                // Resumes only an item that is not currently playing.
                if (item != null && item.IsPlaying () == false)
                {
                    item.Resume ();
                }
            }
            else
            {
                GameSoundItem item = GetMusicSound (strSoundName);
                if (item != null && item.IsPlaying () == false)
                {
                    item.Resume ();
                }
            }
        }

        //清除缓存
        public void ClearSound (string strSoundName)
        {
            if (string.IsNullOrEmpty (strSoundName))
            {
                return;
            }
            // Stops the tracked items of that name and asks the pool to drop its cached entry.
            if (strSoundName.StartsWith (EFFECT))
            {
                ClearEffect (strSoundName);
            }
            else
            {
                ClearMusic (strSoundName);
            }
        }

        //获得声音是否正在播放
        public bool IsActiving (string strSoundName)
        {
            // False when the name is empty or no tracked item matches.
            if (string.IsNullOrEmpty (strSoundName))
            {
                return false;
            }
            if (strSoundName.StartsWith (EFFECT))
            {
                GameSoundItem item = GetEffectSound (strSoundName);
                if (item != null)
                {
                    return item.IsPlaying ();
                }
            }
            else
            {
                GameSoundItem item = GetMusicSound (strSoundName);
                if (item != null)
                {
                    return item.IsPlaying ();
                }
            }
            return false;
        }

        //停止所有声音的播放
        public void StopAllSound ()
        {
            StopAllEffect ();
            StopAllMusic ();
        }

        public void StopAllEffect ()
        {
            for (int i = listSound.Count - 1; i >= 0; i--)
            {
                listSound [i].StopSound ();
                listSound [i].Free ();
            }
            listSound.Clear ();
        }

        public void StopAllMusic ()
        {
            for (int i = listMusic.Count - 1; i >= 0; i--)
            {
                listMusic [i].StopSound ();
                listMusic [i].Free ();
            }
            listMusic.Clear ();
        }

        public void EnableSound (bool enable)
        {
            // Restores the saved volumes through the property setters, so both the config and the
            // live items change.
            if (enable)
            {
                m_bDisabled = false;
                fltSoundVolume = oldSoundVolume;
                fltMusicVolume = oldMusicVolume;
            }
            else
            {
                // A second call while off keeps the volumes saved by the first.
                if (!m_bDisabled)
                {
                    oldSoundVolume = fltSoundVolume;
                    oldMusicVolume = fltMusicVolume;
                }
                m_bDisabled = true;

                // Goes through the setters so the config and the playing items drop to silence
                // together.
                fltSoundVolume = 0.0f;
                fltMusicVolume = 0.0f;
            }
        }

        /// <summary>
        /// intId is passed unchanged to the pool's ClearAllPool; the default is -1.
        /// </summary>
        public void ClearSoundAndMusic (int intId = -1)
        {
            StopAllEffect ();
            StopAllMusic ();
            Singleton<GameSoundPool>.Instance.ClearAllPool (intId);
        }

        private void PlayEffect (string strSoundName, bool isLoop = false, bool isDontDestroy = false)
        {
            // The pool later calls OnLoadSoundBack with the loaded item.
            Singleton<GameSoundPool>.Instance.GetSound (strSoundName, OnLoadSoundBack, isLoop, isDontDestroy);
        }

        private void OnLoadSoundBack (GameSoundItem soundItem, bool isLoop)
        {
            // A null item, meaning nothing was loaded, is ignored and nothing is tracked.
            if (soundItem != null)
            {
                // Starts at the current effect volume and only then becomes tracked, so Update and
                // the limit count see it from here on.
                soundItem.PlaySound (fltSoundVolume, isLoop, 1);
                listSound.Add (soundItem);
            }
        }

        /// <summary>
        /// If a music item with the same name is already tracked, it is reused instead of loaded
        /// again: it is taken out of the list and passed to OnLoadMusicBack as if freshly loaded.
        /// </summary>
        private void PlayMusic (string strSoundName, bool isLoop = true, bool isDontDestroy = false)
        {
            GameSoundItem item;
            for (int i = 0; i < listMusic.Count; i++)
            {
                item = listMusic [i];
                if (item.soundUrl == strSoundName)
                {
                    listMusic.RemoveAt (i);
                    OnLoadMusicBack (item, isLoop);
                    return;
                }
            }
            Singleton<GameSoundPool>.Instance.GetSound (strSoundName, OnLoadMusicBack, isLoop, isDontDestroy);
        }

        private void OnLoadMusicBack (GameSoundItem soundItem, bool isLoop)
        {
            if (soundItem != null)
            {
                GameSoundItem item;
                // Stops and frees every other tracked music item, so the list holds at most one
                // item after this.
                for (int i = listMusic.Count - 1; i >= 0; i--)
                {
                    item = listMusic [i];
                    item.StopSound ();
                    item.Free ();
                    listMusic.RemoveAt (i);
                }
                // A reused item that is still playing is not restarted, so its isLoop and volume
                // stay as they were.
                if (!soundItem.IsPlaying ())
                {
                    soundItem.PlaySound (fltMusicVolume, isLoop, 1);
                }
                listMusic.Add (soundItem);
            }
        }

        /// <summary>
        /// Removes every tracked copy with that name, not just one.
        /// </summary>
        private void StopEffect (string strSoundName)
        {
            GameSoundItem item;
            for (int i = listSound.Count - 1; i >= 0; i--)
            {
                item = listSound [i];
                if (item.soundUrl == strSoundName)
                {
                    item.StopSound ();
                    item.Free ();
                    listSound.RemoveAt (i);
                }
            }
        }

        public void ClearEffect (string strSoundName)
        {
            StopEffect (strSoundName);
            // Afterwards the pool is told to drop its cached entry for the name.
            Singleton<GameSoundPool>.Instance.ClearPool (strSoundName);
        }

        public void StopMusic (string strSoundName)
        {
            GameSoundItem item;
            for (int i = listMusic.Count - 1; i >= 0; i--)
            {
                item = listMusic [i];
                if (item.soundUrl == strSoundName)
                {
                    item.StopSound ();
                    item.Free ();
                    listMusic.RemoveAt (i);
                }
            }
        }

        private void ClearMusic (string strSoundName)
        {
            StopMusic (strSoundName);
            Singleton<GameSoundPool>.Instance.ClearPool (strSoundName);
        }

        /// <summary>
        /// Searches from the end, so the most recently added match wins.
        /// </summary>
        private GameSoundItem GetEffectSound (string strSoundName)
        {
            GameSoundItem item = null;
            for (int i = listSound.Count - 1; i >= 0; i--)
            {
                item = listSound [i];
                if (item.soundUrl == strSoundName)
                {
                    return item;
                }
            }
            return null;
        }

        private GameSoundItem GetMusicSound (string strSoundName)
        {
            GameSoundItem item = null;
            for (int i = listMusic.Count - 1; i >= 0; i--)
            {
                item = listMusic [i];
                if (item.soundUrl == strSoundName)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Applies the volume to each tracked effect; the config value is set by the property
        /// setter, not here.
        /// </summary>
        private void SetSoundVolume (float fltVolume = 1f)
        {
            for (int i = listSound.Count - 1; i >= 0; i--)
            {
                listSound [i].SetVolume (fltVolume);
            }
        }

        private void SetMusicVolume (float fltVolume = 1f)
        {
            for (int i = listMusic.Count - 1; i >= 0; i--)
            {
                listMusic [i].SetVolume (fltVolume);
            }
        }

        private static SoundManager m_instance;

        private const string MUSIC = "Bgm";
        private const string EFFECT = "Effect";
        private List <GameSoundItem> listSound;
        private List <GameSoundItem> listMusic;
        private Dictionary <string, string> m_dicSoundFormat;
        private float oldSoundVolume;
        private float oldMusicVolume;
        /// <summary>
        /// Set while sound is disabled, so repeated disables keep the first saved volumes.
        /// </summary>
        private bool m_bDisabled;

        /// <summary>
        /// Holds the volumes and the bCloseEffect and bCloseBgm switches that PlaySound checks.
        /// </summary>
        private SoundConfiger m_soundConfig;
    }
}
