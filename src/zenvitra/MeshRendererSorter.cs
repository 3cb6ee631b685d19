/*
 * Copies the serialized sorting order onto this object's MeshRenderer once at start, in edit mode
 * too.
 */
using UnityEngine;

namespace zenvitra
{
	[ExecuteInEditMode]
	public class MeshRendererSorter : MonoBehaviour
	{
		MeshRenderer mRenderer;
		[SerializeField]
		int SortingOrder;
		void Start()
		{
			mRenderer = transform.GetComponent<MeshRenderer>();
			mRenderer.sortingOrder = SortingOrder;
		}
	}
}
