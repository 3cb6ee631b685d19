using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace ralvato
{
	/// <summary>
	/// サウンドの設定情報・再生・操作をするクラス
	/// </summary>
	[RequireComponent(typeof(AudioSource))]
	public class SoundPlayer : SoundObject
	{
		/// <summary>
		/// メモ
		/// </summary>
		[TextArea]
		public string MEMO;

		/// <summary>
		/// サウンドの再生状態
		/// </summary>
		protected enum STATE
		{
			STOP,				// 停止
			PAUSE,				// 停止中
			PLAYING,			// 再生中
			FADE,				// フェード中
			WAIT,				// 動作の予定あり(動作不可)
		};
		protected STATE state = STATE.STOP;
		
		protected enum COMMAND
		{
			PLAY,				// 再生
			PAUSE,				// 停止
			STOP,				// 停止中
			FADEIN,				// フェードイン
			FADEOUT,			// フェードアウト	
			DELAY,				// 時間指定再生
		}
		
		/// <summary>
		/// デフォルトの音量
		/// </summary>
		[Range(0, 2.0f)]
		[Header("デフォルト音量")]
		public float DefaultVolume = 1;

		[SerializeField]
		[Header("フェードイン秒数")]
		public float FadeInSec = 0f;

		[SerializeField]
		[Header("フェードアウト秒数")]
		public float FadeOutSec = 0f;

		[SerializeField]
		[Header("ディレイ再生時間")]
		public float DelaySec = 0f;
		
		/// <summary>
		/// 音量
		/// </summary>
		private float localVolume = 0;
		
		[Header("デフォルトピッチ")]
		[Range(-1, 3)]
		public float DefaultPitch = 1;
		
		/// <summary>
		/// アップデートで使用する各種フラグ
		/// </summary>
		private float timer = 0;
		[SerializeField]
		public float __AudioSourceVolume;
		[SerializeField]
		public float __AudioSourceTime;
		[SerializeField]
		public float __LocalVolume;
		[SerializeField]
		public bool __DebugLog;
		
		/*制御用データ群(インスペクタで設定)*/
		
		//---------------------------------------------
		
		/// <summary>
		/// サウンドの設定情報(↓こんなやつ)
		/// </summary>
		[System.Serializable]
		public class SoundSetting
		{
			[Range(0, 2.0f)]
			[Header("音量")]
			public float Volume = 1;
			[Range(-1, 3)]
			[Header("ピッチ")]
			public float Pitch = 1;

			[SerializeField]
			[Header("フェードイン秒数")]
			public float FadeInSec = 0f;
			
			[SerializeField]
			[Header("フェードアウト秒数")]
			public float FadeOutSec = 0f;
			
			[SerializeField]
			[Header("ディレイ再生時間")]
			public float DelaySec = 0f;
		}

		[Header("サブ設定")]
		public List<SubSetting> SubSetList = new List<SubSetting>();

		/// <summary>
		/// サウンドのランダム設定情報(↓こんなやつ)
		/// </summary>
		[System.Serializable]
		public class SubSetting : SoundSetting
		{
			[Header("ランダム再生・再生率")]
			public float RandomRate;
		}
		
		/// <summary>
		/// ループ再生用の設定
		/// </summary>
		[System.Serializable]
		public class LoopSetting
		{
			[Header("ループ有効")]
			public bool IsLoop;
			[Header("イントロ部サンプル数")]
			public int	IntroSamples;
			[Header("ループ部サンプル数")]
			public int LoopSamples;
		}
		[Header("ループ設定")]
		public LoopSetting LoopSet = new LoopSetting();
		
		/// <summary>
		/// サウンドの基礎設定(現在使用してる物)
		/// </summary>
		protected SoundSetting DefaultSetting = new SoundSetting();

		// コマンド管理
		protected class Command
		{
			public COMMAND command;
			public AudioSettings setting;
			private float timer;

			public Command(COMMAND command, AudioSettings setting)
			{
				this.command = command;
				this.setting = setting;
			}
		}
		protected List<Command> CommondList = new List<Command>(3);

		// AudioComponent
		public AudioSource audio;
		
		//=============================================
		/// <summary>
		/// サウンド再生
		/// </summary>
		public void PlayByOrder()	// 振る舞いによる再生
		{
			// DelaySec and FadeInSec pick one of four paths; when both are set the fade starts
			// only after the coroutine's wait, not on the scheduled DSP clock.
			if (DelaySec > 0) 
			{
				if (FadeInSec > 0)
				{ 
					StartCoroutine(DelayPlayFadeIn());
				} 
				else 
				{
					DelayPlay();
				}
			} 
			else 
			{
				if (FadeInSec > 0)
				{
					StartCoroutine(PlayFadeIn());
				}
				else
				{
					Play();
				}
			}
		}
		//=============================================
		
		//=============================================
		/// <summary>
		/// サウンド停止
		/// </summary>
		public void StopByOrder()	// 振る舞いによる停止
		{
			// With FadeOutSec at zero the sound stops at once; otherwise Stop runs after the fade
			// coroutine finishes.
			if (FadeOutSec > 0)
			{
				StartCoroutine(FadeOutStop());
			}
			else
			{
				Stop();
			}
		}
		//=============================================
		
		//=============================================
		/// <summary>
		/// サウンド再生
		/// </summary>
		public void Play()		// 再生
		{
			// Only a stopped or paused player starts; calling Play while playing does nothing, so
			// it never restarts from the top.
			if (IsPause() || IsStop())
			{
				// Reset is applied only from STOP so a paused player resumes from its position
				// with its current volume and pitch. The end-of-clip check in Update counts from
				// this timer, so it restarts with each play from STOP and goes on after a pause.
				if (IsStop()) { Reset(); timer = 0.0f; }
				audio.Play();		// 再生開始
				state = STATE.PLAYING;
				DebugLog("Play", "");
			}
		}
		//=============================================
		
		//=============================================
		/// <summary>
		/// サウンド一時停止
		/// </summary>
		public void Pause()		// 一時停止
		{
			if (IsPlaying())
			{
				audio.Pause();
				state = STATE.PAUSE;
				DebugLog("Pause", "");
			}
		}
		//=============================================
		
		//=============================================
		/// <summary>
		/// サウンド停止
		/// </summary>
		public void Stop()		// 停止
		{
			if (IsPlaying() || IsPause())
			{
				audio.Stop();		// 停止
				// Clears any end time set by a scheduled play so a later start is not cut short.
				audio.SetScheduledEndTime(0.0);
				ResetTimeSamples();
				state = STATE.STOP;
				DebugLog("Stop", "");
			}
		}
		//=============================================

		//=============================================
		/// <summary>
		/// ディレイ再生
		/// </summary>
		public void DelayPlay()		// 再生
		{
			DelayPlay(DelaySec);
		}

		public void DelayPlay(float delaySec)
		{
			// ディレイ時間を加味した即時再生
			if (IsPause() || IsStop())
			{
				// The player counts as playing from the request, so Stop reaches the scheduled
				// sound; the end-of-clip timer starts after the delay.
				if (IsStop()) { timer = -delaySec; }
				audio.PlayScheduled(AudioSettings.dspTime + delaySec);
				state = STATE.PLAYING;
			}
		}


		/// <summary>
		/// サウンドフェードイン再生
		/// </summary>
		public IEnumerator PlayFadeIn()	// フェードイン再生
		{
			// A WAIT state blocks every fade and play coroutine; nothing shown ever sets WAIT.
			if (!state.Equals(STATE.WAIT)) 
			{
				Play();
				// Volume is set to zero after Play because Play from STOP calls Reset, which
				// restores DefaultVolume.
				SetVolume(0.0f);
				yield return StartCoroutine(FadeIn());
			}
		}
		public IEnumerator PlayFadeIn(float feadSec)	// フェードイン再生
		{
			if (!state.Equals(STATE.WAIT)) 
			{
				Play();
				SetVolume(0.0f);
				yield return StartCoroutine(FadeIn(0.0f, DefaultVolume, feadSec));
			}
		}
		
		/// <summary>
		/// ディレイフェードイン再生
		/// </summary>
		public IEnumerator DelayPlayFadeIn()	// フェードイン再生
		{
			if (!state.Equals(STATE.WAIT)) 
			{
				// DelaySec is read when the coroutine starts; a change during the wait does not
				// alter it.
				yield return new WaitForSeconds(DelaySec);
				yield return StartCoroutine(PlayFadeIn());
			}
		}
		//=============================================
		
		//=============================================
		/// <summary>
		/// サウンドフェードイン
		/// </summary>
		public IEnumerator FadeIn()		// フェードイン
		{
			if (!state.Equals(STATE.WAIT))
			{
				yield return StartCoroutine(Fade(0.0f, DefaultVolume, FadeInSec));
			}
		}
		//=============================================

		//=============================================
		/// <summary>
		/// サウンドフェードイン
		/// </summary>
		public IEnumerator FadeIn(float startVolume, float targetVolume, float feadSec )	// フェードイン
		{
			if (!state.Equals(STATE.WAIT))
			{
				yield return StartCoroutine(Fade(startVolume, targetVolume, feadSec));
			}
		}
		//=============================================

		//=============================================
		/// <summary>
		/// サウンドフェードアウト
		/// </summary>
		public IEnumerator FadeOut()	// フェードアウト
		{
			if (!state.Equals(STATE.WAIT))
			{
				// Fades from the current local volume, so an interrupted fade-in fades out from
				// where it reached.
				yield return StartCoroutine(Fade(GetVolume(), 0.0f, FadeOutSec));
			}
		}
		//=============================================

		public IEnumerator FadeOut(float startVolume, float targetVolume, float feadSec)	// フェードアウト
		{
			if (!state.Equals(STATE.WAIT))
			{
				yield return StartCoroutine(Fade(startVolume, targetVolume, feadSec));
			}
		}

		//=============================================
		/// <summary>
		/// サウンドフェードアウト → ストップ
		/// </summary>
		public IEnumerator FadeOutStop()	// フェードアウト
		{
			if (!state.Equals(STATE.WAIT))
			{
				yield return StartCoroutine(Fade(GetVolume(), 0.0f, FadeOutSec));
			}
			// Stop runs even when the WAIT check skips the fade.
			Stop();
		}
		public IEnumerator FadeOutStop(float feadSec)	// フェードアウト
		{
			if (!state.Equals(STATE.WAIT))
			{
				yield return StartCoroutine(Fade(GetVolume(), 0.0f, feadSec));
			}
			Stop();
		}
		//=============================================

		public IEnumerator FadeOutStop(float startVolume, float targetVolume, float feadSec)	// フェードアウト
		{
			if (!state.Equals(STATE.WAIT))
			{
				yield return StartCoroutine(Fade(startVolume, targetVolume, feadSec));
			}
			Stop();
		}

		//=============================================
		/// <summary>
		/// リセット
		/// </summary>
		public void Reset()
		{
			// Stop comes first because it only acts from PLAYING or PAUSE; Reset from STOP leaves
			// state unchanged.
			Stop();
			ResetVolume();
			ResetTimeSamples();
			ResetPitch();
		}
		
		/// <summary>
		/// 音量リセット
		/// </summary>
		public void ResetVolume()
		{
			SetVolume( DefaultVolume );
		}

		/// <summary>
		/// 再生位置TimeSamplesリセット
		/// </summary>
		public void ResetTimeSamples()
		{
			audio.timeSamples = 0;
		}
		//=============================================

		//=============================================
		/// <summary>
		/// 現在の音量を取得する
		/// </summary>
		/// <returns></returns>
		public float GetAudioSourceVolume()
		{
			return audio.volume;
		}

		/// <summary>
		/// 現在の音量を取得する
		/// </summary>
		/// <returns></returns>
		public float GetVolume()
		{
			return localVolume;
		}
		
		/// <summary>
		/// 音量設定
		/// </summary>
		/// <param name="volume"></param>
		public void SetVolume(float volume)
		{
			// Only stores the local volume; the AudioSource is updated on the next Update through
			// VolumeUpdate.
			__LocalVolume = localVolume = volume;
		}
		//=============================================
		
		//=============================================
		/// <summary>
		/// デフォルト音量設定
		/// </summary>
		public void SetDefalutVolume(float defaultVolume)
		{
			DefaultVolume = defaultVolume;
		}
		//=============================================

		//=============================================
		/// <summary>
		/// 現在のピッチを取得する
		/// </summary>
		/// <returns></returns>
		public float GetPitch()
		{
			return audio.pitch;
		}

		/// <summary>
		/// ピッチ
		/// </summary>
		/// <param name="pitch"></param>
		public void SetPitch(float pitch)
		{
			if (audio)
			{
				audio.pitch = pitch;
			}
		}

		/// <summary>
		/// ピッチを初期値にする
		/// </summary>
		public void ResetPitch()
		{
			SetPitch(DefaultPitch);
		}
		//=============================================

		//=============================================
		/// <summary>
		/// 再生中か取得
		/// </summary>
		/// <returns></returns>
		public bool IsPlaying()
		{
			return state.Equals(STATE.PLAYING);
		}
		/// <summary>
		/// 一時停止中か取得
		/// </summary>
		public bool IsPause()
		{
			return state.Equals(STATE.PAUSE);
		}
		/// <summary>
		/// 停止中か取得
		/// </summary>
		public bool IsStop()
		{
			return state.Equals(STATE.STOP);
		}
		//=============================================
		
		//=============================================
		/// <summary>
		/// AUDIOコンポーネント
		/// </summary>
		/// <returns></returns>
		public AudioSource Audio
		{
			get { return audio; }
		}

		public float AudioLength
		{
			get { return audio.clip.length; }
		}

		public float AudioSample
		{
			get { return audio.clip.samples; }
		}


		public float PlayTime
		{
			get 
			{
				return audio.time; 
			}
			set 
			{
				audio.time = value;
			}
		}
		public float AudioPlayTime
		{
			get	
			{
				return audio.time; 
			}
			set 
			{
				audio.time = value;
			}
		}
		
		public int PlayTimeSample
		{
			get 
			{
				return audio.timeSamples; 
			}
			set 
			{
				audio.timeSamples = value;
			}
		}
		public int AudioPlaySample
		{
			get	
			{
				return audio.timeSamples; 
			}
			set 
			{
				audio.timeSamples = value;
			}
		}
		//=============================================
		
		//=============================================
		/// <summary>
		/// サウンド設定を変更する
		/// </summary>
		/// <param name="id"></param>
		public void Setting(int id)
		{
			// 負荷がかからないよう値を取り出す(参照渡しにすると死亡事故が発生する)
			if (id < 0 || id >= SubSetList.Count)
			{
				DefaultVolume = DefaultSetting.Volume;
				DefaultPitch = DefaultSetting.Pitch;
				FadeInSec = DefaultSetting.FadeInSec;
				FadeOutSec = DefaultSetting.FadeOutSec;
				DelaySec = DefaultSetting.DelaySec;
			}
			else
			{
				DefaultVolume = SubSetList[id].Volume;
				DefaultPitch = SubSetList[id].Pitch;
				FadeInSec = SubSetList[id].FadeInSec;
				FadeOutSec = SubSetList[id].FadeOutSec;
				DelaySec = SubSetList[id].DelaySec;
			}
		}

		//=============================================
		/// <summary>
		/// 音量減衰値
		/// </summary>
		virtual protected float AttenuateVolume
		{
			// Multiplier applied to the local volume each frame; subclasses can override it to
			// attenuate.
			get { return 1.0f; }
		}

		virtual protected void SetAudioSourceVolume(float volume)
		{
			// Final volume is local volume times attenuation times MasterVolume, e.g. 0.5 * 1.0 *
			// 0.8 gives 0.4.
			__AudioSourceVolume = audio.volume = volume * MasterVolume;
		}

		virtual protected void VolumeUpdate()
		{
			// AudioSource計算
			SetAudioSourceVolume( localVolume * AttenuateVolume );
		}

		//=============================================
		/// Start is called on the frame when a script is enabled just before
		/// any of the Update methods is called the first time.
		virtual protected void Start()
		{

		}

		//=============================================
		/// Update is called every frame, if the MonoBehaviour is enabled.
		virtual protected void Update()
		{
			if (IsPlaying())
			{
				__AudioSourceTime = audio.time;

				// ループ再生
				if (LoopSet.IsLoop)
				{
					Loop();
				}
				// 非ループの再生終了
				else if (!audio.loop)
				{
					// Elapsed time is scaled by pitch, e.g. a 10 s clip at pitch 2 ends after 5 s
					// of timer.
					if (timer * audio.pitch >= audio.clip.length)
					{
						// Reset here calls Stop, so state returns to STOP and volume and pitch
						// return to their defaults.
						Reset();
					}
				}
				timer += Time.deltaTime;
			}

			// Runs in every state so fades applied while paused or stopped still reach the
			// AudioSource.
			VolumeUpdate();
		}
		//=============================================

		//=============================================
		/// Awake is called when the script instance is being loaded.
		private void Awake()
		{
			audio = GetComponent<AudioSource>();
			if (audio.Equals(null)) { Debug.LogError("ERROR! [" + name + "] is NOT AudioSource !"); }
			// Reset runs before the defaults are captured; Stop inside it does nothing because
			// state starts as STOP.
			Reset();
			// These copies are what Setting restores for an out-of-range id.
			DefaultSetting.Volume = DefaultVolume;
			DefaultSetting.Pitch = DefaultPitch;
			DefaultSetting.FadeInSec = FadeInSec;
			DefaultSetting.FadeOutSec = FadeOutSec;
			DefaultSetting.DelaySec = DelaySec;
		}
		//=============================================

		//=============================================
		/// <summary>
		/// 再生中の動作
		/// </summary>
		protected void PlayUpdate()		// 再生
		{
		}
		
		/// <summary>
		/// 一時停止中の動作
		/// </summary>
		protected void PauseUpdate()	// 一時停止
		{
		}
		
		/// <summary>
		/// 停止中の動作
		/// </summary>
		protected void StopUpdate()		// 停止
		{
		}
		
		/// <summary>
		/// フェードイン中の動作
		/// </summary>
		protected void FadeInUpdate()	// フェードイン
		{
		}
		
		/// <summary>
		/// フェードアウト中の動作
		/// </summary>
		protected void FadeOutUpdate()	// フェードアウト
		{
		}
		
		/// <summary>
		/// 音量をフェードさせる
		/// </summary>
		/// <param name="startVolume">開始時の音量</param>
		/// <param name="targetVolume">目標の音量</param>
		/// <param name="feadTime">フェードに掛ける時間</param>
		/// <returns></returns>
		protected IEnumerator Fade(float startVolume, float targetVolume, float feadTime)
		{
			if (feadTime > 0) 
			{
				SetVolume(startVolume);
				float time = 0.0f;
				while(time < feadTime)
				{
					// Stopping ends the fade early, but the target volume is still applied after
					// the loop.
					if (state.Equals(STATE.STOP))
					{
						break;
					}
					while (state.Equals(STATE.PAUSE))
					{
						yield return new WaitForEndOfFrame();
					}
					// The last step inside the loop lands just short of the target; the assignment
					// after the loop completes it.
					SetVolume(Mathf.Lerp(startVolume, targetVolume, time / feadTime));
					time += Time.deltaTime;
					yield return new WaitForEndOfFrame();
				}
			}
			SetVolume(targetVolume); 
		}
		
		//=============================================
		/// <summary>
		/// サウンドをループさせる
		/// </summary>
		private void Loop()
		{
			// Once playback passes the end of intro plus loop, it jumps back one loop length, e.g.
			// intro 1000, loop 5000: at 6100 it moves to 1100.
			if(audio.timeSamples > LoopSet.IntroSamples + LoopSet.LoopSamples)
		   	{
				audio.timeSamples -= LoopSet.LoopSamples;
			}
		}
		//=============================================
		
		protected virtual void DebugLog(string header, string footer = null)
		{
		}
	}
}
