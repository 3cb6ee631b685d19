using UnityEngine;

namespace zenvitra
{
	/// <summary>
	/// Placed on area-limit triggers; it holds the direction the stage is turned to when the cart
	/// reaches it.
	/// </summary>
	public class AreaChangeStatus : MonoBehaviour {

		[SerializeField]
		private DIRECTION m_RotateDir;

		// Use this for initialization
		void Start () {
			// The trigger box is forced to this size at start, overriding whatever size was set in
			// the editor.
			GetComponent<BoxCollider> ().size = new Vector3 (0.5f, 1.0f, 1.0f);
		}
		
		// Update is called once per frame
		void Update () {
		
		}

		public DIRECTION getDir(){
			return m_RotateDir;
		}
	}

}
