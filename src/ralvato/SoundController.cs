/*
 * Top of the volume chain: MasterVolume is 0 while Mute is on, else masterVolume, which its setter
 * clamps to 0..1 and SEController multiplies into its own volume.
 */
using UnityEngine;

namespace ralvato
{
    /// <summary>
    /// サウンドコントローラー
    /// BGM/SEの管理
    /// </summary>
    public class SoundController : SoundObject
    {
        [SerializeField, Range(0f, 1.0f), Tooltip("サウンド全体音量")]
        private float masterVolume = 1.0f;
        [Tooltip("サウンド全消音")]
        public bool Mute;
        [Tooltip("デバッグ用ログ出力")]
        public bool DebugLog;

		/// <summary>マスター音量</summary>
		public override float MasterVolume
		{
			get { return Mute ? 0f : masterVolume; }
			set { masterVolume = Mathf.Clamp(value, 0f, 1f); }
		}

	}
}
