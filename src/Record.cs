using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of an online ranking list: its place, the player's name and score, and the yokai icon.
/// </summary>
public class Record : MonoBehaviour
{
	public Text number;
	public Text comment;
	public Image icon;
}
