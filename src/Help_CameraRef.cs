/*
 * Each frame pins this object's world y to 0.871, the height the player's jumps land at.
 */
using UnityEngine;

public class Help_CameraRef : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        Vector3 newPos = new Vector3(this.transform.position.x, 0.871f, this.transform.position.z);
        this.transform.position = newPos;
	}
}
