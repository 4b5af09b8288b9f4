/*
 * Lays out leaderboard rows under this RectTransform and manages a delayed Loading message.
 * ClearScoreboard destroys the rows and schedules Loading to appear after LoadingMessageDelay.
 * DisplayScoreboard cancels that, creates one ScoreBar per item stacked downward, and staggers
 * each row's unfold animation. The Loading child found in Awake is localized in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using HyperSentinel.Leaderboard;
using GlobalExtensions;
using HyperSentinel.Localization;

public class ScoreboardBody : MonoBehaviour
{
	public ScoreBar ScoreBarPrefab;
	public int ScoreBarsPerPage = 10;
	public float LoadingMessageDelay = 0.5f;
	public float ScoreBarRotatorDelayTime;

	private RectTransform _transform;
	private GameObject _loading;
	private List<ScoreBar> _scoreBars = new List<ScoreBar>();
	/// <summary>
	/// Pending delayed call that activates Loading; HideLoading kills it if scores arrive before
	/// the delay ends.
	/// </summary>
	private Tween _loadingTween;

	void Awake()
	{
		_transform = GetComponent<RectTransform>();

		var loadingTransform = _transform.Find("Loading");

		if (loadingTransform != null)
		{
			_loading = loadingTransform.gameObject;
		}
	}

	void Start()
	{
		if (_loading != null)
		{
			var loadingText = _loading.GetComponent<Text>();
			loadingText.text = LocalizationManager.Instance.Value(loadingText.text).FirstCharToUpper();
		}
	}

	public void ClearScoreboard()
	{
		ClearScoreBars();
	}

	public void DisplayScoreboard(List<ScoreItem> scoreItems, bool bDisplayAsTime)
	{
		if (scoreItems != null)
		{
			CreateScoreBars(scoreItems, bDisplayAsTime);
		}
	}

	private void ClearScoreBars()
	{
		_scoreBars.ForEach(bar => Destroy(bar.gameObject));
		_scoreBars.Clear();

		ShowLoading();
	}

	private void CreateScoreBars(List<ScoreItem> scoreItems, bool bDisplayAsTime)
	{
		float xPos = 10f;
		float yPos = 0f;
		float delay = 0f;

		HideLoading();

		scoreItems.ForEach(s =>
		{
			var scoreBar = Instantiate(ScoreBarPrefab);
			var scoreTransform = scoreBar.GetComponent<RectTransform>();

			scoreTransform.SetParent(_transform);
			// A zero Y scale hides the row until its rotator tweens it open.
			scoreTransform.localScale = new Vector3(1f, 0f, 0f);
			scoreTransform.localPosition = new Vector2(xPos, yPos);
			scoreBar.SetScoreData(s.Position, s.Score, s.PlayerName, bDisplayAsTime);
			SetScoreBarRotator(scoreBar, delay);

			_scoreBars.Add(scoreBar);

			// Each row sits one body height below the previous one: rows at y 0, -h, -2h, and with
			// ScoreBarRotatorDelayTime 0.1 their unfold delays are 0, 0.1 and 0.2 seconds.
			yPos -= _transform.rect.height;
			delay += ScoreBarRotatorDelayTime;
		});
	}

	private void ShowLoading()
	{
		// Cancels any earlier pending call, so repeated clears leave a single scheduled
		// activation.
		HideLoading();
		_loadingTween = DOVirtual.DelayedCall(LoadingMessageDelay, () =>
		{
			_loading.SetActive(true);
		});
	}

	private void HideLoading()
	{
		if (_loadingTween != null && _loadingTween.IsActive())
		{
			_loadingTween.Kill(false);
		}
		
		_loading.SetActive(false);
	}

	private void SetScoreBarRotator(ScoreBar scorebar, float delay)
	{
		var rotator = scorebar.GetComponent<ScoreBarRotator>();
		rotator.StartDelay = delay;
		rotator.Run();
	}
}
