/*
 * An empty component with no start-up or per-frame behaviour.
 */
using UnityEngine;

public class UIRoot : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
