/*
 * Shared mute switches for BGM and SE that tolerate a missing SoundManager or channel, plus a
 * pause hook that forwards to the platform-specific component on the same GameObject. The iOS and
 * Android components call these switches to mute or restore sound.
 */
using UnityEngine;

namespace zenvitra
{
	public class SoundEnvInterface : MonoBehaviour
	{
		//--------------------------------------
		// BGMのミュート情報の取得
		//--------------------------------------
		public bool GetBGMMute()
		{
			// With no sound manager or BGM channel, this reports unmuted.
			if(SoundManager.I == null) return false;
			if(SoundManager.I.BGM == null) return false;
			return SoundManager.I.BGM.SystemMute;
		}
		
		//--------------------------------------
		// SEのミュート情報の取得
		//--------------------------------------
		public bool GetSEMute()
		{
			if(SoundManager.I == null) return false;
			if(SoundManager.I.SE == null) return false;
			return SoundManager.I.SE.SystemMute;
		}
		
		//--------------------------------------
		// BGMのミュート設定
		//--------------------------------------
		public void SoundBGMMute(bool mute)
		{
			if(SoundManager.I == null) return;
			if(SoundManager.I.BGM == null) return;
			SoundManager.I.BGM.SetSystemMute(mute);
		}
		
		//--------------------------------------
		// SEのミュート設定
		//--------------------------------------
		public void SoundSEMute(bool mute)
		{
			if(SoundManager.I == null) return;
			if(SoundManager.I.SE == null) return;
			SoundManager.I.SE.SetSystemMute(mute);
			
			Debug.Log("SEMUTE");
		}
		
		//--------------------------------------
		// 全体のミュート設定
		//--------------------------------------
		public void SoundAllMute(bool mute)
		{
			// Sets BGM first, then SE; each step returns early on its own if its channel is
			// missing.
			SoundBGMMute(mute);
			SoundSEMute(mute);
		}
		
		//--------------------------------------
		// ホームボタンを押したらミュートに
		//--------------------------------------
		public void OnApplicationPauseAdd(bool pause)
		{
			// On iPhone and Android the matching component must be present on this GameObject; on
			// other platforms the call does nothing.
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				this.gameObject.GetComponent <SoundEnvInterfaceIOS>().OnApplicationPauseAdd(pause);
			}
			if(Application.platform == RuntimePlatform.Android)
			{
				this.gameObject.GetComponent <SoundEnvInterfaceAndroid>().OnApplicationPauseAdd(pause);
			}
		}
	}
}
