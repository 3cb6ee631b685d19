/*
 * Toggle for the shared reverse-drag setting in GravityControllerKnob. Tapping flips it, and the
 * sprite turns white when reversal is on and gray when off, read at Start and after each tap.
 */
using UnityEngine;

namespace zenvitra
{
	public class ReverseSwitchTest : MonoBehaviour {
		SpriteRenderer sRenderer;
		void Start ()
		{
			sRenderer = transform.GetComponent<SpriteRenderer>();
			if(GravityControllerKnob.isReverseControl())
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
			GravityControllerKnob.setReverseControll(!GravityControllerKnob.isReverseControl());
			if(GravityControllerKnob.isReverseControl())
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
