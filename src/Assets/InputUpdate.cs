/*
 * Flags only the frame the left mouse button is first pressed.
 */
using UnityEngine;

public class InputUpdate : MonoBehaviour {
	public static bool IsNewClick;
	private static bool WasClick;

	public void Update() {
		IsNewClick = Input.GetMouseButton(0) && !WasClick;
		// Saved after the check, so next frame compares against this one.
		WasClick = Input.GetMouseButton(0);
	}
	
}
