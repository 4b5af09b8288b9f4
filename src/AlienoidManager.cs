/*
 * Spawns at most four alienoids per component lifetime, at random intervals, as copies of randomly
 * chosen prefabs. Each copy is placed at the sentinel's x on the top or bottom edge of the game
 * world and told which way to move. Awake looks up the world, gameplay manager and sentinel; Start
 * arms the first timer; Update spawns once every condition holds, then rearms the timer.
 */
using UnityEngine;
using System.Collections.Generic;
using HSGlobals;

public class AlienoidManager : MonoBehaviour 
{
	public List<Alienoid> _AvailableAlienoids = new List<Alienoid>();

	/// <summary>
	/// Absolute Time.time of the next allowed spawn; set in Start and after each spawn.
	/// </summary>
	private float _NextAlienoidTime;
	public float _MinTimer = 20.0f;
	public float _MaxTimer = 40.0f;

	/// <summary>
	/// Never reset here, so four releases end spawning for good.
	/// </summary>
	private int _AlienoidsReleased = 0;

	private GameplayManager _gameplayManager;

	private GameWorld _gameWorld;
	private SentinelMotion _sentinelMotion;
	private SpriteRenderer _sentinelSpriteRenderer;
	
	//-------------------------------------------------------------------//
	
	private float GetNextAlienoidTime()
	{
		// Float Random.Range includes both ends: at Time.time 100 with 20 and 40, the next spawn
		// falls between 120 and 140.
		return (Time.time + Random.Range(_MinTimer, _MaxTimer));
	}
	
	//-------------------------------------------------------------------//

	void Awake()
	{	
		_gameWorld = GameObject.FindObjectOfType<GameWorld>();
		
		GameObject gameManager = GameObject.FindGameObjectWithTag(GameGlobals.GameObjectTags.Game);
		if(null != gameManager)
		{
			_gameplayManager = gameManager.GetComponent<GameplayManager>();
		}
		
		GameObject sentinelGameObject = GameObject.FindGameObjectWithTag(GameGlobals.GameObjectTags.Sentinel);
		if(null != sentinelGameObject)
		{
			_sentinelMotion = sentinelGameObject.GetComponent<SentinelMotion>();
			_sentinelSpriteRenderer = sentinelGameObject.GetComponent<SpriteRenderer>();
		}
	}
	
	//-------------------------------------------------------------------//

	// Use this for initialization
	void Start () 
	{
		_NextAlienoidTime = GetNextAlienoidTime();
	}

	//-------------------------------------------------------------------//

	bool IsAnyAlienoidsLeft
	{
		get
		{
			// Counts 0 to 3 allow a spawn; once the fourth has been released this stays false.
			return (_AlienoidsReleased < 4 );
		}
	}
	
	//-------------------------------------------------------------------//
	
	bool HasNextAlienoidTimeElapsed
	{
		get
		{
			// Strictly greater, so a spawn waits at least one frame past the deadline.
			if(Time.time > _NextAlienoidTime)
				return true;
			
			return false;
		}
	}
	
	//-------------------------------------------------------------------//
	
	// Update is called once per frame
	void Update () 
	{
		// Without a sentinel or its renderer there is no position to spawn from, so nothing spawns
		// at all.
		if(null == _sentinelMotion)
			return;
		
		if(null == _sentinelSpriteRenderer)
			return;

		// The timer is not paused during surge mode, so if it ran out meanwhile, a spawn happens
		// on the first frame after the surge ends.
		if (_gameplayManager.IsSurgeMode)
			return;

		if(_AvailableAlienoids.Count > 0 && IsAnyAlienoidsLeft && HasNextAlienoidTimeElapsed && _gameplayManager.CurrentState != GameplayManager.GameplayState.DestructSequence)
		{
			// Integer Random.Range excludes the maximum, so every index from 0 to Count-1 can be
			// picked.
			int AlienoidSelect = Random.Range(0, _AvailableAlienoids.Count);
			GameObject alienoidGO = GameObject.Instantiate(_AvailableAlienoids[AlienoidSelect].gameObject);

			Alienoid alienoid = alienoidGO.GetComponent<Alienoid>();
			
			bool movingUp = false;
			float yPos = 0.0f;
			float xPos = 0.0f;
			float distFromSentinel = _sentinelSpriteRenderer.bounds.size.x * 5;
			
			if(_sentinelMotion.IsFlipping)
			{	
				xPos = _sentinelMotion.transform.position.x - distFromSentinel;
			}
			else if(_sentinelMotion.CurrentDirection == SentinelMotion.Direction.Left)
			{
				xPos = _sentinelMotion.transform.position.x + distFromSentinel;
			}
			else
			{
				xPos = _sentinelMotion.transform.position.x - distFromSentinel;
			}
			
			// The final x is the sentinel's current x.
			xPos = _sentinelMotion.transform.position.x;
			
			// Each edge has an even chance; from minBounds.y the alienoid moves up.
			if(Random.Range(0, 2) == 0)
			{
				yPos = _gameWorld.minBounds.y;
				movingUp = true;
			}
			else
			{
				yPos = _gameWorld.maxBounds.y;
				movingUp = false;
			}
			
			// z is fixed at 1 whichever edge is chosen.
			alienoid.gameObject.transform.position = new Vector3(xPos , yPos, 1);
			
			alienoid.StartMove(movingUp);
			
			// The next interval is measured from this spawn, not from the previous deadline.
			_NextAlienoidTime = GetNextAlienoidTime();
			
			_AlienoidsReleased++;
		}
	}
}
