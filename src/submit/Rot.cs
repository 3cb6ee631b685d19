/*
 * Rotates its object by minus three degrees about local Z every frame.
 */
using UnityEngine;

namespace submit
{
	public class Rot : MonoBehaviour {

		void Update ()
		{
			transform.Rotate( Vector3.forward*-3.0f );
		}
	
	}
}
