/*
 * Plays a timed sequence of eyeball sprites that fills this UI rectangle. Start measures the
 * rectangle and a throwaway copy of the eyeball prefab. Perform needs those sizes: it lays out a
 * centred grid, enlarges some interior eyes, and schedules coroutines that spawn eyes at random
 * times. Later, FixStare switches every spawned eye to a fixed sprite, and Gravitate pulls each
 * one to the centre and destroys it. Enlarge then invokes onComplete, destroys the object tagged
 * Level, and fades this Image's alpha along the flash curve.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

public class EyeballThing : MonoBehaviour {
	public GameObject eyeball;
	public Sprite fixedEyeball;
	public float firstEyeTime;
	public float eyeOpeningInterval;
	public float lookingTime;
	public AnimationCurve eyeballPull;
	public int eyeballPullSteps;
	public AnimationCurve flash;
	public UnityEvent onComplete;

	List<GameObject> eyeballs;

	private float width;
	private float height;
	private float baseSize;

	private class EyeballPlacement {
		public Vector3 position;
		public float scale;

		public EyeballPlacement (float x, float y, float scale) {
			position = new Vector3(x, y);
			this.scale = scale;
		}
	}

	public IEnumerator Perform(float delay) {

		yield return new WaitForSeconds(delay);

		// These are the sizes before eyes are scaled.
		int horizontalCount = Mathf.FloorToInt(width / baseSize);
		int verticalCount = Mathf.FloorToInt(height / baseSize);
		// Centres the grid on the local origin. For example, width 800 and baseSize 100 give 8
		// columns and offsetX -350, so x runs from -350 to 350 in steps of 100.
		float offsetX = (baseSize - horizontalCount * baseSize) / 2f;
		float offsetY = (baseSize - verticalCount * baseSize) / 2f;

		List<EyeballPlacement> placements = new List<EyeballPlacement>();
		// This loop will do nothing if the window goes negative.
		for (int row = 0; row < verticalCount; row++) {
			for (int col = 0; col < horizontalCount; col++) {
				float eyeScale = 1f;
				// Bigger eyes are added in the middle at random
				if (row > 0 && row < verticalCount - 1 && col > 0 && col < horizontalCount - 1 && UnityEngine.Random.value < 0.25f) {
					//All or nothing, no intermediates
					eyeScale = UnityEngine.Random.Range(1.5f, 2f);
				}
				// Cells are stored in row-major order, so cell (col, row) is at index row *
				// horizontalCount + col, which the next pass uses for lookups.
				placements.Add(new EyeballPlacement(col * baseSize + offsetX, row * baseSize + offsetY, eyeScale));
			}
		}

		// Stop two giants from being next to each other.
		for (int row = 0; row < verticalCount; row++) {
			for (int col = 0; col < horizontalCount; col++) {
				if (col > 0 && col < horizontalCount - 1 && row > 0 && row < verticalCount - 1) {
					
					EyeballPlacement placement = placements[row * horizontalCount + col];
					if (placement.scale > 1f) {
						// Nine squares
						int[,] sq = FOV.SquareBorder(col, row, 1);
						bool hasGiant = false;
						for (int i = 0, count = sq.GetLength(0); i < count; i++) {
							int thisCol = sq[i, 0];
							int thisRow = sq[i, 1];
							// Scales are updated in place during a row-major scan, so a giant
							// already reset to 1 no longer counts against later neighbours. Only
							// interior cells with a scale above 1.25 count as giants.
							if (thisCol > 0 && thisCol < horizontalCount - 1 && thisRow > 0 && thisRow < verticalCount - 1 && placements[thisRow * horizontalCount + thisCol].scale > 1.25f) {
								hasGiant = true;
								break;
							}
						}
						if (hasGiant) {
							placement.scale = 1f;
						}
					}
				}
			}
		}

		eyeballs = new List<GameObject>();
		// Chosen uniformly from all cells. It is the only eye certain to spawn, and its delay has
		// no firstEyeTime added.
		EyeballPlacement firstEye = placements[UnityEngine.Random.Range(0,placements.Count)];
		foreach (EyeballPlacement placement in placements) {
			if (placement == firstEye) {
				// A plain eyeball within eyeOpeningInterval
				StartCoroutine(PlaceEyeball(placement.position, placement.scale, UnityEngine.Random.value * eyeOpeningInterval));
			} else if (UnityEngine.Random.value < 0.75f) {
				// One in four are missing
				// After a delay, within the eyeOpeningInterval
				StartCoroutine(PlaceEyeball(placement.position, placement.scale, firstEyeTime + UnityEngine.Random.value * eyeOpeningInterval));
			}
		}
		
		// With non-negative settings, every spawn delay is at most firstEyeTime +
		// eyeOpeningInterval, so FixStare reads the list lookingTime seconds after the last eye
		// can appear.
		float fixDelay = firstEyeTime + eyeOpeningInterval + lookingTime;
		StartCoroutine(FixStare(fixDelay));
		StartCoroutine(Enlarge(fixDelay + 2f));
	}
	
	private IEnumerator PlaceEyeball(Vector3 position, float scale, float delay) {
		yield return new WaitForSeconds(delay);
		GameObject eyeballInstance = Instantiate(eyeball, position, Quaternion.identity);
		eyeballInstance.transform.localScale = new Vector3(scale, scale, 1f);
		// Passing false makes the instantiate position become the local position inside this
		// rectangle, which matches the grid's centred coordinates.
		eyeballInstance.transform.SetParent(transform, false);
		eyeballs.Add(eyeballInstance);
	}

	private IEnumerator FixStare(float delay) {
		yield return new WaitForSeconds(delay);
		foreach (GameObject eyeball in eyeballs) {
			eyeball.GetComponent<Image>().sprite = fixedEyeball;
			Destroy(eyeball.GetComponent<Animator>());
			// Each eye waits 1 to 2 seconds before it is pulled in.
			StartCoroutine(Gravitate(1f + UnityEngine.Random.value, eyeball));
		}
	}

	private IEnumerator Gravitate(float delay, GameObject eyeball) {
		yield return new WaitForSeconds(delay);
		Vector3 start = eyeball.transform.localPosition;
		for (int step = 1; step <= eyeballPullSteps; step++) {
			// eyeballPull turns step/eyeballPullSteps (from 1/eyeballPullSteps up to 1) into the
			// lerp fraction. The eye ends at the centre only if eyeballPull(1) is 1.
			eyeball.transform.localPosition = Vector3.Lerp(start, Vector3.zero, eyeballPull.Evaluate((float)step/eyeballPullSteps));
			yield return new WaitForEndOfFrame();
		}

		Destroy(eyeball.gameObject);
	}


	private IEnumerator Enlarge(float delay) {
		yield return new WaitForSeconds(delay);
		// Starts at the 2-second upper end of Gravitate's delay and then waits the same number of
		// frames as one pull.
		for (int step = 1; step <= eyeballPullSteps; step++) {
			yield return new WaitForEndOfFrame();
		}

		onComplete.Invoke();
		// Destroy the level
		GameObject level = GameObject.FindGameObjectWithTag("Level");
		if (level != null) {
			Destroy(level.gameObject);
		}

		Image image = GetComponent<Image>();
		for (int step = 1; step <= 100; step++) {
			// step/50f runs from 0.02 to 2, so flash is sampled across 0 to 2 over 100 frames, and
			// only the alpha changes.
			image.color = new Color(image.color.r, image.color.g, image.color.b, flash.Evaluate(step/50f));
			yield return new WaitForEndOfFrame();
		}
	}

	void Start () {
		RectTransform rectTransform = GetComponent<RectTransform>();
		width = rectTransform.rect.width;
		height = rectTransform.rect.height;
		// The eyeball prefab is used to get the buttom size.
		GameObject eyeballInstance = Instantiate(eyeball, Vector3.zero, Quaternion.identity);
		RectTransform eyeRect = eyeballInstance.GetComponent<RectTransform>();
		// The prefab's unscaled width sets Perform's grid spacing.
		baseSize = eyeRect.rect.width;
		Destroy(eyeballInstance.gameObject);
	}
}
