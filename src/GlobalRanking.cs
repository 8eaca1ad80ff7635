/*
 * Fills three ranking panes (daily, weekly and all time) from a web service. GetRecords starts one
 * download per pane at once. Each download clears its pane and shows the loading text, then turns
 * every non-empty response line into a Record item or falls back to the empty text. The loading
 * and empty strings come from PerYokaiRecords, which also uses this class's URI and separators.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.Collections;

public class GlobalRanking : MonoBehaviour
{
	#region Fields

	public Text dailyTabEmpty;
	public Text weeklyTabEmpty;
	public Text allTimeTabEmpty;

	public GameObject recordPrefab;

	public ToggleButton dailyToggle;
	public Transform dailyRecordsRoot;
	public Transform weeklyRecordsRoot;
	public Transform allTimeRecordsRoot;

	public const string GET_RECORDS_URI = "https://ranking.example/app/content/YOUR_APP_ID/records.php";
	public const string DAILY_SCORES_PARAM = "?type=daily";
	public const string WEEKLY_SCORES_PARAM = "?type=weekly";
	public const string ALL_TIME_SCORES_PARAM = "?type=all_time";
	public const string ADD_RECORD_URI = "https://ranking.example/app/content/YOUR_APP_ID/add_record.php";

	public const char RECORD_SEPARATOR = '\n';
	public const char FIELD_SEPARATOR = ',';

	#endregion Fields

	void Start()
	{
		dailyToggle.SetUpToggled();
	}

	#region Methods

	public void GetRecords()
	{
		StartCoroutine(GetRecords(DAILY_SCORES_PARAM, dailyRecordsRoot, dailyTabEmpty));
		StartCoroutine(GetRecords(WEEKLY_SCORES_PARAM, weeklyRecordsRoot, weeklyTabEmpty));
		StartCoroutine(GetRecords(ALL_TIME_SCORES_PARAM, allTimeRecordsRoot, allTimeTabEmpty));
	}

	IEnumerator GetRecords(string uri, Transform contentRoot, Text emptyMessage)
	{
		RemoveChildren(contentRoot);
		emptyMessage.gameObject.SetActive(true);
		emptyMessage.text = PerYokaiRecords.NOW_LOADING;

		UnityWebRequest www = UnityWebRequest.Get(GET_RECORDS_URI + uri);
		yield return www.Send();

		if (www.isError)
		{
			Debug.Log(www.error);
			emptyMessage.text = PerYokaiRecords.EMPTY;
		}
		else
		{
			// Lines hold a yokai index, a name and a score separated by commas; e.g. "3,abc,120\n"
			// splits into "3,abc,120" and an empty string, giving one record numbered 1 before the
			// loop stops at the empty part.
			string[] records = www.downloadHandler.text.Split(RECORD_SEPARATOR);
			int number = 1;
			foreach (string record in records)
			{
				if (record.Equals(string.Empty))
				{
					// we're at the end
					break;
				}
				string[] fields = record.Split(FIELD_SEPARATOR);
				Record newRecord = Instantiate(recordPrefab, Vector3.zero, Quaternion.identity).GetComponent<Record>();
				newRecord.transform.SetParent(contentRoot, false);
				newRecord.number.text = "" + number++;
				YokaiEntry yokai = YokaiIndex.yokai[int.Parse(fields[0])];
				newRecord.icon.sprite = yokai.icon;
				newRecord.comment.text = fields[1].Replace("|", "ō") + "\n";
				newRecord.comment.text += fields[2] + " points";
			}

			// The empty text is hidden only when the first line has content; Split always returns
			// at least one element.
			if (records.Length > 0 && !records[0].Equals(string.Empty))
			{
				// success!
				emptyMessage.gameObject.SetActive(false);
			}
			else {
				emptyMessage.text = PerYokaiRecords.EMPTY;
			}
		}
	}

	void RemoveChildren(Transform paneTransform)
	{
		if (paneTransform.childCount > 0)
		{
			for(int i = paneTransform.childCount-1; i >= 0; i--)
			{
				// for each child...
				Destroy(paneTransform.GetChild(i).gameObject);
			}
			// Destroy takes effect only at the end of the frame, so DetachChildren is what empties
			// the pane at once, before the new items are added.
			paneTransform.DetachChildren();
		}
	}

	#endregion Methods
}
