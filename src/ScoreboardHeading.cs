/*
 * Localizes the Rank, Score-or-Time and Name column headings and capitalizes the first letter of
 * each. Start caches the three child Text components and shows Score; SetScoreOrTime relabels the
 * middle column afterwards and relies on Start having run.
 */
using UnityEngine;
using UnityEngine.UI;
using HyperSentinel.Localization;
using GlobalExtensions;

public class ScoreboardHeading : MonoBehaviour
{
	Text posHeading;
	Text scoreTimeHeading;
	Text nameHeading;

	void Start()
	{
		posHeading = transform.Find("Pos").GetComponent<Text>();
		scoreTimeHeading = transform.Find("Score").GetComponent<Text>();
		nameHeading = transform.Find("Name").GetComponent<Text>();

		LocalizeHeadings(true);
	}

	private void LocalizeHeadings(bool bScore)
	{
		posHeading.text = LocalizationManager.Instance.Value("Rank").FirstCharToUpper();
		// bScore false selects the Time label for the middle column.
		scoreTimeHeading.text = (bScore == true) ? LocalizationManager.Instance.Value("Score").FirstCharToUpper() : LocalizationManager.Instance.Value("Time").FirstCharToUpper();
		nameHeading.text = LocalizationManager.Instance.Value("Name").FirstCharToUpper();
	}

	public void SetScoreOrTime(bool bScore)
	{
		LocalizeHeadings(bScore);
	}
}
