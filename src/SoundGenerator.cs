using UnityEngine;

/// <summary>
/// The sounds a creature makes: each kind sent to it as OnSoundEvent plays its clip.
/// </summary>
public class SoundGenerator : MonoBehaviour
{
	public enum Sounds
	{
		MELEEATTACKHIT,
		MELEEATTACKMISS,
		Miss,
		Bump,
		Move,
		OpenDoor,
		CloseDoor,
	}

	/// <summary>
	/// One clip per kind, in the order of Sounds; a missing clip plays nothing.
	/// </summary>
	public AudioClip[] clips;

	public void OnSoundEvent(Sounds sound) {
		int index = (int)sound;
		if (index < clips.Length && clips[index] != null) {
			EventManager.TriggerEventOneArg("play sfx", clips[index]);
		}
	}
}
