/*
 * On Start, gives every material of this object's Renderer the inspector's renderQueue;
 * Renderer.materials returns per-renderer copies.
 */
using UnityEngine;

public class NxRendererQueue : MonoBehaviour {

	public int renderQueue;

	// Use this for initialization
	void Start () {

		Renderer render = gameObject.GetComponent<Renderer>();
		
		if(render != null)
		{
			foreach (Material material in render.materials)
			{
				if (material == null)
					continue;
				material.renderQueue = renderQueue;
			}
		}
	}
}
