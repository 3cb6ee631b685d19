/*
 * Manages a pooled particle effect. Start applies the sorting layer and order. While
 * isPoolingObject is set, the effect returns itself to FXPool when it stops playing (if
 * isTrustParticleSystemAtPooling is set), after LimitTime seconds, or when it becomes invisible.
 */
using UnityEngine;

namespace zenvitra
{
	public class ParticleMonitor : MonoBehaviour {
		private ParticleSystem pSystem;
		private float mTimer;

		[SerializeField]
		private float LimitTime = 1.0f;
		[SerializeField]
		private bool isTrustParticleSystemAtPooling = true;
		[SerializeField]
		private string SortingLayerName = "ParticleFX";
		[SerializeField]
		private int SortingOrder;

		[SerializeField]
		private bool isPoolingObject = true;
		
		void Start () {
			pSystem = gameObject.GetComponent<ParticleSystem>();
			pSystem.renderer.sortingLayerName = SortingLayerName;
			pSystem.renderer.sortingOrder = SortingOrder;
		}
		
		void OnEnable () {
			// The time limit counts from each use, however the effect was put away before.
			mTimer = 0.0f;
		}

		void Update () {
			if( isPoolingObject ) {
				mTimer += Time.deltaTime;
				// A looping system keeps playing, so only the LimitTime fallback pools it; with
				// the default of 1.0 that is the first frame after one second.
				if( ( !pSystem.isPlaying && isTrustParticleSystemAtPooling ) || mTimer>LimitTime ) {
					mTimer = 0.0f;
					Singleton<FXPool>.I.PoolObject( this.gameObject );
				}
			}
		}
		
		public void SetParticleSize( float size )
		{
			ParticleSystem.Particle[] particles = new ParticleSystem.Particle[pSystem.particleCount];
			int count = pSystem.GetParticles( particles );
			
			for( int i=0;i<particles.Length;i++ ) {
				particles[i].size = size;
			}
			pSystem.SetParticles( particles, count );
		}

		void OnBecameInvisible()
		{
			if( isPoolingObject ) {
				Singleton<FXPool>.I.PoolObject( this.gameObject );
			}
			// The particle size is zeroed even when pooling is off.
			SetParticleSize( 0.0f );
		}
	}
}
