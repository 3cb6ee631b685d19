/*
 * Keeps the sibling NumberDisplay showing Cargo.getSafetyCargo(), and calls SetDisp only when the
 * shown dispNum differs from it.
 */
using UnityEngine;

namespace zenvitra
{
    public class DispSafetyCargosLeft : MonoBehaviour
    {
        private NumberDisplay disp;
        void Start()
        {
            disp = transform.GetComponent<NumberDisplay>();
        }

        void Update()
        {
            if (disp.dispNum != Cargo.getSafetyCargo())
            {
                disp.SetDisp(Cargo.getSafetyCargo());
            }
        }
    }
}
