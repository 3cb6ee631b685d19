/*
 * Reacts to the triggers this object enters. An area limit resets the Minecart rotation and
 * rotates the stage in the direction stored on that trigger. Reaching the goal during play
 * switches the stage into its clear effect.
 */
using UnityEngine;

namespace zenvitra
{
	public class AreaChanger : MonoBehaviour {
		private StageControl stctr;
		public GameObject m_StageObj;

		private StageManager m_StageManager;

		// Use this for initialization
		void Start () {
			// Falls back to the first StageControl found in the scene when none was assigned.
			if(m_StageObj == null){	// 未設定であれば探して取得
				m_StageObj = FindObjectOfType<StageControl>().gameObject;
			}
			stctr = m_StageObj.GetComponent<StageControl>();

			m_StageManager = Singleton<StageManager>.I;
		}
		
		// Update is called once per frame
		void Update () {
	
		}

		void OnTriggerEnter(Collider obj){
			if( obj.gameObject.tag == "zenvitra_ChangeLine" ){
				
			}

			if( obj.gameObject.tag == "zenvitra_AreaLimit" ){
				gameObject.transform.GetComponent<Minecart>().RotationReset();
				stctr.SetRotate(obj.gameObject.GetComponent<AreaChangeStatus>().getDir());
				
			}

			if( obj.gameObject.tag == "zenvitra_StageGoal" ){
				// Only the PLAY state is advanced, so touching the goal again after clearing does
				// nothing.
				if(Singleton<StageManager>.I.getNowStageState() == STAGE_STATE.PLAY){
					m_StageManager.setStageState(STAGE_STATE.CLEAR_FX);
				}
				
			}

			
		}

		void OnTriggerExit(Collider obj){
			if( obj.gameObject.tag == "zenvitra_ChangeLine" ){
				
			}
		}

		void OnCollisionEnter(Collision obj){

		}
	}
}
