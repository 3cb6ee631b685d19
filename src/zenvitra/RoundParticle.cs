/*
 * Every frame, and in edit mode, aligns each moving particle of the attached ParticleSystem with
 * its velocity. It adds an offset that drifts at ConstantAdditiveRotation degrees per second and a
 * curve over the particle's age.
 */
using UnityEngine;

namespace zenvitra
{
	[ExecuteInEditMode]
	public class RoundParticle : MonoBehaviour
	{
		private ParticleSystem pSystem;

		[HideInInspector]
		public float ConstantAdditiveRotation = 0;
		[HideInInspector]
		public float ParticleRotation = 90;
		[HideInInspector]
		public AnimationCurve CurveAdditiveRotation = new AnimationCurve();

		void Start( )
		{
			pSystem = gameObject.GetComponent<ParticleSystem>();
		}
		
		void Update( )
		{
			if(pSystem == null )
			{
				pSystem = gameObject.GetComponent<ParticleSystem>();
			}
			
			ParticleSystem.Particle[] pList = new ParticleSystem.Particle[pSystem.particleCount ];
			
			int read = pSystem.GetParticles( pList );
			for(int i = 0 ; i < read ; i ++ )
			{
				if( pList[i].velocity == Vector3.zero )
				{
					continue;
				}
				// Curve input runs from 0 at birth to 1 at death as lifetime counts down; velocity
				// (1,1) gives -45+90 = 45° before the curve.
				pList[i].rotation = (Mathf.Atan2( -pList[i].velocity.y,pList[i].velocity.x))*Mathf.Rad2Deg + ParticleRotation + CurveAdditiveRotation.Evaluate( 1.0f - pList[i].lifetime/pList[i].startLifetime );
			}
			particleSystem.SetParticles( pList,read );
			ParticleRotation += ConstantAdditiveRotation * Time.deltaTime;
			// Wraps the offset into 0..360 so it cannot grow without bound.
			while( ParticleRotation < 0 )
			{
				ParticleRotation += 360;	
			}
			while( ParticleRotation > 360 )
			{
				ParticleRotation -= 360;	
			}
		}
	}
}
