/*
 * Tags its own object "Checked" when a collider enters its trigger.
 */
using UnityEngine;

[System.Serializable]
public class Checkpoint : MonoBehaviour
{
	public virtual void OnTriggerEnter(Collider trigger)
	{
		tag = "Checked";
	}
}
