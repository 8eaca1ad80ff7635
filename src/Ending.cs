/*
 * Shows one past run in the endings list; when selected, its texts take the won or lost colour and
 * its icon pulses forever from its starting scale toward iconScale along iconScaleCurve.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Ending : MonoBehaviour
{
	public Text number;
	public Image icon;
	public Text nickname;
	public Text comments;
	public Text date;
	public Color lostColor;
	public Color wonColor;

	public float iconScale;
	public AnimationCurve iconScaleCurve;
	public float iconScaleTime;
	public float iconScaleRest;

	public void SetSelected(bool won)
	{
		Color newColor = won ? wonColor : lostColor;
		number.color = newColor;
		nickname.color = newColor;
		comments.color = newColor;
		date.color = newColor;
		StartCoroutine(AnimateIcon());
	}

	IEnumerator AnimateIcon()
	{
		Vector3 scale1 = icon.rectTransform.localScale;
		Vector3 scale2 = new Vector3(iconScale, iconScale, 1f);
		while (true)
		{
			float time = 0f;
			// Time advances after the frame wait, so the last sample can read slightly past 1 on
			// the curve before the iconScaleRest pause.
			while (time <= iconScaleTime)
			{
				yield return new WaitForEndOfFrame();
				time += Time.deltaTime;
				float t = iconScaleCurve.Evaluate(time / iconScaleTime);
				icon.rectTransform.localScale = Vector3.Lerp(scale1, scale2, t);
			}
			yield return new WaitForSeconds(iconScaleRest);
		}
	}
}
