/*
 * Finds the tagged car and, when it is the Pem clone, deactivates Track1 and activates Track2.
 */
using UnityEngine;

[System.Serializable]
public class TrackSelector : MonoBehaviour
{
	public GameObject Track1;

	public GameObject Track2;

	public GameObject CarObj;

	public virtual void Start()
	{
		CarObj = GameObject.FindWithTag("Car");

		if (CarObj.name == "Pem(Clone)")
		{
			Track1.SetActive(false);
			Track2.SetActive(true);
		}
	}

	public virtual void Main()
	{
	}
}
