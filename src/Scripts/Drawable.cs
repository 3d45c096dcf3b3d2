/*
 * Declares a Unity component whose constructor, Start and Update methods do nothing.
 */
using UnityEngine;

public class Drawable : MonoBehaviour {
	
	public Drawable () {
	}
		
	void Start () {
	
	}
	
	void Update () {
	}
}
