/*
 * Fills the Pos, Score and Name Text children of one leaderboard row. SetScoreData is the entry
 * point: a zero or negative position or score blanks its field, and the name is shown only when
 * the score is positive. Awake clears all three fields.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScoreBarRotator))]
public class ScoreBar : MonoBehaviour
{
	void Awake()
	{
		SetPosition(0);
		SetScore(0, false);
		SetName(string.Empty);
	}

	public void SetScoreData(long position, int score, string name, bool bDisplayAsTime)
	{
		SetPosition(position);
		SetScore(score, bDisplayAsTime);

		if (score > 0)
		{
			SetName(name);
		}
		else
		{
			SetName(string.Empty);
		}
	}

	private void SetPosition(long position)
	{
		if (position <= 0)
		{
			SetUIText("Pos", string.Empty);
		}
		else
		{
			SetUIText("Pos", position.ToString());
		}
	}

	private void SetScore(int score, bool bDisplayAsTime)
	{
		// Time scores are seconds: 3725 shows as 1:02:05 and 125 as 02:05.
		if (bDisplayAsTime && score > 0)
		{			
			var time = System.TimeSpan.FromSeconds(score);
			string timeValue;

			if (time.Hours > 0)
			{
				timeValue = string.Format("{0}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds);
			}
			else
			{
				// Argument 0 is passed but the format skips it, so only MM:SS is shown.
				timeValue = string.Format("{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds);
			}

			SetUIText("Score", timeValue);
		}
		else
		{
			if (score <= 0)
			{
				SetUIText("Score", string.Empty);
			}
			else
			{
				SetUIText("Score", score.ToString());
			}
		}
	}

	private void SetName(string name)
	{
		SetUIText("Name", name);
	}

	private void SetUIText(string gameObjectName, string value)
	{
		// Find looks only at direct children by name; if the child is missing, the field is left
		// unchanged.
		var child = transform.Find(gameObjectName);

		if (child != null)
		{
			var txt = child.GetComponent<Text>();
			txt.text = value;
		}
	}
}
