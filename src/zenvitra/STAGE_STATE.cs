/*
 * Stage phases; clear and out each have a separate effect state.
 */
using UnityEngine;

namespace zenvitra
{
	public enum STAGE_STATE{
		START,
		PLAY,
		CLEAR_FX,
		CLEAR,
		OUT_FX,
		OUT,
	}
}
