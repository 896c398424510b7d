/*
 * Shows exactly one randomly picked child, drawn from the caller's random source, and hides the
 * others.
 */
using System;
using UnityEngine;

public class RandomShow : MonoBehaviour {
	public void EnterAsInstance (System.Random random) {
		int c = transform.childCount;
		int r = random.Next (0, c);
		for (int i = 0; i < transform.childCount; i++) {
			transform.GetChild (i).gameObject.SetActive (i == r);
		}
	}
}
