/*
 * Keeps the mesh on the InGameGUI sorting layer with its order taken from negated z, every frame
 * and also in edit mode. Example: z −20.4 gives order 20.
 */
using UnityEngine;

namespace zenvitra
{
	[RequireComponent (typeof (MeshRenderer))]
	[ExecuteInEditMode]
	public class MeshOrderInLayerSetting : MonoBehaviour
	{
		MeshRenderer meshRendrer;

		// Use this for initialization
		void Awake ()
		{
			meshRendrer = GetComponent<MeshRenderer>();
			UpdateOderInLayer();
		}
	
		public void UpdateOderInLayer()
		{
			meshRendrer.sortingLayerName = "InGameGUI";
			meshRendrer.sortingOrder = (int)(-transform.position.z);
		}

		// Update is called once per frame
		public void Update ()
		{
			UpdateOderInLayer();
		}
	}
}
