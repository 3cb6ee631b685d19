/*
 * Lets any code raise an alert animation without holding a reference to it. setCaution and
 * setDanger only set static flags, and Update turns each raised flag into a true Animator bool and
 * then clears the flag, so one request triggers once.
 */
using UnityEngine;

namespace zenvitra
{
    public class AlertScreen : MonoBehaviour
    {
        private Animator mAnimator;

        static private bool isCaution = false;
        static private bool isDanger;

        // Use this for initialization
        void Start()
        {
            mAnimator = transform.GetComponent<Animator>();

            // Clears any request made before Start runs, so an earlier call is dropped.
            isCaution = false;
            isDanger = false;
        }

        // Update is called once per frame
        void Update()
        {
            if (isCaution)
            {
                mAnimator.SetBool("Caution", true);
                isCaution = false;
            }
            if (isDanger)
            {
                mAnimator.SetBool("Danger", true);
                isDanger = false;
            }
        }

        public static void setCaution()
        {
            isCaution = true;
        }
        public static void setDanger()
        {
            isDanger = true;
        }
    }
}
