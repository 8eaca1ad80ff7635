using UnityEngine;

public class Waves : MonoBehaviour {
	public Material material;
	public bool hit;

	/// <summary>
	/// While hit is set, processed alternates. The first frame sends 1; the next sends 0 and clears
	/// hit. Blit runs first, so each value applies on the following frame.
	/// </summary>
	private bool processed;

	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		Graphics.Blit (source, destination, material);
		if (hit) {
			// The flag is on for one frame, then off again, ready for the next hit.
			material.SetInt ("Hit", processed ? 0 : 1);
			hit = processed ? false : true;
			processed = hit;
		}
	}	
}
