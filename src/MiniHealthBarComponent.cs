/*
 * Spawns a small health bar under this object and keeps its fill equal to current hp over maximum
 * hp.
 */
using UnityEngine;

public class MiniHealthBarComponent : MonoBehaviour {

	public GameObject healthBarPrefab;
	public Vector3 healthBarPosition;

	private MiniHealthBar healthBar;

	// Use this for initialization
	void Awake () {
		this.healthBar = Instantiate(this.healthBarPrefab, this.healthBarPosition, Quaternion.identity).GetComponent<MiniHealthBar>();
		// With worldPositionStays false, healthBarPosition acts as an offset from this object.
		this.healthBar.transform.SetParent(transform, false);
	}

	void Start () {
		Attributes stats = GetComponent<Attributes>();
		stats.hp.changedEvent.AddListener(this.OnHpChanged);
		// Draws the starting fill; for example, 3 of 12 hp gives 0.25.
		OnHpChanged(stats.hp);
	}

	void OnHpChanged (Stat hp) {
		healthBar.SetValue ((float)hp.currentValue / (float)hp.maximumValue);
	}

	public void OnVisibilityChanged (bool visible) {
		this.healthBar.gameObject.SetActive (visible);
	}

	void OnDestroy (){
		Destroy(this.healthBar.gameObject);
	}

}
