/*
 * Reacts to Android audio events by updating mute state through the sibling SoundEnvInterface and
 * calling into AndroidInterface for audio focus. Focus is taken at start and on resume and given
 * back on pause. Unplugging headphones mutes everything, and plugging them in or pressing a volume
 * button unmutes.
 */
using UnityEngine;

namespace zenvitra
{
	public class SoundEnvInterfaceAndroid : MonoBehaviour
	{
		//--------------------------------------
		// AndroidのSoundAPIを取得・処理開始
		//--------------------------------------
		void Start()
		{
			AndroidInterface.SetAudioForcus();	// AudioForcusを取得しMediaPlayerを止める。
		}
		
		//--------------------------------------
		// ホームボタンを押したらミュートに
		//--------------------------------------
		public void OnApplicationPauseAdd(bool pause)
		{
			// Does nothing off Android, so calls made on other platforms are ignored.
			if(Application.platform != RuntimePlatform.Android)
				return;
			
			if(pause)
			{
				AndroidInterface.RestoreAudioForcus();	// AudioForcusを返還
			}
			else
			{
				AndroidInterface.SetAudioForcus();		// AudioForcusを再取得
				// Needs an AndroidInterface component on this GameObject, as do both headphone
				// handlers.
				this.GetComponent<AndroidInterface>().StartWait();	//OnApplicationPauseが呼ばれた時点でMediaPlayerが止まるので、再スタート
			}
		}
		
		//--------------------------------------
		// イヤホンが外された
		//--------------------------------------
		public void OnHeadPhonePluggedOut()
		{
			this.gameObject.GetComponent <SoundEnvInterface>().SoundAllMute(true);
			this.GetComponent<AndroidInterface>().StartWait();
		}
		
		//--------------------------------------
		// イヤホンを付けた
		//--------------------------------------
		public void OnHeadPhonePluggedIn()
		{
			this.gameObject.GetComponent <SoundEnvInterface>().SoundAllMute(false);
			this.GetComponent<AndroidInterface>().StartWait();
		}
		
		//--------------------------------------
		// 本体の音量を変えた
		//--------------------------------------
		public void OnVolumeButtonPressed()
		{
			this.gameObject.GetComponent <SoundEnvInterface>().SoundAllMute(false);
		}
		
		//--------------------------------------
		// 取得したAndroidのJavaインスタンスを解除
		//--------------------------------------
		void OnDestroy()
		{
			AndroidInterface.DeleteJavaInstatns();
		}
	}
}
