/*
 * Six movement directions, two of them along Z, plus NONE.
 */
using UnityEngine;

namespace zenvitra
{
	public enum DIRECTION{
		UP,
		DOWN,
		ZUP,
		ZDOWN,
		LEFT,
		RIGHT,
		NONE,
	}
}
