/*
 * Keeps a spinning backdrop 200 units in front of the main camera, shown only while the
 * MenuBackgroundUI component is enabled, and enlarged and slowed when TheGame.isLevel is set.
 */
using UnityEngine;

public class MenuRotate : MonoBehaviour {
	Camera mainCamera;
	MenuBackgroundUI menuBackground;
	// Use this for initialization
	void Start () {
		mainCamera = GameObject.Find ("MainCamera").GetComponent<Camera> ();
		menuBackground = GameObject.Find ("MenuBackgroundUI").GetComponent<MenuBackgroundUI> ();
	}
	
	// Update is called once per frame
	void LateUpdate () {
		
		// LateUpdate runs after every Update, so this follows the camera's position for this
		// frame.
		transform.position = mainCamera.transform.position + new Vector3 (0, 0, 200);
		transform.RotateAround(new Vector3(0, 0, 1), Time.deltaTime * (TheGame.isLevel?.22f: .3f));
		renderer.enabled = menuBackground.enabled;
		if(TheGame.isLevel) {
			transform.localScale = new Vector3(107,107,107);
		}
		else {
			transform.localScale = new Vector3(40, 40, 40);
		}
	}
}
