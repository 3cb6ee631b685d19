/*
 * setActivate raises a static flag; the next PerfectLogo Update to run clears it and sets its
 * Animator's Activate bool.
 */
using UnityEngine;

namespace zenvitra
{
	public class PerfectLogo : MonoBehaviour
	{

		// Update is called once per frame
		void Update () {
			if (mActivate)
			{
				mActivate = false;
				Animator animator = transform.GetComponent<Animator>();
				animator.SetBool("Activate", true);
			}
		}

		public static void setActivate()
		{
			mActivate = true;
		}

		static bool mActivate = false;
	}
}
