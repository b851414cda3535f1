/*
 * Two fade directions, In and Out, with fixed values 0 and 1.
 */
using UnityEngine;

[System.Serializable]
public enum Fade
{
	In=0,
	Out=1
}
