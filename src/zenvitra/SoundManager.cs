/*
 * Wraps the shared sound system for this game. BGMManager adds reading and seeking the sample
 * position of a named track. SEManager converts positions from the main camera's view into the GUI
 * camera's world before handing them to SEController. SoundManager keeps one persistent instance
 * and caches the controller, BGM and SE components; Sound copies those into static fields and
 * lists the track names used as lookup keys.
 */
using UnityEngine;
using ralvato;

namespace zenvitra
{
    public class BGMManager : ralvato.BGMController
    {
        public int getSamples(string name)
        {
            BGMPlayer bgm = null;
            if (OutIntroLoop(name, ref bgm))
            {
                // Returns -1 for an unknown name. A value read here can be passed to
                // PlayWithSamples to resume from that point.
                return bgm.audio.timeSamples;
            }
            return -1;
        }
        public void PlayWithSamples(string name, int samples)
        {
            BGMPlayer bgm = null;
            if (OutIntroLoop(name, ref bgm))
            {
                bgm.Setting(-1);
                bgm.PlayByOrder();
                // The sample position is written after PlayByOrder, so it applies to the playback
                // that was just started.
                bgm.audio.timeSamples = samples;
            }
        }
    }

    public class SEManager : ralvato.SEController
    {
        #region MaincameraToGUICamera
        private Vector3 MaincameraToGUICamera(Vector3 pos)
        {
            // The main camera's screen projection is reused by the GUI camera. The screen depth is
            // set to 0 before mapping back, so the main camera's depth is not carried over.
            pos = MainCameraManager.I.camera.WorldToScreenPoint(pos);
            pos.z = 0;
            pos = GUICameraManager.I.camera.ScreenToWorldPoint(pos);
            return pos;
        }
        public void PlayByOrder(string name, Vector3 position, int id = -1)
        {
            base.PlayByOrder(name, this.MaincameraToGUICamera(position), id);
        }
        public void Play(string name, Vector3 position, bool playingIgnore = false)
        {
            base.Play(name, this.MaincameraToGUICamera(position), playingIgnore);
        }
        public void PlaySetVolume(string name, Vector3 position, float volume, bool playingIgnore = false)
        {
            base.PlaySetVolume(name, this.MaincameraToGUICamera(position), volume, playingIgnore);
        }
        public void PlaySetPitch(string name, Vector3 position, float pitch, bool playingIgnore = false)
        {
            base.PlaySetPitch(name, this.MaincameraToGUICamera(position), pitch, playingIgnore);
        }
        public void PlayRestart(string name, Vector3 position)
        {
            base.PlayRestart(name, this.MaincameraToGUICamera(position));
        }

        public void PlayFadeIn(string name, Vector3 position, bool playingIgnore = false)
        {
            base.PlayFadeIn(name, this.MaincameraToGUICamera(position), playingIgnore);
        }

        public void PlayParallel(string name, Vector3 position)
        {
            base.PlayParallel(name, this.MaincameraToGUICamera(position));
        }
        public void SetPosition(string name, Vector3 position)
        {
            base.SetPosition(name, this.MaincameraToGUICamera(position));
        }
        #endregion
    }

    public class SoundManager : Singleton<SoundManager>
    {
        #region Unityメッセージ
        [HideInInspector]
        public ralvato.SoundController Master;
        [HideInInspector]
        public BGMManager BGM;
        [HideInInspector]
        public SEManager SE;
        void Awake()
        {
            // A second SoundManager destroys its own object and returns, because Destroy is
            // deferred and the rest of Awake would otherwise still run.
            if (this != SoundManager.I)
            {
                Destroy(gameObject);
				return;
            }

            // The surviving instance persists across scene loads. Master must be on this object,
            // while BGM and SE are found among its children.
            DontDestroyOnLoad(gameObject);
            Master = GetComponent<ralvato.SoundController>();
            BGM = GetComponentInChildren<BGMManager>();
            SE = GetComponentInChildren<SEManager>();
        }
        #endregion
    }

    public class Sound
    {
        /// <summary>
        /// These are read from SoundManager.I once, when the static fields are initialized, and are
        /// not refreshed if SoundManager's fields change later.
        /// </summary>
        public static SoundController Master = SoundManager.I.Master;
        public static BGMManager BGM = SoundManager.I.BGM;
        public static SEManager SE = SoundManager.I.SE;
        
        #region 再生位置調整
        public static Vector3 AdjustListener(Vector3 pos)
        {
            // Only z is replaced, with the main camera's z; x and y pass through unchanged.
            pos.z = Camera.main.transform.position.z;
            return pos;
        }
        #endregion

        #region BGMList

        public static class BGMList
        {
            /// <summary>
            /// BGMController looks tracks up by GameObject name, so each value must match the name
            /// of a child object.
            /// </summary>
            public static string TITLE_BGM = "m00_title_neon_intro_loop_sus";
            public static string MAIN_BGM = "m01_stage_neon_intro_loop_sus";
            public static string CLEAR_JINGLE = "j_clear_neon";
        }
        #endregion

        #region SEList
        public static class SEList
        {
            public static string GUI_TOUCH = "ui_touch_bottun_w_e_01";
            public static string GUI_POPUP = "ui_telop_result_windows_w_e_01";
            public static string GUI_START = "ui_telop_gamestart_w_d_01";
            public static string GUI_ROTATE = "ui_touch_hold_w_c_01_lp";
    		public static string GUI_ALERT = "ui_telop_countdown_w_d_01";
            public static string GUI_GAMEOVER = "ui_telop_gameover_w_b_01";
            public static string GUI_CLEAR = "ui_telop_gamefinish_w_c_01";
            public static string GUI_RANKIN = "ui_telop_result_ranked_in_w_a_01";
            public static string GUI_SWIPE = "ui_swipe_w_d_01";
            public static string GUI_GAMEOVERLOOP = "fx_spark_noise_w_a_01_lp";
            public static string MINECART_RUN = "foley_prop_race_truck_w_a_01_lp";
            public static string MINECART_DIRT = "foley_prop_meander_truck_w_a_01_lp";
            public static string MINECART_OVERTURN = "foley_fall_truck_a_01";
            public static string MINECART_IMPACT = "damage_s_w_c_01";
            public static string MINECART_DEATH = "death_shining_w_b_01";
            public static string CARGO_LANDING = "impact_fall_w_vaccine_a_01";
            public static string GIMMICK_LANDING = "fx_good_landing_w_a_01";
            public static string ARROW_TOUCHED = "item_get_checkpoint_w_a_01";
        }
        #endregion
    }

}
