/*
 * Draws a small Menu button in the top-left corner that loads scene index 0.
 */
using UnityEngine;

[System.Serializable]
public class ToMenu : MonoBehaviour
{
	public GUISkin customSkin;

	public virtual void OnGUI()
	{
		GUI.skin = customSkin;

		if (GUI.Button(new Rect(20, 20, 80, 20), "Menu", "ToMenu"))
			Application.LoadLevel(0);
	}

	public virtual void Main()
	{
	}
}
