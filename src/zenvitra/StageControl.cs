/*
 * Drives 90-degree turns of the stage. SetRotate accepts a turn only when none is left: it puts
 * Pauser bodies to sleep, freezes cargo, makes the player body kinematic and sets 90 degrees to
 * go. Each unpaused Update then rotates the camera base, player and cargo container in world space
 * about the chosen axis, clamping the player inside a box. When the remainder reaches zero,
 * StageRotateEnd wakes the bodies, releases the cargo and runs FrontCheck. isRotate exposes
 * whether a turn is running.
 */
using UnityEngine;

namespace zenvitra
{
	[System.Serializable]
	public class AreaConnect{
		public int Area_Up;
		public int Area_Down;
		public int Area_Left;
		public int Area_Right;
	}

	[System.Serializable]
	public class StageControl : Singleton<StageControl> {


//#################################################################################################
		[SerializeField]private GameObject m_BaseObj;
		[SerializeField]private GameObject m_PlayerObj;
		[SerializeField]private GameObject m_CargoObj;
		/// <summary>
		/// Degrees per second, since m_RotateValue counts down from 90 degrees.
		/// </summary>
		[SerializeField]public float m_RotateSpeed;			// 実際の回転速度
		/// <summary>
		/// Half-extents of the box the player is clamped to: LR for x, UD for y, FB for z.
		/// </summary>
		[SerializeField]public float m_Limit_LR;
		[SerializeField]public float m_Limit_FB;
		[SerializeField]public float m_Limit_UD;
		private bool isRotateStage;
		public AreaConnect[] m_AreaConnect;

//#################################################################################################
		
		[SerializeField]private DIRECTION m_RotateDir;
		/// <summary>
		/// Degrees still to turn; above zero means a turn is in progress.
		/// </summary>
		private float m_RotateValue;
	
		public void Awake() {
			
			if(Application.loadedLevelName == "zenvitra_stageselect")
			{
				Destroy (this);
				return;
			}
			
			// シングルトンのコード
			if(this != Singleton<StageControl>.I){
				Debug.Log("StageManager.cs Awake() : StageManager is already instantiated.");
				Destroy(gameObject);
				return;
			}
		}
		
		// Use this for initialization
		void Start () {
		
			// 全オブジェクトを取得
			Minecart minecart = FindObjectOfType<Minecart>();
			if(minecart == null){
				Debug.LogError("StageControl.cs Start : Minecart is not found!");
				return;
			}

			GameObject cargoStrage = GameObject.Find("CargoStrage");
			m_PlayerObj = minecart.transform.parent.gameObject;

			m_BaseObj = GameObject.Find("CameraBase");
			// チェック
			if(m_BaseObj == null){
				Debug.LogError("StageControl.cs Start : CameraBase is not found!");
				return;
			}

			m_CargoObj = GameObject.Find("CargoStrage");
			// チェック
			if(m_CargoObj == null){
				Debug.LogError("StageControl.cs Start : CargoStrage is not found!");
				return;
			}

			m_RotateDir = DIRECTION.NONE;
			m_RotateValue = 0.0f;
			isRotateStage = false;

			// チェック
			if(cargoStrage == null){
				Debug.LogError("StageControl.cs Start : CargoStrage is not found!");
				return;
			}
			
			m_CargoObj = cargoStrage;
		}
		
		// Update is called once per frame
		void Update () {
			StageRotate ();
		}
		
