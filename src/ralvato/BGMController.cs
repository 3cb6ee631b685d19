/*
 * Routes named background-music requests to child BGMPlayer components and works out the BGM
 * volume they are mixed against. Awake gathers the active BGMPlayer and SoundGroup components
 * below this object into name-keyed tables and points each one at its master, so named calls only
 * work after Awake has filled the tables. Calls on a single named track go through OutIntroLoop,
 * which logs an unknown name and turns the call into a no-op, false or null. An editor context
 * action prepares the child hierarchy before any of this runs.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ralvato
{
    public class BGMController : SoundObject
    {
        public string NameSpaceStr;

        [Tooltip("BGM消音")]
        public bool Mute = false;
        public bool SystemMute = false;

        [Tooltip("BGM全体音量")]
        [SerializeField, Range(0, 1)]
        private float BGMVolume = 1.0f;    // 基準となる音量
        /// <summary>
        /// SystemMute wins over Mute, and either one gives 0. Otherwise the base volume is scaled
        /// by the master's MasterVolume, so 0.5 × 0.8 gives 0.4. The setter writes only BGMVolume,
        /// clamped to 0–1 (1.5 becomes 1), and leaves both mute flags as they are.
        /// </summary>
        public  override float MasterVolume
        {
            get
            {
                if (SystemMute) return 0.0f;
                return Mute ? 0f : BGMVolume * this.master.MasterVolume;
            }
            set { BGMVolume = Mathf.Clamp(value, 0f, 1f); }
        }

        /// <summary>
        /// Keyed by GameObject name, so a second object with the same name overwrites the first.
        /// </summary>
        protected Dictionary<string, BGMPlayer> BGMTable = new Dictionary<string, BGMPlayer>();
        protected Dictionary<string, SoundGroup> BassGroupTable = new Dictionary<string, SoundGroup>();

        #region アウトゲームでなければ消すもの

        public void SetSystemMute(bool enable)
        {
            SystemMute = enable;
        }

        #endregion

        #region エディタ上クリック可能メソッド
        /// <summary>
        /// Walks only the direct children; SetComponent goes deeper into any child that has no
        /// AudioSource.
        /// </summary>
        [ContextMenu("AddComponentInChildren")]
        protected void AddComponentInChildren()
        {
            foreach (Transform bgmobj in transform)
            {
                SetComponent(bgmobj);
            }
        }

        protected void SetComponent(Transform bgmobj)
        {
            // An object with an AudioSource is treated as a track. It starts silent, does not play
            // on load and gains a BGMPlayer if it lacks one. It gets a clip from
            // Assets/<NameSpaceStr>/Sounds/BGM/<object name>.wav only when none is set, so running
            // this again keeps the existing setup.
            var audio = bgmobj.gameObject.GetComponent<AudioSource>();
            if (audio != null)
            {
                audio.volume = 0f;
                audio.playOnAwake = false;
                var tmp = bgmobj.gameObject.GetComponent<BGMPlayer>();
                if (tmp == null)
                {
                    bgmobj.gameObject.AddComponent<BGMPlayer>();
                }
                if (audio.clip == null)
                {
                    audio.clip = Resources.LoadAssetAtPath<AudioClip>
                                                       ("Assets/" +
                                                        this.NameSpaceStr +
                                                        "/Sounds/BGM/" +
                                                        bgmobj.name +
                                                        ".wav");
                }
            }
            else
            {
                // An object without an AudioSource is treated as a group: it gets a SoundGroup at
                // volume 1 if it has none, and its own children are processed the same way.
                var group = bgmobj.gameObject.GetComponent<SoundGroup>();
                if (group == null)
                {
                    group = bgmobj.gameObject.AddComponent<SoundGroup>();
                    group.SetVolume(1.0f);
                }
                foreach (Transform obj in bgmobj)
                {
                    SetComponent(obj);
                }
            }
        }
        #endregion

        #region 子パーツ初期化
        void Awake()
        {
            // The master is the nearest SoundController on this object or above it.
            this.master = GetComponentInParent<SoundController>();

            // GetComponentsInChildren without includeInactive skips inactive objects, so tracks
            // that are inactive at Awake are never registered.
            BGMPlayer[] bgms = GetComponentsInChildren<BGMPlayer>();
            foreach (BGMPlayer bgm in bgms)
            {
                bgm.master = this;
                BGMTable[bgm.name] = bgm;
            }

            SoundGroup[] groups = GetComponentsInChildren<SoundGroup>();
            foreach (SoundGroup group in groups)
            {
                // A nested group keeps the group above it as its master.
                group.master = group.transform.parent.GetComponentInParent<SoundObject>();
                // The search starts from the parent so a group never finds itself, and the
                // outermost group finds this controller. master is set before Setup is called.
                group.Setup();
                BassGroupTable[group.name] = group;
            }
        }
        #endregion

        #region BGM操作

        public BGMPlayer GetBGMPlayer(string name)
        {
            BGMPlayer bgm = null;
            if (OutIntroLoop(name, ref bgm))
            {
                return bgm;
            }
            return null;
        }

        public void Play(string name)
        {
            BGMPlayer bgm = null;
            if (OutIntroLoop(name, ref bgm))
            {
                // Passes -1 to Setting when no sub id is given, then starts playback through
                // PlayByOrder; the overload below passes the caller's subid instead.
                bgm.Setting(-1);
                bgm.PlayByOrder();
            }
        }

        public void Play(string name, int subid)
        {
            BGMPlayer bgm = null;
            if (OutIntroLoop(name, ref bgm))
            {
                bgm.Setting(subid);
                bgm.PlayByOrder();
            }
        }

        public void Pause(string name)
        {
            BGMPlayer bgm = null;
            if (OutIntroLoop(name, ref bgm))
            {
                bgm.Pause();
            }
        }
        public void PauseAll()
        {
            // Pauses every registered track directly, without calling Setting first.
            foreach (var bgm in BGMTable.Values)
            {
                bgm.Pause();
            }
        }

        public void Stop(string name)
        {
            BGMPlayer bgm = null;
            if (OutIntroLoop(name, ref bgm))
            {
                bgm.Setting(-1);
                bgm.StopByOrder();
            }
        }
        public void Stop(string name, int subid)
        {
            BGMPlayer bgm = null;
            if (OutIntroLoop(name, ref bgm))
            {
                bgm.Setting(subid);
                bgm.StopByOrder();
            }
        }
        public void StopAll()
        {
            // Unlike Stop(name), this calls each player's Stop directly, with no Setting and no
            // StopByOrder.
            foreach (var bgm in BGMTable.Values)
            {
                bgm.Stop();
            }
        }

        public void FadeIn(string name, int subid = -1)
        {
            BGMPlayer bgm = null;
            if (OutIntroLoop(name, ref bgm))
            {
                bgm.Setting(subid);
                // The fade coroutine runs on this controller, so it ends if this component is
                // destroyed or its object is deactivated.
                StartCoroutine(bgm.FadeIn());
            }
        }

        public void FadeOut(string name, int subid = -1)
        {
            BGMPlayer bgm = null;
            if (OutIntroLoop(name, ref bgm))
            {
                bgm.Setting(subid);
                StartCoroutine(bgm.FadeOut());
            }
        }

        public void SetVolume(string name, float volume)
        {
            BGMPlayer bgm = null;
            if (OutIntroLoop(name, ref bgm))
            {
                bgm.SetVolume(volume);
            }
        }
        public void ResetVolume(string name)
        {
            BGMPlayer bgm = null;
            if (OutIntroLoop(name, ref bgm))
            {
                bgm.ResetVolume();
            }
        }
        #endregion

        #region BGM取得
        public bool IsPlaying(string name)
        {
            BGMPlayer bgm = null;
            if (OutIntroLoop(name, ref bgm))
            {
                // An unknown name returns false from all three queries, so IsStop is not simply
                // the opposite of IsPlaying.
                return bgm.IsPlaying();
            }
            return false;
        }

        public bool IsPause(string name)
        {
            BGMPlayer bgm = null;
            if (OutIntroLoop(name, ref bgm))
            {
                return bgm.IsPause();
            }
            return false;
        }

        public bool IsStop(string name)
        {
            BGMPlayer bgm = null;
            if (OutIntroLoop(name, ref bgm))
            {
                return bgm.IsStop();
            }
            return false;
        }
        #endregion
        // 音が見つからなかったときに警告を出す
        protected bool OutIntroLoop(string name, ref BGMPlayer refBgm)
        {
            // On a miss, refBgm is left as the caller passed it, which is null at every call here.
            if (!BGMTable.ContainsKey(name))
            {
                Debug.LogError("There is NO sound file [" + name + "] !");
                return false;
            }
            refBgm = BGMTable[name];
            return true;
        }
    }
}
