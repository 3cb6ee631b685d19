/*
 * Keeps one StageMask and measures its distance from the main camera. Start or LengthCheck stores
 * the value, and getCamLength returns that cached value until LengthCheck is called again.
 */
using UnityEngine;

namespace zenvitra {
    public class StageMask : Singleton<StageMask>
    {
        float m_CamLength;
        GameObject Cam;
        public void Awake()
        {
			if (this != StageMask.I)
			{
				Debug.Log("StageManager.cs Awake() : StageManager is already instantiated.");
				Destroy(this.gameObject);
				return;
			}
		}

        // Use this for initialization
        void Start()
        {
            if (Cam == null)
            {
                Cam = MainCameraManager.I.gameObject;
            }
            LengthCheck();
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void LengthCheck()
        {
            if (Cam == null)
            {
                Cam = MainCameraManager.I.gameObject;
            }

            Vector3 camDir = transform.position - Cam.transform.position;
            // The offset is scaled per axis by the camera's forward vector before its length is
            // taken. With forward (0,0,1), the camera at z -10 and the mask at (3,0,2), the result
            // is 12.
            camDir.x *= Cam.transform.forward.x;
            camDir.y *= Cam.transform.forward.y;
            camDir.z *= Cam.transform.forward.z;

            m_CamLength = Vector3.Magnitude(camDir);
        }

        // MainCameraまでの距離を返す
        public float getCamLength()
        {
            return m_CamLength;
        }
    }
}
