/*
 * Keeps waitCol disabled from Awake until waitTimer.update() returns true, then enables it. If no
 * collider is assigned, both methods do nothing.
 */
using UnityEngine;

namespace zenvitra
{
    public class sub_TitleWait : MonoBehaviour
    {
        public Collider2D waitCol;
        public GameTimer waitTimer;

        // Use this for initialization
        void Awake()
        {
            if (waitCol == null)
            {
                return;
            }

            waitCol.enabled = false;
        }

        // Update is called once per frame
        void Update()
        {
            if (waitCol == null)
            {
                return;
            }

            if(waitTimer.update())
            {
                waitCol.enabled = true;
            }
        }
    }
}
