using UnityEngine;


namespace submit
{
	/// <summary>
	/// ゲームタイマー.
	/// </summary>
	[System.Serializable]
	public class GameTimer
	{

		/// <summary>
		/// タイムタイプ.
		/// </summary>
		public enum TYPE
		{
			/// <summary>
			/// 通常タイマー.
			/// </summary>
			NORMAL,

			/// <summary>
			/// 一回きりの単発タイマー.
			/// </summary>
			ONE_SHOT,

			/// <summary>
			/// ループタイマー.
			/// </summary>
			LOOP,

			/// <summary>
			/// 超過分を持ち越すループ.
			/// </summary>
			LOOP_SMOOTH,

			/// <summary>
			/// 往復ループ.
			/// </summary>
			LOOP_PINGPONG,
		}


		/// <summary>
		/// 制限時間.
		/// </summary>
		public float limitTime;

		/// <summary>
		/// 残り時間.
		/// </summary>
		public float leftTime;
		
		/// <summary>
		/// タイマーのタイプ.
		/// </summary>
		public TYPE type;

		/// <summary>
		/// 一回きりのタイマーが終了しているか判定.
		/// </summary>
		private bool mIsEndOneShot;

		/// <summary>
		/// Set when Update reaches the limit. For ONE_SHOT it stays true only on the frame the
		/// timer first finishes.
		/// </summary>
		private bool mIsTimeUp;
		
		/// <summary>
		/// ピンポンループタイマーが＋方向に往復しているか判定.
		/// </summary>
		private bool mIsPingPongUp = true;


		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public GameTimer()
		{
		}
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public GameTimer(float _limitTime)
		{
			// The type defaults to NORMAL, the first enum value.
			limitTime = _limitTime;
		}
		
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public GameTimer(float _limitTime, TYPE _type)
		{
			limitTime = _limitTime;
			type = _type;
		}

		/// <summary>
		/// 時間の割合.
		/// </summary>
		public float timeRate
		{
			get;
			private set;
		}

		/// <summary>
		/// 割合の逆値.
		/// </summary>
		public float timeInverseRate
		{
			get
			{
				return 1.0f - timeRate;
			}
		}

		/// <summary>
		/// 経過時間.
		/// </summary>
		public float elapsedTime
		{
			get
			{
				return limitTime - leftTime;
			}
		}

		/// <summary>
		/// 更新.
		/// </summary>
		/// <returns><c>true</c>, if update was timed, <c>false</c> otherwise.</returns>
		public bool Update()
		{
			// A scale of 1 advances by the plain Time.deltaTime.
			return Update(1.0f);
		}

		
		/// <summary>
		/// 更新.
		/// </summary>
		/// <returns><c>true</c>, if update was timed, <c>false</c> otherwise.</returns>
		public bool Update(float scale)
		{
			// 時間が0だったら常に割合を1にしておく（ゼロ除算対策）
			if( limitTime == 0.0f ) {
				// 単発的なタイマーだった場合のみ、trueを返して抜ける
				if( type == TYPE.ONE_SHOT ) {
					// When the limit is zero, a ONE_SHOT timer reports true exactly once, until
					// Reset clears mIsEndOneShot.
					if( !mIsEndOneShot ) {
						mIsEndOneShot = true;
						return true;
					}
					return false;
				}
				// 時間が0だったら常に割合を1にしておく
				timeRate = 1.0f;
				return true;
			}
			// ピンポンタイマーは終端に達したら逆再生に入る
			if( !mIsPingPongUp && type==TYPE.LOOP_PINGPONG ) {
				// leftTime counts upward from 0 despite its name, so elapsedTime is actually the
				// remaining time.
				leftTime -= Time.deltaTime * scale;
			}else {
				leftTime += Time.deltaTime * scale;
			}

			switch(type)
			{
			case TYPE.NORMAL:
				// NORMAL clamps at the limit and keeps returning true on every frame after that.
				leftTime = Mathf.Min(leftTime, limitTime);
				timeRate = leftTime/limitTime;
				mIsTimeUp = (timeRate >= 1.0f);
				break;
			case TYPE.ONE_SHOT:
				// leftrTimeの超過を防ぐ
				leftTime = Mathf.Min(leftTime, limitTime);
				// timeRateを更新
				timeRate = leftTime/limitTime;
				// TimeUp判定
				mIsTimeUp = (timeRate >= 1.0f);

				// 単発タイマーは終了の判定のフレームのみフラグを立てる
				if( mIsTimeUp && !mIsEndOneShot ) {
					mIsEndOneShot = true;
					mIsTimeUp = true;
				}
				else {
					mIsTimeUp = false;
				}
				break;
			case TYPE.LOOP:
				// Any overshoot is dropped. With limit 1 and leftTime 1.2, the value clamps to 1,
				// the rate is 1, and leftTime resets to 0.
				leftTime = Mathf.Min(leftTime, limitTime);
				timeRate = leftTime/limitTime;
				mIsTimeUp = (timeRate >= 1.0f);
				if( mIsTimeUp ) {
					leftTime = 0.0f;
				}
				break;
			case TYPE.LOOP_SMOOTH:
				// Overshoot carries into the next lap. With limit 1 and leftTime 1.2, leftTime
				// becomes 0.2 and the rate 0.2. Only one lap is subtracted per call.
				mIsTimeUp = (leftTime >= limitTime);
				if( mIsTimeUp ) {
					leftTime -= limitTime;
				}
				timeRate = leftTime/limitTime;
				break;
			case TYPE.LOOP_PINGPONG:
				// 端に達したら時間切れとして向きを反転する
				leftTime = Mathf.Clamp(leftTime, 0.0f, limitTime);
				timeRate = leftTime/limitTime;
				mIsTimeUp = mIsPingPongUp ? (timeRate >= 1.0f) : (timeRate <= 0.0f);
				if( mIsTimeUp ) {
					mIsPingPongUp = !mIsPingPongUp;
				}
				break;
			}

			return mIsTimeUp;
		}


		/// <summary>
		/// クリア.
		/// </summary>
		public void Reset()
		{
			leftTime
				= timeRate
				= 0.0f;
			// mIsTimeUp is left as is. IsTimeUp recomputes it from timeRate.
			mIsEndOneShot = false;
		}
		
		/// <summary>
		/// 満タンにセット.
		/// </summary>
		public void SetFullTime()
		{
			leftTime = limitTime;
			timeRate = 1.0f;
		}
		
		/// <summary>
		/// 残り時間設定.
		/// </summary>
		public void SetLeftTime(float time)
		{
			leftTime = time;
			// A zero limitTime gives a non-finite rate here.
			timeRate = leftTime/limitTime;
		}

		/// <summary>
		/// レート設定.
		/// </summary>
		public void SetTimeRate(float rate)
		{
			timeRate = rate;
			leftTime = limitTime * rate;
		}
		
		/// <summary>
		/// タイムアップフラグセット.
		/// </summary>
		public bool IsTimeUp()
		{
			// This is recomputed from timeRate, so it replaces ONE_SHOT's single-frame result.
			mIsTimeUp = (timeRate >= 1.0f);
			return mIsTimeUp;
		}
	}
}
