/*
 * Gives this mesh the current stage's cargo material from GameManager when it starts.
 */
using UnityEngine;

namespace zenvitra
{
	public class PakageSetMaterial : MonoBehaviour
	{
		// Use this for initialization
		void Start ()
		{
			MeshRenderer renderer = GetComponent<MeshRenderer>();
			renderer.material = Singleton<GameManager>.I.getCurrentStageCargoMaterial();
		}
	}
}
