using UnityEngine;

public class Waves : MonoBehaviour {
	public Material material;
	public bool hit;

	private bool processed;

	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		Graphics.Blit (source, destination, material);
		if (hit) {
			material.SetInt ("Hit", processed ? 0 : 1);
			processed = true;
			hit = processed ? false : true;
		}
	}	
}
