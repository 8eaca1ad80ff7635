/*
 * Animates a UI Outline in endless rounds: after startDelay, each round picks a random direction,
 * moves the outline offset out along it following changeCurve while lerping its colour toward
 * endColor following radiusCurve, then waits roundDelay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[RequireComponent(typeof(Outline))]
public class CircularOutline : MonoBehaviour
{
	#region Fields

	public float radius;
	public AnimationCurve radiusCurve;
	public AnimationCurve changeCurve;
	public Color endColor;
	public float startDelay;
	public float roundDelay;
	public float time;
	public float steps;

	Outline outline;
	Color initColor;

	#endregion Fields

	#region Methods

	void Start()
	{
		outline = GetComponent<Outline>();
		// effectDistance.x == y == 0 should be true
		initColor = outline.effectColor;
		StartCoroutine(Rotate());
	}

	IEnumerator Rotate()
	{
		yield return new WaitForSeconds(startDelay);
		while(true)
		{
			// Each round spreads steps ticks over time seconds; e.g. time 1 and steps 4 give 0.25
			// s per tick, with the curves sampled at 0.25, 0.5, 0.75 and 1.
			float localRest = time / steps;
			float angle = Mathf.PI * 2 * Random.value;
			float newX = radius * Mathf.Cos(angle);
			float newY = radius * Mathf.Sin(angle);
			for (int i = 1; i <= steps; i++)
			{
				float change = changeCurve.Evaluate(i / steps);
				outline.effectColor = Color.Lerp(initColor, endColor, radiusCurve.Evaluate(i / steps));
				outline.effectDistance = new Vector2(newX * change, newY * change);
				yield return new WaitForSeconds(localRest);
			}
			yield return new WaitForSeconds(roundDelay);
		}
	}

	#endregion Methods
}
