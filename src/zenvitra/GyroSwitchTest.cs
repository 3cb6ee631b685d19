/*
 * Toggle for the shared gyro setting in GravityControllerKnob. Tapping flips it, and the sprite
 * turns white when gyro control is on and gray when off, read at Start and after each tap.
 */
using UnityEngine;

namespace zenvitra
{
	public class GyroSwitchTest : MonoBehaviour {
		SpriteRenderer sRenderer;
		void Start ()
		{
			sRenderer = transform.GetComponent<SpriteRenderer>();
			if(GravityControllerKnob.isActiveGyro())
			{
				sRenderer.color = Color.white;
			}
			else
			{
				sRenderer.color = Color.gray;
			}
		}

		public void OnTap()
		{
			GravityControllerKnob.setActiveGyro(!GravityControllerKnob.isActiveGyro());
			if(GravityControllerKnob.isActiveGyro())
			{
				sRenderer.color = Color.white;
			}
			else
			{
				sRenderer.color = Color.gray;
			}
		}
	}
}
