/*
 * In every scene except stage select, spawns the Player prefab at this object's position and
 * rotation, then removes this object's mesh renderer and filter so the marker itself is no longer
 * drawn. Unless isNotCameraRotate is set, the main camera takes this object's rotation and gravity
 * is pointed along the object's down axis. For example, a spawner turned 180 degrees about Z gives
 * gravity pointing to world +Y.
 */
using UnityEngine;

namespace zenvitra
{
	public class PlayerSpawner : MonoBehaviour
	{
        [SerializeField]
        private GameObject Player;

        public bool isNotCameraRotate;

        void Awake()
        {
            if (Application.loadedLevelName == "zenvitra_stageselect")
            {
                Destroy(this);
                return;
            }
            GameObject player = Instantiate(Player) as GameObject;
            player.transform.position = transform.position;
            player.transform.eulerAngles = transform.eulerAngles;

            MeshRenderer mr = transform.GetComponent<MeshRenderer>();
            MeshFilter mf = transform.GetComponent<MeshFilter>();
            Destroy(mr);
            Destroy(mf);

            if (!isNotCameraRotate)
            {
                MainCameraManager.I.transform.rotation = transform.rotation;
                MainCameraManager.I.SetGravity(-transform.up);
            }
        }
    }
}
