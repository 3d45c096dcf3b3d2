using UnityEngine;

public class Button : MonoBehaviour
{
	public Texture2D controlTexture;
	
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	void OnGUI ()
	{
	}
}
