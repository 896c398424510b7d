/*
 * Marks a style root and holds the last SceneStyle enabled on it.
 */
using UnityEngine;

public class SceneStyleRoot : MonoBehaviour
{
	[HideInInspector]
	public SceneStyle Current;
}
