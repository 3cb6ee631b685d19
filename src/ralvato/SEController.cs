/*
 * Plays and controls sound effects by name or by numeric handle. Each request goes through a
 * lookup that logs an error and does nothing when the name or handle is unknown. Awake collects
 * each active SEPlayer at or below this object, gives it a sequential id and keys it by GameObject
 * name. For players with a non-empty ParallelAttenuate list, Awake also clones that many copies
 * into a round-robin queue that PlayByOrder and PlayParallel draw from. The tables start empty, so
 * Awake must run before any play call; effective SE volume is SEVolume times the parent
 * SoundController's volume, and fades run as coroutines on this component.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ralvato
{
    /// <summary>
    /// SEコントローラー
    /// SE再生管理
    /// </summary>
    public class SEController : SoundObject
    {
		/// <summary>
		/// Folder under Assets that SetComponent uses to build clip paths; no other code here reads
		/// it.
		/// </summary>
		public string NameSpaceStr;
        /// <summary>SEコントローラー管理テーブル</summary>
        protected Dictionary<string, SEPlayer> SETable = new Dictionary<string, SEPlayer>();
        /// <summary>SEのハンドル管理テーブル</summary>
        protected Dictionary<int, SEPlayer> SEHandleTable = new Dictionary<int, SEPlayer>();
        /// <summary>SEキュー並列再生を制御管理するテーブル</summary>
		protected Dictionary<string, SEParallelQueue> SEQueueTable = new Dictionary<string, SEParallelQueue>();
        
        /// <summary>バスコントローラー管理テーブル</summary>
		protected Dictionary<string, SoundGroup> BassGroupTable = new Dictionary<string, SoundGroup>();

        /// <summary>
        /// Kept in 0..1 by the MasterVolume setter and only ever used multiplied by the master's
        /// volume.
        /// </summary>
        [SerializeField, Range(0f, 1.0f), Tooltip("SE全体音量")]
        private float SEVolume = 1.0f;
        /// <summary>
        /// Mute or SystemMute forces MasterVolume to 0 without touching SEVolume, so clearing the
        /// flag brings back the earlier level.
        /// </summary>
        [Tooltip("SE消音")]
        public bool Mute;
		public bool SystemMute;


		#region Editor
		/// <summary>
		/// Editor context-menu action that prepares each direct child with SetComponent, which
		/// walks further down on its own.
		/// </summary>
		[ContextMenu("AddComponentInChildren")]
		protected void AddComponentInChildren()
		{
			foreach (Transform child in this.transform)
			{
				SetComponent(child);
			}
		}
		/// <summary>コンポーネントをセットする</summary>
		protected void SetComponent(Transform seobj)
		{
			// Children with an AudioSource are treated as effects and their own children are never
			// visited; all others become groups and are walked recursively.
			AudioSource source = seobj.gameObject.GetComponent<AudioSource>();
			if (source != null)
			{
				// The volume is set to 0 on every run of the menu, not only when the SEPlayer is
				// first added.
				source.volume = 0f;
				source.playOnAwake = false;
				SEPlayer player = seobj.gameObject.GetComponent<SEPlayer>();
				// An existing SEPlayer is left in place, so running the menu twice adds no
				// duplicates.
				if (player == null)
				{
					seobj.gameObject.AddComponent<SEPlayer>();
				}

				// An assigned clip is kept; otherwise the path comes from the folder and the
				// object's name, e.g. NameSpaceStr "Game" and child "Jump" give
				// Assets/Game/Sounds/SE/Jump.wav.
				if (source.clip == null)
				{
					source.clip =
					 (AudioClip)Resources.LoadAssetAtPath("Assets/" + NameSpaceStr + "/Sounds/SE/" + seobj.name + ".wav", typeof(AudioClip));
				}
			}
			else
			{
				SoundGroup group = seobj.gameObject.GetComponent<SoundGroup>();
				// Only a newly added group is set to volume 1; an existing group keeps its volume.
				if (group == null)
				{
					group = seobj.gameObject.AddComponent<SoundGroup>();
					group.SetVolume(1f);
				}

				foreach (Transform child in seobj.transform)
				{
					SetComponent(child);
				}
			}
		}
		#endregion //Editor

		#region property
		/// <summary>SE: Master音量</summary>
		public override float MasterVolume
		{
			// Example: SEVolume 0.5 under a SoundController at 0.8 gives 0.4, and either mute flag
			// returns 0 before that. master is the SoundController found in Awake, so this getter
			// needs one above this object.
			get {
				if (SystemMute) return 0f;
				if (Mute) return 0f;

				return SEVolume * master.MasterVolume;
			}
			set {
				// Out-of-range values are clamped, e.g. 1.5 stores 1 and -0.2 stores 0; unlike the
				// base setter, the master's volume is not changed.
				SEVolume = Mathf.Clamp( value, 0f, 1f);
			}
		}

		/// <summary>
		/// Sets only the flag; each MasterVolume read returns 0 while it is on.
		/// </summary>
		public void SetSystemMute(bool enable)
		{
			Debug.Log("SEMUTEW"+enable);
			SystemMute = enable;
		}

		#endregion //property


		#region method

		#region playOrder

		/// <summary>
		/// 鳴らして、鳴り終わって止まる
		/// </summary>
		/// <param name="name">SE 名前</param>
		/// <param name="position">SE 座標</param>
		/// <returns>SEのハンドル 停止用</returns>
		public Handle PlayByOrder(string name, Vector3 position, int id = -1)
		{
			SEPlayer player = null;
			if (OutSEPlayer(name, out player))
			{
				// One-shot players give back no handle, so the caller gets null here even though
				// the sound plays, and can't stop or change it through the result.
				if (player.IsPlayOneShot)
				{
					player.PlayOneShot(position, id);
					return null;
				}

				// A player with parallel copies never plays itself here: a copy from the queue
				// plays, and the handle holds that copy's id, so later handle calls reach the copy
				// and not the named player.
				if (player.ParallelAttenuate.Count > 0)
				{
					SEParallelQueue queue = null;
					if (OutParallelQueue(name, out queue))
					{
						// queue.Play returns null when every copy is busy and PreferenceLater is
						// false; the request is then dropped.
						SEPlayer parallel = queue.Play(position, id);
						if (parallel != null) return new Handle(parallel.id);
					}
				}
				else
				{

					// With an interval set, a new play starts once the current one has run at
					// least IntervalSec, or when none is playing. Otherwise the request is dropped
					// and null is returned.
					if (player.IntervalSec > 0f)
					{
						// Example: IntervalSec 0.2 while playing with PlayTime 0.15 drops the
						// call; at PlayTime 0.25 the same player is played again.
						if (!player.IsPlaying() || player.PlayTime >= player.IntervalSec)
						{
							player.PlayByOrder(position, id);
							return new Handle(player.id);
						}
					}
					else
					{
						player.PlayByOrder(position, id);
						return new Handle(player.id);
					}
				}

			}
			// Null is the result for unknown names and dropped requests alike.
			return null;
		}

		/// <summary>
		/// For a name with parallel copies only the copies are stopped through the queue; the named
		/// player itself gets no StopByOrder on that path.
		/// </summary>
		public void StopByOrder(string name, int id = -1)
		{
			SEPlayer player = null;
			if (OutSEPlayer(name, out player))
			{
				if (player.ParallelAttenuate.Count > 0)
				{
					SEParallelQueue queue = null;
					if (OutParallelQueue(name, out queue))
					{
						queue.AllStop();
					}
				}
				else
				{
					player.StopByOrder();
				}
			}
		}

		/// <summary>
		/// Same split as StopByOrder: with copies, every copy gets the volume and the named player
		/// doesn't; without copies, the named player does.
		/// </summary>
		public void SetVolumerParallel(string name, float volume, int id = -1)
		{
			SEPlayer player = null;
			if (OutSEPlayer(name, out player))
			{
				if (player.ParallelAttenuate.Count > 0)
				{
					SEParallelQueue queue = null;
					if (OutParallelQueue(name, out queue))
					{
						queue.AllSeVolume(volume);
					}
				}
				else
				{
					player.SetVolume(volume);
				}
			}
		}

		/// <summary>
		/// A handle from PlayByOrder can point at a parallel copy, and then only that copy is
		/// stopped.
		/// </summary>
		public void StopByOrder(Handle handle)
		{
			SEPlayer player = null;
			if (OutSEPlayer(handle, out player))
			{
				player.StopByOrder();
			}
		}

		#endregion //OrderSE

		/// <summary>
		/// Returns null for an unknown name after OutSEPlayer has logged the error.
		/// </summary>
		public SEPlayer GetSEPlayer(string name)
		{
			SEPlayer player = null;
			if (OutSEPlayer(name, out player))
			{
				return player;
			}

			return null;
		}

        #region playSE
        /// <summary>
        /// SE 再生
        /// </summary>
        /// <param name="name">SE 名前</param>
        /// <param name="position">SE 座標</param>
        /// <param name="playingIgnore">再生中なら無視する</param>
        /// <returns>SEのハンドル 停止用</returns>
        public Handle Play(string name, Vector3 position, bool playingIgnore = false)
        {
			SEPlayer player = null;
            if (OutSEPlayer(name, out player))
            {
				// playingIgnore turns a call on a playing sound into a no-op that returns null;
				// without it the same player is reset and started again, since there is one player
				// per name.
				if (playingIgnore && player.IsPlaying()) return null;

                player.Reset();
                player.SetPosition(position);
                player.Play();

				return new Handle(player.id);
            }

			return null;
        }

        /// <summary>
        /// Volumを設定してSE 再生する
        /// </summary>
        /// <param name="name">SE 名前</param>
        /// <param name="position">SE 座標</param>
        /// <param name="volume">When for 1.0f SE player of volume.</param>
        /// <param name="playingIgnore">再生中なら無視する</param>
        /// <returns>SEのハンドル 停止用</returns>
        public Handle PlaySetVolume(string name, Vector3 position, float volume, bool playingIgnore = false)
        {
			SEPlayer player = null;
            if (OutSEPlayer(name, out player))
            {
				if (playingIgnore && player.IsPlaying()) return null;

                // Unlike Play, no Reset is called before the new volume is set and playback
                // starts.
                player.SetVolume(volume);
                player.SetPosition(position);
                player.Play();

				return new Handle(player.id);
            }

			return null;
        }

        /// <summary>
        /// Pitchを設定してSE 再生する
        /// </summary>
        /// <param name="name">SE 名前</param>
        /// <param name="position">SE 座標</param>
        /// <param name="pitch">ピッチ。０〜３　１が通常のピッチ</param>
        /// <param name="playingIgnore">再生中なら無視する</param>
        /// <returns>SEのハンドル 停止用</returns>
        public Handle PlaySetPitch(string name, Vector3 position, float pitch, bool playingIgnore = false)
        {
			SEPlayer player = null;
            if (OutSEPlayer(name, out player))
            {
				if (playingIgnore && player.IsPlaying()) return null;

				// As in PlaySetVolume, no Reset runs before the pitch is applied.
				player.SetPitch(pitch);
                player.SetPosition(position);
                player.Play();

				return new Handle(player.id);
            }

			return null;
        }

        /// <summary>
        /// 実行中のSEを止めて頭出しして再生する
        /// </summary>
        /// <param name="name">SE 名前</param>
        /// <param name="position">SE 座標</param>
        public void PlayRestart(string name, Vector3 position)
        {
			SEPlayer player = null;
            if (OutSEPlayer(name, out player))
            {
                // Always restarts: there is no playingIgnore check and no handle is returned.
                player.Reset();
                player.SetPosition(position);
                player.Play();
            }
        }

        /// <summary>
        /// 0から再生してフェードインさせる
        /// </summary>
        /// <param name="name">SE 名前</param>
        /// <param name="position">SE 座標</param>
        /// <param name="playingIgnore">再生中なら無視する</param>
        /// <returns>SEのハンドル 停止用</returns>
		public Handle PlayFadeIn(string name, Vector3 position, bool playingIgnore = false)
        {
			SEPlayer player = null;
            if (OutSEPlayer(name, out player))
            {
				if (playingIgnore && player.IsPlaying()) return null;

                player.SetPosition(position);
                player.Play();

                // Play runs before the fade starts. The coroutine belongs to this controller, so
                // deactivating or destroying the controller's GameObject ends the fade.
                StartCoroutine(player.FadeIn());
				return new Handle(player.id);
            }

			return null;

        }


        /// <summary>
        /// パラレルキュー再生 設定値１以上の場合有効です。指定数再生して順次再生しなおすを繰り返します。
        /// </summary>
        /// <param name="name">SE 名前</param>
        /// <param name="position">SE 座標</param>
        public Handle PlayParallel(string name, Vector3 position)
        {
			// Reads the queue directly, so a name without parallel copies logs an error and
			// returns null instead of playing. No id is passed, so the copy gets the default -1.
			SEParallelQueue queue = null;
			if (OutParallelQueue(name, out queue))
			{
				// queue.Play returns null when every copy is busy and PreferenceLater is false; the
				// request is then dropped.
				SEPlayer current = queue.Play(position);
				if (current != null) return new Handle(current.id);
			}

			return null;
        }

        /// <summary>
        /// 再生しているなら一時停止する、一時停止中なら再生する
        /// </summary>
        /// <param name="name">SE 名前</param>
        public void Pause(string name)
        {

			SEPlayer player = null;
			if (OutSEPlayer(name, out player))
            {
                // A player that is neither playing nor paused is left alone, so this toggle never
                // starts a stopped sound.
                if (player.IsPlaying()) player.Pause();
                else if (player.IsPause()) player.Play();
            }

		}

        /// <summary>
        /// 再生しているなら一時停止する、一時停止中なら再生する
        /// </summary>
        /// <param name="handle">SEのハンドル</param>
        public void Pause(Handle handle)
        {

			SEPlayer player = null;
			if (OutSEPlayer(handle, out player))
			{
                if (player.IsPlaying()) player.Pause();
                else if (player.IsPause()) player.Play();
            }

		}

        /// <summary>
        /// 停止
        /// </summary>
        /// <param name="name">SE 名前</param>
        public void Stop(string name)
        {
			SEPlayer player = null;
			if (OutSEPlayer(name, out player))
            {
                player.Stop();
            }
        }
        /// <summary>
        /// 停止
        /// </summary>
        /// <param name="handle">SEのハンドル</param>
        public void Stop(Handle handle)
        {
			SEPlayer player = null;
			if (OutSEPlayer(handle, out player))
            {
                player.Stop();
            }
        }

        /// <summary>
        /// フェードアウトして停止
        /// </summary>
		/// <param name="name">SE 名前</param>
        public void FadeOutStop(string name)
        {
			SEPlayer player = null;
			if (OutSEPlayer(name, out player))
			{
                // Started on this controller like the other fades, so it stops with the
                // controller's GameObject.
                StartCoroutine(player.FadeOutStop());
			}
        }

        /// <summary>
        /// フェードアウトして停止
        /// </summary>
		/// <param name="handle">SEのハンドル</param>
        public void FadeOutStop(Handle handle)
        {
			SEPlayer player = null;
			if (OutSEPlayer(handle, out player))
			{
                StartCoroutine(player.FadeOutStop());
			}
        }

        /// <summary>
        /// 登録されているSEを全て停止
        /// </summary>
        public void AllStop()
        {
            // The parallel copies aren't in SETable, so the second loop is what stops them.
            foreach (SEPlayer player in SETable.Values)
            {
                player.Stop();
            }

			foreach(SEParallelQueue queue in SEQueueTable.Values)
			{
				queue.AllStop();
			}
        }

        /// <summary>
        /// 登録されているSEを全てフェードアウトして停止
        /// </summary>
        public void AllFadeOutStop()
        {
            foreach (SEPlayer player in SETable.Values)
            {
                StartCoroutine(player.FadeOutStop());
            }

			// Parallel copies are stopped at once rather than faded, since only SETable players
			// get a fade coroutine.
			foreach (SEParallelQueue queue in SEQueueTable.Values)
			{
				queue.AllStop();
			}
        }

        /// <summary>
        /// 現在の音量を取得　未再生orなにもないなら-1
        /// </summary>
        /// <param name="name">SE 名前</param>
        public float GetVolume(string name, float volume)
        {
			// -1 comes only from a failed lookup; a found player returns its own GetVolume result
			// whatever its state.
			SEPlayer player = null;
			if (OutSEPlayer(name, out player))
			{
                return player.GetVolume();
            }

            return -1f;
        }

        /// <summary>
        /// 現在の音量を取得　未再生orなにもないなら-1
        /// </summary>
        /// <param name="handle">SEのハンドル</param>
        public float GetVolume(Handle handle, float volume)
        {
			SEPlayer player = null;
			if (OutSEPlayer(handle, out player))
			{
                return player.GetVolume();
            }

            return -1f;
        }


        /// <summary>
        /// SEの音量を設定する
        /// </summary>
        /// <param name="name">SE 名前</param>
        public void SetVolume(string name, float volume)
        {
			SEPlayer player = null;
			if (OutSEPlayer(name, out player))
			{
                // For a name with parallel copies this changes the named player, not its copies;
                // SetVolumerParallel covers those.
                player.SetVolume(volume);
            }
        }


        /// <summary>
        /// SEの音量を設定する
        /// </summary>
        /// <param name="handle">SEのハンドル</param>
        public void SetVolume(Handle handle, float volume)
        {
			SEPlayer player = null;
			if (OutSEPlayer(handle, out player))
			{
                player.SetVolume(volume);
            }
        }

        /// <summary>
        /// volumeの設定を初期値にもどす
        /// </summary>
        public void ResetVolume(string name)
        {
			SEPlayer player = null;
			if (OutSEPlayer(name, out player))
			{
                player.ResetVolume();
            }
        }

        /// <summary>
        /// SEのピッチを設定
        /// </summary>
        /// <param name="name">SE 名前</param>
        /// <param name="pitch">ピッチ。０〜３　１が通常のピッチ</param>
        public void SetPitch(string name, float pitch)
        {
			SEPlayer player = null;
			if (OutSEPlayer(name, out player))
			{
                player.SetPitch(pitch);
            }
        }

        /// <summary>
        /// SEのピッチを設定
        /// </summary>
        /// <param name="handle">SEのハンドル</param>
        /// <param name="pitch">ピッチ。０〜３　１が通常のピッチ</param>
        public void SetPitch(Handle handle, float pitch)
        {
			SEPlayer player = null;
			if (OutSEPlayer(handle, out player))
			{
                player.SetPitch(pitch);
            }
        }

        /// <summary>
        /// SEの座標を設定
        /// </summary>
        /// <param name="name">SE 名前</param>
        public void SetPosition(string name, Vector3 position)
        {
			SEPlayer player = null;
			if (OutSEPlayer(name, out player))
			{
                player.SetPosition(position);
            }
        }


        /// <summary>
        /// SEの座標を設定
        /// </summary>
        /// <param name="handle">SEのハンドル</param>
        public void SetPosition(Handle handle, Vector3 position)
        {
			SEPlayer player = null;
			if (OutSEPlayer(handle, out player))
			{
                player.SetPosition(position);
            }
        }


        /// <summary>
        /// ピッチの設定を初期値にもどす
        /// </summary>
        public void ResetPitch(string name)
        {
			SEPlayer player = null;
			if (OutSEPlayer(name, out player))
            {
                player.ResetPitch();
            }
        }

        /// <summary>
        /// フェードインする
        /// </summary>
        public void FadeIn(string name)
        {
			SEPlayer player = null;
			if (OutSEPlayer(name, out player))
            {
                // Unlike PlayFadeIn, this does not call Play first.
                StartCoroutine(player.FadeIn());
            }
        }

        /// <summary>
        /// フェードインする
        /// </summary>
        public void FadeIn(string name, float startVolume, float targetVolume, float feadSec)
        {
			SEPlayer player = null;
			if (OutSEPlayer(name, out player))
            {
                StartCoroutine(player.FadeIn(startVolume, targetVolume, feadSec));
            }
        }

        /// <summary>
        /// フェードアウトする
        /// </summary>
        public void FadeOut(string name)
        {
			SEPlayer player = null;
			if (OutSEPlayer(name, out player))
            {
                StartCoroutine(player.FadeOut());
            }
        }

        /// <summary>
        /// フェードアウトする
        /// </summary>
        public void FadeOut(string name, float startVolume, float targetVolume, float feadSec)
        {
			SEPlayer player = null;
			if (OutSEPlayer(name, out player))
            {
                StartCoroutine(player.FadeOut(startVolume, targetVolume, feadSec));
            }
        }

        /// <summary>
        /// 全てのSEをフェードアウトする
        /// </summary>
        public void FadeOutAll()
        {
            // Only SETable players fade; parallel copies keep playing.
            foreach (SEPlayer player in SETable.Values)
            {
                StartCoroutine(player.FadeOut());
            }
        }

        /// <summary>
        /// 再生中か
        /// </summary>
        /// <param name="name">SE 名前</param>
        /// <returns>true:再生中</returns>
        public bool IsPlaying(string name)
        {
			SEPlayer player = null;
			if (OutSEPlayer(name, out player))
            {
                return player.IsPlaying();
            }

            // false is also returned for an unknown name, after the lookup has logged it.
            return false;
        }

        /// <summary>
        /// 再生中か
        /// </summary>
        /// <param name="handle">SEのハンドル</param>
        /// <returns>true:再生中</returns>
        public bool IsPlaying(Handle handle)
        {
			SEPlayer player = null;
			if (OutSEPlayer(handle, out player))
			{
                return player.IsPlaying();
            }

            return false;
        }

        /// <summary>
        /// 一時停止中か
        /// </summary>
        /// <param name="name">SE 名前</param>
        /// <returns>true:一時停止中</returns>
        public bool IsPause(string name)
        {
			SEPlayer player = null;
			if (OutSEPlayer(name, out player))
			{
                return player.IsPause();
            }

            return false;
        }

        /// <summary>
        /// 一時停止中か
        /// </summary>
        /// <param name="handle">SEのハンドル</param>
        /// <returns>true:一時停止中</returns>
        public bool IsPause(Handle handle)
        {
			SEPlayer player = null;
			if (OutSEPlayer(handle, out player))
			{
                return player.IsPause();
            }

            return false;
        }

        /// <summary>
        /// 停止しているか
        /// </summary>
        /// <param name="name">SE 名前</param>
        /// <returns>true:停止している</returns>
        public bool IsStop(string name)
        {
			SEPlayer player = null;
			if (OutSEPlayer(name, out player))
			{
				return player.IsStop();
			}

            // false is also returned for an unknown name, so false here doesn't prove the sound is
            // playing.
            return false;
        }

        /// <summary>
        /// 停止しているか
        /// </summary>
        /// <param name="handle">SEのハンドル</param>
        /// <returns>true:停止している</returns>
        public bool IsStop(Handle handle)
        {
			SEPlayer player = null;
			if (OutSEPlayer(handle, out player))
			{
                return player.IsStop();
            }

            return false;
        }
        #endregion
		#endregion

		#region mono-behaviour
		void Awake()
		{
		    // GetComponentInParent checks this GameObject and then its ancestors, so this is the
		    // nearest SoundController from here up; MasterVolume reads it.
		    master = GetComponentInParent<SoundController>();

			// Ids come from one sequence across players and their copies. For example, a player A
			// with two ParallelAttenuate entries gets 0 and its copies get 1 and 2, and the next
			// player B gets 3.
			int hndle = 0;

			// The array is fetched once before any cloning, so the copies made below are never
			// visited as players and never enter SETable.
			SEPlayer[] players = GetComponentsInChildren<SEPlayer>();
			foreach (SEPlayer player in players)
			{
				player.master = this;
				player.id = hndle;
				SEHandleTable[hndle++] = player;

				// Keyed by GameObject name, so a later player with the same name replaces an
				// earlier one here, though both keep their handles.
				SETable[player.name] = player;

				if (player.ParallelAttenuate.Count > 0)
				{
					SEPlayer[] parallels = new SEPlayer[player.ParallelAttenuate.Count];
					for (int i=0; i< parallels.Length; i++)
					{
						// Instantiate copies the player's whole GameObject with its children. All
						// copies are made before any is parented, so later copies don't include
						// earlier ones.
						parallels[i] = Object.Instantiate(player) as SEPlayer;
						parallels[i].id = hndle;
						SEHandleTable[hndle++] = parallels[i];
					}

					for (int i = 0; i < parallels.Length; i++)
					{
						parallels[i].transform.parent = player.transform;
					}

					// The queue holds only the copies; the named player stays in SETable and
					// supplies PreferenceLater.
					SEQueueTable[player.name] = new SEParallelQueue(player, parallels);
				}
			}

			SoundGroup[] SoundGroups = GetComponentsInChildren<SoundGroup>();
			foreach (SoundGroup BGroup in SoundGroups)
			{
				// Same rule as SETable: with duplicate names the group found last wins.
				BassGroupTable[BGroup.name] = BGroup;
			}

			// SoundObject's Setup runs after cloning, so its walk over the hierarchy also reaches
			// the copies now parented under their players.
			Setup();
		}

        void LateUpdate()
        {
        }
		#endregion //mono-behaviour

		#region switch SEList

		/// <summary>再生したいSEリストを探す</summary>
		protected bool OutSEPlayer(string name, out SEPlayer refSEPlayer)
		{
			// Every failed lookup logs through Debug.LogError and sets the out value to null, so
			// callers act only inside the true branch.
			if (!SETable.ContainsKey(name))
			{
				Debug.LogError("There is NO sound file [" + name + "] !");
				refSEPlayer = null;
				return false;
			}

			refSEPlayer = SETable[name];
			return true;
		}

		/// <summary>SE操作用のハンドルからSEを特定する</summary>
		protected bool OutSEPlayer(Handle handle, out SEPlayer refSEPlayer)
		{
			// handle.ID is read directly, so a null handle throws here; PlayByOrder, Play and
			// PlayParallel all return null on some paths.
			if (!SEHandleTable.ContainsKey(handle.ID))
			{
				Debug.LogError("There is NO HANDLE !");
				refSEPlayer = null;
				return false;
			}

			refSEPlayer = SEHandleTable[handle.ID];
			return true;
		}

		/// <summary>セット並列再生SEキュー群を探す</summary>
		protected bool OutParallelQueue(string name, out SEParallelQueue refParallelQueue)
		{
			// Only names whose player had a non-empty ParallelAttenuate list at Awake have a
			// queue.
			if (!SEQueueTable.ContainsKey(name))
			{
				Debug.LogError("There is NO parallel sound file [" + name + "] !");
				refParallelQueue = null;
				return false;
			}

			refParallelQueue = SEQueueTable[name];
			return true;
		}
		#endregion //switch SEList

		#region SEHandle
		/// <summary>SEハンドル</summary>
		public class Handle
		{
			/// <summary>
			/// Index into SEHandleTable, meaningful only for the controller that issued it.
			/// </summary>
			public readonly int ID;
			public Handle(int id){ ID = id; }
		}
		#endregion //SEHandle

		#region SEPa

		/// <summary>
		/// Round-robin pool over one player's copies. Next hands out the copy at current and
		/// advances it, PrioritySort ranks the copies by age, and CheckFead starts the oldest
		/// copy's fade once all copies are busy.
		/// </summary>
		protected class SEParallelQueue
		{
			private SEPlayer originalSE;
			private SEPlayer[] circleQueue;

			private int maxSize;
			/// <summary>
			/// Index of the next copy to hand out, kept in 0..maxSize-1.
			/// </summary>
			private int current;

			public SEParallelQueue(SEPlayer original, SEPlayer[] seList)
			{
				originalSE = original;
				circleQueue = seList;

				maxSize = circleQueue.Length;
			}

			public SEPlayer Play(Vector3 position, int id = -1)
			{
				// The ranking below is computed after Next has advanced current, so it treats the
				// copy just taken as the newest.
				SEPlayer player = Next();
				if (player)
				{
					PrioritySort();
					player.Setting(id);
					player.Reset();
					player.PlayByOrder(position, id);

					// Checked after starting, so the copy just started counts toward the full set.
					CheckFead();
					return player;
				}

				return null;
			}

			public void AllStop()
			{
				foreach (SEPlayer player in circleQueue)
				{
					// Only copies are stopped; originalSE isn't in the ring.
					player.StopByOrder();
				}
			}

			public void AllReset()
			{
				foreach (SEPlayer player in circleQueue)
				{
					player.Reset();
				}
			}

			public void AllSeVolume(float volume)
			{
				foreach (SEPlayer player in circleQueue)
				{
					player.SetVolume(volume);
				}
			}

			public int PlayingCount()
			{
				int count = 0;

				foreach(SEPlayer player in circleQueue)
				{
					if (player.IsPlaying())
					{
						count++;
					}
				}

				return count;
			}

			#region singlePlay

			private SEPlayer Next()
			{
				SEPlayer player = null;


				// When every copy is playing and PreferenceLater is false, no copy is taken; when
				// it is true, the copy at current is reused even though it is still playing.
				if ((PlayingCount() == maxSize) && originalSE.PreferenceLater == false)
				{
					return player;
				}

				player = circleQueue[current];
				// Example: with maxSize 3 and current 2, index 2 is handed out and current wraps
				// to 0.
				current = ++current % maxSize;

				return player;

			}

			private SEPlayer HasNext()
			{
				// Next already keeps current below maxSize, so the modulo leaves it unchanged;
				// this only reads the ring and never advances it.
				return circleQueue[current % maxSize];
			}
			#endregion

			private void PrioritySort()
			{
				// Both branches start at current, the next copy to be reused, and give the copy
				// just taken 0 and the oldest copy maxSize-1. Example with maxSize 3 and current 0
				// after taking index 2: index 2 gets 0, index 1 gets 1 and index 0 gets 2.
				int temp = current;
				if (originalSE.PreferenceLater)
				{
					for (int i = 0; i < maxSize; i++)
					{
						// Adding maxSize before the modulo keeps the index non-negative, since C#
						// % keeps a negative left operand negative; with maxSize 3, -1 becomes 2.
						temp = (--temp + maxSize) % maxSize;

						circleQueue[temp].SetAttenuatePriority(i);
					}
				}
				else
				{
					for (int i = maxSize - 1; i >= 0; i--)
					{
						circleQueue[temp].SetAttenuatePriority(i);

						temp = ++temp % maxSize;
					}
				}
			}

			private void CheckFead()
			{
				// Only when all copies are playing does the copy at current, the one the next Play
				// will take, get LaterFadeOutStop.
				if (PlayingCount() == maxSize)
				{
					SEPlayer next = HasNext();

					next.LaterFadeOutStop();
				}
			}

		}

		#endregion
	}
}
