/*
 * Every frame it recolors each live particle from the current stage's gradient by the particle's
 * age fraction; when there is no gradient, colors are left as they are.
 */
using UnityEngine;

namespace zenvitra
{
	public class ParticleColorChanger : MonoBehaviour
	{
		private ParticleSystem pSystem;
		
		void Start ()
		{
			pSystem = gameObject.GetComponent<ParticleSystem>();
		}
		
		void Update ()
		{
			if( pSystem == null ) {
				pSystem = gameObject.GetComponent<ParticleSystem>();
			}

			Gradient grad = Singleton<GameManager>.I.getCurrentStageCargoExportFX();
			if( grad==null ) {
				return;
			}

			ParticleSystem.Particle[] particles = new ParticleSystem.Particle[pSystem.particleCount];
			int count = pSystem.GetParticles( particles );
			
			for( int cnt=0;cnt<count;cnt++ ) {
				float lifeLimit = particles[cnt].startLifetime;
				float life = lifeLimit-particles[cnt].lifetime;
				// Age over full lifetime: startLifetime 2 with 0.5 remaining gives 1.5 / 2 = 0.75.
				Color col = grad.Evaluate( life/lifeLimit );
				
				particles[cnt].color = col;
			}
			particleSystem.SetParticles( particles, count );
		}
	}
}
