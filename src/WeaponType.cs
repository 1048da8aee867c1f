/*
 * Defines three weapon categories, ranged, effect and melee, with no behaviour attached.
 */
using UnityEngine;

public enum WeaponType
{
	Ranged,
	Effect,
	Melee
}
