/*
 * Each LateUpdate, sets this object's z rotation to the camera gravity angle converted from
 * radians.
 */
using UnityEngine;

namespace zenvitra
{
	public class GravityPointerTest : MonoBehaviour {
		
		void LateUpdate () {
			float ZAngle = (Singleton<MainCameraManager>.I.getCameraGravity() * Mathf.Rad2Deg);
			transform.eulerAngles = new Vector3(0,0,ZAngle);
		}
	}
}