		private void StageRotate(){

			if(Pauser.isPause)return;
			if(m_RotateValue > 0){
				Vector3 rot = Vector3.zero;
	            switch (m_RotateDir) {
	            case DIRECTION.UP:
	                // The last step is trimmed so the whole turn is exactly 90°: speed 90, 3 left,
	                // deltaTime 0.05 gives a 4.5 step and -1.5 left, so the step becomes 3 and 0
	                // is left.
	                rot.x += Time.deltaTime * m_RotateSpeed;
					m_RotateValue -= rot.x;
					if(m_RotateValue < 0){
						rot.x += m_RotateValue;
						m_RotateValue = 0;
					}
	                break;
	            case DIRECTION.DOWN:
	                // Negative directions use a negative step, so adding it reduces the remainder,
	                // and subtracting the negative overshoot shrinks the step by the same amount.
	                rot.x -= Time.deltaTime * m_RotateSpeed;
					m_RotateValue += rot.x;
					if(m_RotateValue < 0){
						rot.x -= m_RotateValue;
						m_RotateValue = 0;
					}
	                break;
	            case DIRECTION.ZUP:
	                rot.z += Time.deltaTime * m_RotateSpeed;
					m_RotateValue -= rot.z;
					if(m_RotateValue < 0){
						rot.z += m_RotateValue;
						m_RotateValue = 0;
					}
	                break;
	            case DIRECTION.ZDOWN:
	                rot.z -= Time.deltaTime * m_RotateSpeed;
					m_RotateValue += rot.z;
					if(m_RotateValue < 0){
						rot.z -= m_RotateValue;
						m_RotateValue = 0;
					}
	                break;
	            case DIRECTION.LEFT:
	                rot.y += Time.deltaTime * m_RotateSpeed;
					m_RotateValue -= rot.y;
					if(m_RotateValue < 0){
						rot.y += m_RotateValue;
						m_RotateValue = 0;
					}
	                break;
	            case DIRECTION.RIGHT:
	                rot.y -= Time.deltaTime * m_RotateSpeed;
					m_RotateValue += rot.y;
					if(m_RotateValue < 0){
						rot.y -= m_RotateValue;
						m_RotateValue = 0;
					}
	                break;
	            default:
	                break;
	            }

				// The first child is the moving body; its clamped world position is moved onto the
				// parent and the child is reset to local zero, so the rotation pivots on the
				// player.
				Vector3 playerPos = m_PlayerObj.transform.GetChild(0).transform.position;
				Vector3 oldPlayerPos = playerPos;

				// プレイヤー位置修正
				if(playerPos.y > m_Limit_UD) {
					playerPos.y = m_Limit_UD;
				}
				if(playerPos.y < -m_Limit_UD) {
					playerPos.y = -m_Limit_UD;
				}
				if(playerPos.x > m_Limit_LR) {
					playerPos.x = m_Limit_LR;
				}
				if(playerPos.x < -m_Limit_LR) {
					playerPos.x = -m_Limit_LR;
				}
				if(playerPos.z < -m_Limit_FB) {
					playerPos.z = -m_Limit_FB;
				}
				if(playerPos.z > m_Limit_FB) {
					playerPos.z = m_Limit_FB;
				}

				m_PlayerObj.transform.position = playerPos;
				// Reused to hold the correction the clamp applied.
				oldPlayerPos = playerPos - oldPlayerPos;


				m_PlayerObj.transform.GetChild(0).transform.localPosition = Vector3.zero;
				//プレイヤー情報を親へPush
				m_BaseObj.transform.Rotate(rot, Space.World);
				m_PlayerObj.transform.Rotate(rot, Space.World);

				// The cargo container follows the clamped position shifted once more by that
				// correction.
				m_CargoObj.transform.position = playerPos+oldPlayerPos;
				m_CargoObj.transform.Rotate(rot, Space.World);

				// The turn ends once its last step has been applied, so the end sees the new
				// orientation.
				if(m_RotateValue <= 0){
					StageRotateEnd();
				}
			}
		}
		
		public void SetRotate(DIRECTION setDir) {
			if(m_RotateValue <= 0){
				isRotateStage = true;
				Pauser.SleepRigidbodies();
				Cargo.Freeze();
				m_PlayerObj.transform.GetChild(0).rigidbody.isKinematic=true;
				m_RotateDir = setDir;
				// Starting at 90 makes isRotate true and locks out further SetRotate calls until
				// StageRotateEnd.
				m_RotateValue = 90;
			}
		}
		
		private void StageRotateEnd(){
			isRotateStage = false;
			Pauser.AwakeRigidbodies();
			Cargo.Release();
			m_RotateDir = DIRECTION.NONE;
			FrontCheck();
		}

		public void FrontCheck(){
			Singleton<StageMask>.I.LengthCheck ();
			gameObject.BroadcastMessage ("OnFrontCheck");
		}

		public bool isRotate(){
			return isRotateStage;
		}



	}
}
