/*
 * Emits particles from the attached ParticleSystem by hand, in two ways: one-shot rings (bursts)
 * and a steady rotating stream. Each particle is placed at a random distance between MinDistance
 * and MaxDistance along its direction and moves outward along that direction. Update turns the
 * system's looping time into a running total in mTimer. It then fires each burst whose time has
 * passed, once per loop, and emits as many stream particles as the rate owes since the last one.
 * The gizmo for the selected object draws the two distance circles.
 */
using UnityEngine;

namespace zenvitra
{
	// エディタ上でも生成された隕石ゴマが確認できるようにしておく
	[ExecuteInEditMode]

	// 隕石ゴマの生成を担うクラス
	public class AlignmentParticle : MonoBehaviour {

		private ParticleSystem pSystem;				// 隕石ゴマのパーティクルのシステム

		[Header("生成時間に上限を設ける")]
		[SerializeField]
		private bool isEmissionLimitTime;			// 生成時間に上限を設けるか
		[SerializeField]
		[Header("生成時間")]
		private float EmissionLimitTime;			// 生成時間
		
		[SerializeField]
		[Header("生成レート")]
		private float EmissionRate = 10.0f;			// 連続生成時の生成率

		[SerializeField]
		[Header("Emission角度変更")]
		private float Angle;						// 連続生成時の生成角度の変化幅

		[SerializeField]
		[Header("バースト設定")]
		private ParticleBursts[] Burst;				// バーストを生成するstruct

		[Header("生成の最大距離")]
		[SerializeField]
		private float MaxDistance;					// 生成位置が発生源から遠い場合の距離
		[SerializeField]
		[Header("生成の最小距離")]
		private float MinDistance;					// 生成位置が発生源に近い場合の距離

		[Header("ランダム位置生成")]
		[SerializeField]
		private bool isRandomize;					// ランダム位置生成
		[Header("X方向ランダム位置範囲")]
		[SerializeField]
		private float RandomizeRangeX;				// ランダム生成時のX方向の位置幅散らばり具合
		[SerializeField]
		[Header("Y方向ランダム位置範囲")]
		private float RandomizeRangeY;				// ランダム生成時のY方向の位置幅の散らばり具合

		/// <summary>
		/// Compared with the current time to spot a loop restart, because pSystem.time drops back
		/// when the system wraps.
		/// </summary>
		private float oldTime = 0.0f;				// 前のフレームのpSystem.time
		/// <summary>
		/// Only ever increases, so once it passes EmissionLimitTime all emission stays stopped for
		/// the life of the component.
		/// </summary>
		private float mTimer = 0.0f;				// 計測時間
		private float mBeforeEmission = 0.0f;		// 前回のパーティクル発射のタイマー時間
		private float mEmissionAngle = 0.0f;		// 連続生成時の現在の生成角度

		// パーティクルをインスタンス化する初期設定
		void Start ()
		{
			// 添付されているパーティクルシステムの取得
			pSystem = gameObject.GetComponent<ParticleSystem>();
		}

