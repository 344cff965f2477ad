/*
 * Reasons a level can be failed, with None at -2.
 */
using UnityEngine;
using System.Collections;

public enum LevelFailType
{
	None = -2,
	NoStar = 0,
	Time,
	Strikes
}
