/*
 * Removes each debris piece five scaled seconds after Start, so time-scale-0 pauses extend its
 * life.
 */
using UnityEngine;
using System.Collections;

public class ExplosionBreakPiece : MonoBehaviour {

	void Start () {
		StartCoroutine (WaitAndDestroy ());
	}

	IEnumerator WaitAndDestroy()
	{
		yield return new WaitForSeconds (5f); //Timp pana la distrugere;

		Destroy (gameObject);
	}
}