		void Update ()
		{
			float deltaTime;
			bool isReset = false;					// init

			// ゲーム経過時間取得 + 前回からの経過時間計算
			float pTime = pSystem.time;			// 0~pSystem.duration
			// A smaller time than last frame means the system looped, so the elapsed time is the
			// rest of the old cycle plus the new time; e.g. duration 5, oldTime 4.9 and pTime 0.1
			// give 0.2.
			if( pTime < oldTime ){
				isReset = true;
				deltaTime = pTime + pSystem.duration - oldTime;
				mTimer += deltaTime;
			}
			else{
				deltaTime = pTime - oldTime;
				mTimer += deltaTime;
			}


			// 生成時間に上限が設定されていて、尚且つ上限を超えている場合は処理を行わない
			if( isEmissionLimitTime && mTimer > EmissionLimitTime )
			{
				return;
			}


			// バースト処理
			for(int i = 0; Burst != null && i < Burst.Length; ++i)
			{
				if( isReset )
				{
					// Rearming on each wrap lets every burst fire once per cycle of the system.
					Burst[i].reset();
				}

				if( Burst[i].time < pTime && !Burst[i].isBursted )
				{
					// パーティクル生成処理開始
					Burst[i].isBursted = true;
					
					// 生成角度Calc
					float angle = 0.0f;
					
					int count = Burst[i].particles;
					// isBursted is already set above, so a burst with zero or fewer particles is
					// still marked done and emits nothing.
					if(  count <= 0 ){ continue; }
					
					// 生成する角度幅計算
					float tmpAngle = ( 2 * Mathf.PI ) / count;
					
					// Particles are spread evenly around the circle starting at angle 0; e.g. 4
					// particles step by π/2 to point along +X, +Y, -X and -Y.
					for(int j = 0;j < count; ++j)
					{
						float eRange = Random.Range(MinDistance, MaxDistance);
						Vector3 dir = new Vector3 ( Mathf.Cos(angle), Mathf.Sin(angle), 0.0f );
						
						// ランダム位置にパーティクル生成処理をする
						Vector3 randomizeVec = Vector3.zero;
						if( isRandomize )
						{
							// Each axis is scaled by its own random length, so the burst offset
							// falls anywhere inside the ellipse with half-widths RandomizeRangeX
							// and RandomizeRangeY.
							float randomAngle = Random.Range(0, 2 * Mathf.PI);
							float randX = Mathf.Cos(randomAngle) * Random.Range(0, RandomizeRangeX);
							float randY = Mathf.Sin(randomAngle) * Random.Range(0, RandomizeRangeY);
							
							randomizeVec = new Vector3(randX, randY, 0.0f);
						}
						
						// Emitter.Emit(Position, Velocity, Size, Lifetime, Color);
						pSystem.Emit( dir * eRange + randomizeVec,
						              dir * pSystem.startSpeed,
						              pSystem.startSize,
						              pSystem.startLifetime,
						              pSystem.startColor);
						
						
						angle += tmpAngle;
						
					}
				}
			}
			// バースト処理 END...





			// Emission処理 発動
			if( EmissionRate > 0 )
			{
				// e.g. a rate of 10 gives one particle every 0.1 s of mTimer.
				float rateTime = 1.0f / EmissionRate;
				// Catches up on every interval that has fully elapsed, so a 0.35 s frame at rate
				// 10 emits three particles. mBeforeEmission advances by whole steps, so the
				// leftover 0.05 s carries over to the next frame.
				while( mBeforeEmission + rateTime < mTimer )
				{
					float eRange = Random.Range(MinDistance, MaxDistance);
					// The direction turns by Angle degrees after each stream particle, so a
					// nonzero Angle rotates the stream around the emitter.
					Vector3 dir = new Vector3 ( Mathf.Cos(mEmissionAngle), Mathf.Sin(mEmissionAngle), 0.0f );

					// ランダム位置にパーティクル生成処理をする
					Vector3 randomizeVec = Vector3.zero;
					if( isRandomize )
					{
						// Unlike bursts, the stream offset sits on the edge of the ellipse, at the
						// full RandomizeRangeX and RandomizeRangeY.
						float randomAngle = Random.Range(0, 2 * Mathf.PI);
						float randX = Mathf.Cos(randomAngle) * RandomizeRangeX;
						float randY = Mathf.Sin(randomAngle) * RandomizeRangeY;

						randomizeVec = new Vector3(randX, randY, 0.0f);
					}

					// Emitter.Emit(Position, Velocity, Size, Lifetime, Color);
					pSystem.Emit( dir * eRange + randomizeVec,
								  dir * pSystem.startSpeed,
					              pSystem.startSize,
					              pSystem.startLifetime,
					              pSystem.startColor);
					

					// エミッション角度変化
					mEmissionAngle += Angle * Mathf.Deg2Rad;

					// 前回のEmit更新
					mBeforeEmission += rateTime;
				}
			}
			
			oldTime = pTime;
		}
		
		
		/// <summary>
		/// Draws the MinDistance circle in gray and the MaxDistance circle in white, each as 32
		/// line segments in the plane of the object's right and up axes.
		/// </summary>
		void OnDrawGizmosSelected()
		{
			//円の最小値、最大値
			float nowAround = 0.0f;
			float nextAround = 0.0f;
			
			//分割数
			int NUM = 32;
			
			Vector3 pos = transform.position;
			
			//移動角度
			for( int i = 0; i < NUM; ++i )
			{
				nextAround += 2 * Mathf.PI / NUM;
				
				//座標を求める
				Vector3 nowVec1   = transform.right * Mathf.Cos( nowAround );
				Vector3 nowVec2   = transform.up * Mathf.Sin( nowAround );
				Vector3 nowVector = nowVec1 + nowVec2;
				
				Vector3 nextVec1   = transform.right * Mathf.Cos( nextAround );
				Vector3 nextVec2   = transform.up * Mathf.Sin( nextAround );
				Vector3 nextVector = nextVec1 + nextVec2;
				
				Gizmos.color = Color.gray;
				Gizmos.DrawLine( pos + nowVector * MinDistance, pos + nextVector * MinDistance );
				
				Gizmos.color = Color.white;
				Gizmos.DrawLine( pos + nowVector * MaxDistance, pos + nextVector * MaxDistance );
				
				
				//回転
				nowAround = nextAround;
			}
		}
		
	}
}
