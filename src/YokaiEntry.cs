/*
 * Describes one yokai: its names, localization keys, texts, sprites, prefab and unlock state. The
 * nested Snapshot carries only the per-player parts for saving: the given name, the state, the
 * index and whether it was last played. Restore copies those back and, when a name key is set,
 * replaces the displayed texts with localized ones.
 */
using UnityEngine;
using System.Runtime.Serialization; // for OptionalField

public class YokaiEntry : MonoBehaviour
{
	public enum State
	{
	    Locked,
	    Unlocked,
	    Freed, // can be played
	};

    [System.Serializable]
    public class Snapshot
    {
        public string givenName;
        public State state;
        public int yokaiIndex;
        /// <summary>
        /// Lets saves written without this field still deserialize, leaving it false.
        /// </summary>
        [OptionalField]
		public bool playedPreviously;

        public Snapshot(YokaiEntry entry)
        {
            givenName = entry.givenName;
            state = entry.state;
			yokaiIndex = entry.yokaiIndex;
			playedPreviously = entry.playedPreviously;
        }
    }

    public string yokaiName;
	public string yokaiNameKey;
    public string givenName;
    public int yokaiIndex;
	[TextArea(3, 6)] public string description;
	public string descriptionKey;
    [TextArea(3, 6)] public string legend;
	[TextArea(4, 10)] public string lore1;
	public string lore1Key;
	[TextArea(4, 10)] public string lore2;
	public string lore2Key;
	[TextArea(4, 10)] public string lore3;
	public string lore3Key;
    public Sprite icon;
    public Sprite art;
    public RuntimeAnimatorController controller;
    public GameObject prefab;

    public State state;
    public bool playable;
    public int tier;
	public bool countsAsKill;
	public bool playedPreviously;

    public void Restore(Snapshot snapshot)
    {
        givenName = snapshot.givenName;
        state = snapshot.state;
		playedPreviously = snapshot.playedPreviously;
		// Entries with no name key keep the texts set on the component; with a key, the
		// description and the three lore texts are looked up by their own keys too.
		if (yokaiNameKey != null && yokaiNameKey != string.Empty)
		{
			yokaiName = LocalizationManager.instance.GetLocalizedValue(yokaiNameKey);
			description = LocalizationManager.instance.GetLocalizedValue(descriptionKey);
			lore1 = LocalizationManager.instance.GetLocalizedValue(lore1Key);
			lore2 = LocalizationManager.instance.GetLocalizedValue(lore2Key);
			lore3 = LocalizationManager.instance.GetLocalizedValue(lore3Key);
		}
    }
}
