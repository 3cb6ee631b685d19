/*
 * Rotates this object each LateUpdate to the camera gravity angle in degrees, plus 90.
 */
using UnityEngine;

namespace zenvitra
{
	public class GravityIndicator : MonoBehaviour {
		
		void LateUpdate () {
			float ZAngle = 90 + (Singleton<MainCameraManager>.I.getCameraGravity() * Mathf.Rad2Deg);
			transform.eulerAngles = new Vector3(0,0,ZAngle);
		}
	}
}
