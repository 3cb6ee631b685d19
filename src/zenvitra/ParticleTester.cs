/*
 * An empty component that also runs in edit mode and holds no fields or behavior.
 */
using UnityEngine;

namespace zenvitra
{
	[ExecuteInEditMode]
	public class ParticleTester : MonoBehaviour
	{
	}
}
