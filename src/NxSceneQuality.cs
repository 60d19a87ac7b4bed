using UnityEngine;

/// <summary>
/// Ordered from lowest to highest detail.
/// </summary>
public enum SceneQuality
{
	Low,
	Normal,
	High
}

/// <summary>
/// Only holds a chosen quality level; it has no behaviour.
/// </summary>
public class NxSceneQuality : MonoBehaviour {
	
	public SceneQuality quality;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
