/*
 * Moves all animation states to one shared random point in their first half, on start and on each
 * enable.
 */
using System;
using UnityEngine;

public class RandomizeAnimationTime : MonoBehaviour {
	static System.Random random = new System.Random();
	
	void Start () {
		Randomize();
	}
	
	void OnEnable () {
		Randomize();
	}
	
	void Randomize () {
		float t = (float)random.NextDouble() / 2f;
		foreach (AnimationState state in GetComponent<Animation>()) {
			state.normalizedTime = t;
		}
	}
}
