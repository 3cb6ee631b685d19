/*
 * Polls the iPhone's audio state every frame, compares it with the previous frame's values and
 * mutes or unmutes through the sibling SoundEnvInterface on each change. Music from another app
 * mutes only BGM. Unplugging headphones mutes everything, and plugging them in or changing the OS
 * volume after an unplug restores sound. A pause saves the BGM mute state and mutes BGM; after
 * resuming, Update waits some frames before restoring BGM and does no polling in the meantime.
 * Only one instance survives across scene loads.
 */
using UnityEngine;

namespace zenvitra
{
	public class SoundEnvInterfaceIOS : MonoBehaviour
	{
		//--------------------------------------
		// 変数
		//--------------------------------------
		private const float volumeDelta = 0.01f;		// 音量のループ間の最低可変値の設定
		private const float pauseWaitFrame = 15f;		// サスペンド後にミュートを許可するまでのフレームのセット

		private int timerFrame = 0;						// フレームのカウンタ
		private bool isHeadPhonePluggedOut = false;		// イヤホンが刺され解除されたか
		private bool isHeadPhonePluggedIn = false;		// イヤホンを挿したか
		private bool isOSVolumeChanged = false;			// OS音量を変更したか
		
		private bool isHomePauseReturn = false;			// サスペンド中か
		private bool isHomePauseMute = false;			// サスペンドに入る前にミュートだったか
		
		/// <summary>
		/// These previous-frame values are read when the component is constructed, so the first
		/// Update compares against that moment.
		/// </summary>
		private bool isHeadPhoneInOld = MusicPlayerInterface.IsHeadPhonePlugged();	// ひとつ前のイヤホンを挿されたか
		private float osVolumeOld = MusicPlayerInterface.GetOSVolume();				// ひとつ前のボリューム
		private bool isMusicPlayingOld = MusicPlayerInterface.IsMusicPlaying();		// ひとつ前のBGMのミュート情報
		
		//--------------------------------------
		// 音楽プレイヤーが動いているか
		//--------------------------------------
		public bool IsOtherAppMusicOn()
		{
			return MusicPlayerInterface.IsMusicPlaying();
		}
		
		//--------------------------------------
		// イヤホンを挿したか
		//--------------------------------------
		public bool IsHeadPhoneIn()
		{
			return MusicPlayerInterface.IsHeadPhonePlugged();
		}
		
		//--------------------------------------
		// イヤホンを外したか
		//--------------------------------------
		private bool IsHeadPhonePluggedOut()
		{
			// Reads the flag once: a true value is cleared as it is returned, so only one volume
			// change acts on a given unplug.
			bool returnValue = isHeadPhonePluggedOut;
			if(returnValue)
			{
				isHeadPhonePluggedOut = false;
			}
			return returnValue;
		}
		
		//--------------------------------------
		// イヤホンを挿したか
		//--------------------------------------
		private bool IsHeadPhonePluggedIn()
		{
			bool returnValue = isHeadPhonePluggedIn;
			isHeadPhonePluggedIn = false;	//入力後すぐ戻す
			return returnValue;
		}
		
		//--------------------------------------
		// OSの音量を変更したか
		//--------------------------------------
		public bool IsOSVolumeChanged()
		{
			bool returnValue = isOSVolumeChanged;
			isOSVolumeChanged = false;	//入力後すぐ戻す
			return returnValue;
		}
		
		//--------------------------------------
		// ロードされた時にサーチ
		//--------------------------------------
		void Awake()
		{
			// When another instance already exists, the newly awakened one destroys its own
			// GameObject, so the first persistent copy stays.
			if(FindObjectsOfType(GetType()).Length >= 2)	//自分でオブジェクトを作り事があるので、前からあったやつを壊す
			{
				Destroy( this.gameObject );
				return;
			}
			DontDestroyOnLoad (this.gameObject);	// 次のシーンに行っても消えないようにする
		}
		
		//--------------------------------------
		// 他のアプリの音楽が流れていたらBGMをオフに
		//--------------------------------------
		void Start()
		{
			if(IsOtherAppMusicOn())
			{
				this.gameObject.GetComponent <SoundEnvInterface>().SoundBGMMute(true);
			}
		}
		
