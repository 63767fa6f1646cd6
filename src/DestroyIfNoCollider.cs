/*
 * Hides the renderer once the collider is disabled; the object is not destroyed.
 */
using UnityEngine;

public class DestroyIfNoCollider : MonoBehaviour {

	void Update () {

		if(!GetComponent<Collider>().enabled) //If NOT enabled
		{
			GetComponent <Renderer> ().enabled = false;
		}
	}
}
