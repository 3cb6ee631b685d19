/*
 * Each frame, moves the object along its local x or y by speed plus a random extra, and puts it
 * back at minPos once it passes maxPos, which gives endless looping motion.
 */
using UnityEngine;

namespace zenvitra
{
    public class BGControl : MonoBehaviour
    {
        public enum TYPE
        {
            Horizontal,
            Vertical
        }

        public TYPE type;
        public float minPos;
        public float maxPos;
        public float randomSpeed;
        public float speed;

        void Awake()
        {

        }

        // Update is called once per frame
        void Update()
        {
            switch (type)
            {
                case TYPE.Horizontal:
                    // The random extra is drawn anew each frame between 0 and randomSpeed; with
                    // speed 2, randomSpeed 1 and deltaTime 0.02, the step is 0.04 to 0.06 units.
                    transform.localPosition += Vector3.right * (speed+ Random.Range(0, randomSpeed)) * Time.deltaTime;
                    Vector3 tempPos = transform.localPosition;
                    // Any overshoot past maxPos is dropped, so the object restarts exactly at
                    // minPos while its other axes are kept.
                    if (transform.localPosition.x > maxPos)
                    {
                        tempPos.x = minPos;
                    }
                    transform.localPosition = tempPos;
                    break;
                case TYPE.Vertical:
                    transform.localPosition += Vector3.up * (speed + Random.Range(0, randomSpeed)) * Time.deltaTime;
                    tempPos = transform.localPosition;
                    if (transform.localPosition.y > maxPos)
                    {
                        tempPos.y = minPos;
                    }
                    transform.localPosition = tempPos;
                    break;
            }
        }
    }
}
