/*
 * Sets the active StageMask's local z to stageMaskZ in Awake, so a StageMask loaded with the same
 * scene measures its camera distance in Start using the new z. Without a StageMask it does
 * nothing.
 */
using UnityEngine;

namespace zenvitra
{
    public class sub_StageMaskSetting : MonoBehaviour
    {
        public float stageMaskZ = 2;
		// Use this for initialization
		void Awake ()
        {
            StageMask stMask = FindObjectOfType<StageMask>();
            if (stMask != null)
            {
                var obj = stMask.transform.localPosition;
                obj.z = stageMaskZ;
                stMask.transform.localPosition = obj;
            }
          
        }
		
	}
}
