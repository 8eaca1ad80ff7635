using UnityEngine;

public class InvertedColours : MonoBehaviour {

	public Shader shader;
	public float intensity;
	private Material material;
	
	void Awake() {
		material = new Material(shader);
	}
	
	// Called by the camera to apply the image effect
	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		// With zero intensity the frame is copied unchanged and the shader pass is skipped.
		if (intensity == 0) {
			Graphics.Blit (source, destination);
			return;
		}
		
		Graphics.Blit (source, destination, material);
	}
}
