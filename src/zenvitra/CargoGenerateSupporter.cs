using UnityEngine;

namespace zenvitra
{
    /// <summary>
    /// Turns this object off as soon as the stage leaves the START state. It stays off afterwards,
    /// since nothing here turns it back on.
    /// </summary>
    public class CargoGenerateSupporter : MonoBehaviour
    {
        void Update()
        {
            if (StageManager.I.getNowStageState() != STAGE_STATE.START)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
