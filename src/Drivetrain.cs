/*
 * Carries one public flag, CanGO, which Race.Play checks before sending checkpoint or finish.
 */
using UnityEngine;

[System.Serializable]
public class Drivetrain : MonoBehaviour
{
	public bool CanGO;
}
