/*
 * Creates the device manager object when DeviceChange.instance is still null on Awake.
 */
using UnityEngine;

public class Loader : MonoBehaviour {
  public GameObject gameManager;
  public GameObject deviceManager;

  private void Awake() {
    if (DeviceChange.instance == null) {
      Instantiate(deviceManager);
    }
  }
}
