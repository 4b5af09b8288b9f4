using System.Collections.Generic;
using HSGlobals;
using UnityEngine;

[System.Serializable]
public class Multiplier {
	public const int MaximumLevel = 5;

	private int _currentLevel;
	private int _targetHitCount;
	private float _lastMultiplierTime;

    /// <summary>
    /// Hits needed to go up from each level, indexed by the current level, 0..4.
    /// </summary>
    private List<int> _levelTargetCounts = new List<int>() { 1, 3, 4, 6, 10};
    /// <summary>
    /// Seconds before each level drains, indexed by level minus one.
    /// </summary>
    private List<float> _levelDrainTime = new List<float>() { 3.5f, 3f, 2.5f, 2f, 2f };

    public float DrainPercentage
    {
        get
        {
            if (_currentLevel == 0)
                return 100;
            else
                return ((Time.time - _lastMultiplierTime) / _levelDrainTime[_currentLevel - 1]) * 100f;
        }
    }

    // Returns true is the time for the current multiplier has elapsed
    public bool HasMultiplierTimeElapsed { get {
            if (_currentLevel == 0)
                return false;
            // Zero means no hit has been recorded yet, so the timer has not started.
            if (_lastMultiplierTime == 0)
                return false;
            if ((Time.time - _lastMultiplierTime) > _levelDrainTime[_currentLevel - 1])
                return true;
            else
                return false;
        } }


	public Multiplier ()
	{
		_currentLevel = 0;
		_targetHitCount = 0;
		_lastMultiplierTime = 0;


	}

	public int MultiplierLevel {
		get {
			return _currentLevel;
		}
	}

	public int MultiplierValue {
		get {
			// Levels 0..5 give 1, 2, 4, 8, 16 and 32.
			return (int)Mathf.Pow (2, _currentLevel);
		}
	}

	// Multiply the despatched score by current Multiplier value
	public int MultiplyScore (int score)
	{
		return score * MultiplierValue;
	}

	// Force a reset of the multiplier back to the 0 level
	// Only used in states where dispatching has to be reset as well, which shouldn't really be the case
	public void Reset ()
	{
		// Leaves the hit count and timer as they were.
		_currentLevel = 0;
	}

    public void SetMax()
    {
        _currentLevel = MaximumLevel;
        _lastMultiplierTime = Time.time;
    }

	// A target was hit 
	public void TargetDestroyed ( int hitCount= 1 )
	{
		_lastMultiplierTime = Time.time;
		// At the maximum level hits only refresh the timer. The levels list has no entry at index
		// 5.
		if (_currentLevel < MaximumLevel) {

			_targetHitCount += hitCount;

            // Extra hits past the threshold are dropped on level up. Example: two hits at level 0
            // need one, so it goes to level 1 with a count of 0.
            if (_targetHitCount >= _levelTargetCounts[_currentLevel])
            {
                _currentLevel++;
                _targetHitCount = 0;
                
                GameGlobals.gameEvent.SendMultiplierEvent(_currentLevel);
            }
		}
	}

	public void DecreaseLevel(){
		if (_currentLevel == 0)					return;

		_currentLevel--;
		// Restarts the timer, so the lower level gets its full drain time.
		_lastMultiplierTime = Time.time;
		_targetHitCount = 0;

	}
}
