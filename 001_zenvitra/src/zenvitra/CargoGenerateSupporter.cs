using UnityEngine;

namespace zenvitra
{
    /// <summary>
    /// Turns this object off as soon as the stage leaves the NORMAL state. It stays off afterwards,
    /// since nothing here turns it back on.
    /// </summary>
    public class CargoGenerateSupporter : MonoBehaviour
    {
        void Update()
        {
            if (StageManager.I.getNowStageState() != StageManager.STATE.NORMAL)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