		//--------------------------------------
		// 他のアプリの音楽が流れていたらBGMをオフに
		//--------------------------------------
		void Update () {
			// プラットフォームがIPhoneじゃないとき戻る
			if(Application.platform != RuntimePlatform.IPhonePlayer)
				return;
			
			//サスペンド後にミュートを解除するまで待つ
			if(isHomePauseReturn)
			{
				WaitPauseTime();
				return;
			}
			
			// OSの情報を取得
			bool isHeadPhoneIn = MusicPlayerInterface.IsHeadPhonePlugged();	// イヤホンを挿されたか
			float osVolume = MusicPlayerInterface.GetOSVolume();			// ボリュームの取得
			bool isMusicPlaying = MusicPlayerInterface.IsMusicPlaying();	// 他アプリの音がしているか
	
			// 他アプリの音を検知
			if(isMusicPlaying && !isMusicPlayingOld)
			{
				this.gameObject.GetComponent <SoundEnvInterface>().SoundBGMMute(true);		//BGMだけオフにする
				this.gameObject.GetComponent <SoundEnvInterface>().SoundSEMute(false);		//SEはオンにする
				Debug.Log("Mute!!App");
			}
			// BGM comes back when other music stops, unless headphones were unplugged and no
			// volume change has cleared that state yet.
			if(!isMusicPlaying && isMusicPlayingOld && !isHeadPhonePluggedOut)
			{
				this.gameObject.GetComponent <SoundEnvInterface>().SoundBGMMute(false);		//BGMのミュートだけ解除する
				Debug.Log("MuteOff!!App");
			}
			
			// ヘッドフォンの検知
			if(isHeadPhoneIn && !isHeadPhoneInOld && !isMusicPlaying)
			{
				// A headphone plug-in counts only while no other app plays music. Both headphone
				// branches save the current values and return early, so the same edge is not seen
				// again next frame and the volume check is skipped.
				isHeadPhonePluggedIn = true;
				isHeadPhonePluggedOut = false;
				Debug.Log("HeadPhonePluggedIn!!");
				
				this.gameObject.GetComponent <SoundEnvInterface>().SoundAllMute(false);	//全部のサウンドのミュートを解除する
				
				//ひとつ前の情報に代入
				isHeadPhoneInOld = isHeadPhoneIn;
				osVolumeOld = osVolume;
				isMusicPlayingOld = isMusicPlaying;
				return;
			}
			else if(!isHeadPhoneIn && isHeadPhoneInOld)
			{
				isHeadPhonePluggedOut = true;
				Debug.Log("HeadPhonePluggedOut!!");
				
				this.gameObject.GetComponent <SoundEnvInterface>().SoundAllMute(true);	//全部のサウンドをオフにする
				
				isHeadPhoneInOld = isHeadPhoneIn;
				osVolumeOld = osVolume;
				isMusicPlayingOld = isMusicPlaying;
				return;
			}
			
			// OS音量の検知
			if(Mathf.Abs(osVolume - osVolumeOld) > volumeDelta)
			{
				// Changes at or below volumeDelta are ignored: 0.50 to 0.505 is not a change, but
				// 0.50 to 0.52 is.
				isOSVolumeChanged = true;
				Debug.Log("VolumeChanged!!");
				
				// After an unplug, the first volume change restores all sound unless another app
				// is playing music.
				if(IsHeadPhonePluggedOut() && !isMusicPlaying)
				{
					Debug.Log("Mute Off!!");
					this.gameObject.GetComponent <SoundEnvInterface>().SoundAllMute(false);	//全部のサウンドのミュートを解除する
				}
			}
	
			//ひとつ前の情報に代入
			isHeadPhoneInOld = isHeadPhoneIn;
			osVolumeOld = osVolume;
			isMusicPlayingOld = isMusicPlaying;
		}
		
		//--------------------------------------
		// サスペンド復帰後、一定フレーム待ってからBGMのミュートを解除
		//--------------------------------------
		private void WaitPauseTime()
		{
			timerFrame++;
			// Counts calls, so BGM returns on the 16th frame after resume, and only if no other
			// app plays music and BGM was not muted before the pause.
			if(timerFrame > pauseWaitFrame)
			{
				isHomePauseReturn = false;
				timerFrame = 0;
				if(!IsOtherAppMusicOn() && !isHomePauseMute)
				{
					this.gameObject.GetComponent <SoundEnvInterface>().SoundBGMMute(false);
				}
			}
		}
		
		//--------------------------------------
		// ホームボタンを押したらミュートに
		//--------------------------------------
		public void OnApplicationPauseAdd(bool pause)
		{
			if(Application.platform != RuntimePlatform.IPhonePlayer)
				return; 
			
			// While waiting after a resume, further pause events are ignored, so the saved mute
			// state is not overwritten.
			if(isHomePauseReturn)	//すでにサスペンドに入っている場合リターン
				return; 
			
			if(pause)
			{
				isHomePauseMute = this.gameObject.GetComponent <SoundEnvInterface>().GetBGMMute();		//サスペンド時のミュート情報を代入しておく
				this.gameObject.GetComponent <SoundEnvInterface>().SoundBGMMute(true);
			}
			else
			{
				isHomePauseReturn = true;
			}
		}
		
	}
}
