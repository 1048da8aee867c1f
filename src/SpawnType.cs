/*
 * Names three spawn triggers as plain enum values: timer, interaction, or collision.
 */
using UnityEngine;

public enum SpawnType
{
	OnTimer,
	OnInteract,
	OnCollision
}
