using UnityEngine;

/// <summary>
/// Anything a drawer can show: a title, a description and the sprite it is drawn with.
/// </summary>
public class Thing : MonoBehaviour
{
	public string title;
	[TextArea(3, 6)] public string description;
	[HideInInspector]
	public SpriteRenderer spriteRenderer;

	void Awake() {
		spriteRenderer = GetComponent<SpriteRenderer>();
	}
}
