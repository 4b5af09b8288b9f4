using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Scrolls the credits column upward until its local y reaches the total height laid out by
/// AlignChildren, running faster only on frames when the speed button is held.
/// </summary>
public class CreditRoller : MonoBehaviour 
{
	public float defaultScrollSpeed = 1.0f;
	public float highScrollSpeed = 2.0f;
	public float maxYWorldPosition = 500.0f;

	private Camera _camera;

	GameObject _roller;
	RectTransform _rollerRect;
	private float _maxYScreenPosition;

	private float _currentSpeed = 1.0f;
	

	void Awake()
	{
		_camera = CameraHelper.GetSceneCamera();

		_roller = GameObject.Find("Roller");
		if (null != _roller)
		{
			_rollerRect = _roller.GetComponent<RectTransform>();
		}
	}


	void Start()
	{
		float yPos = AlignChildren();
		// AlignChildren returns a negative y below the first element, so its magnitude is the
		// distance to scroll before the last element has passed.
		_maxYScreenPosition = Mathf.Abs(yPos);

		_currentSpeed = defaultScrollSpeed;
	}


	public void SpeedButtonIsPressed()
	{
		_currentSpeed = highScrollSpeed;
	}

	void Update () 
	{
		if(null == _roller)
			return;

		if(null == _rollerRect)
			return;

		if (_rollerRect.localPosition.y >= _maxYScreenPosition)
			return;

		_roller.transform.Translate(Vector3.up * Time.deltaTime * _currentSpeed);
		// Speed resets every frame, so the high speed lasts only while SpeedButtonIsPressed keeps
		// being called each frame.
		_currentSpeed = defaultScrollSpeed;
	}

	private float AlignChildren()
	{
		GameObject[] creditsGameObjects = GameObject.FindGameObjectsWithTag(HSGlobals.GameGlobals.GameObjectTags.CreditsSizedElement);
		// GetUpperBound(0) is count minus one, so zero or one tagged element returns 0 and nothing
		// scrolls.
		if(creditsGameObjects.GetUpperBound(0) <= 0)
			return 0.0f;

		List<GameObject> orderedCredits = OrderByPosition(creditsGameObjects);

		int numElements = orderedCredits.Count;

		//Start off the first elements position by the screen height + its pref height
		RectTransform lastElementRect = orderedCredits[0].GetComponent<RectTransform>();

		// Example: first element at y 0 with preferred height 40 and scale 1 puts the next element
		// at y -90.
		float yPosition = lastElementRect.localPosition.y - ((LayoutUtility.GetPreferredHeight(lastElementRect) * lastElementRect.localScale.y) + 50);

		//Go through the rest We use the last elements pref size to calulate each items offset, then need to track the previous items pos
		for (int i = 1; i < numElements; i++)
		{
			GameObject element = orderedCredits[i];

			//Align down the screen
			var xPos = element.transform.localPosition.x;

			//If this is the last element, move it off screen some more
			if (i == (numElements - 1))
				yPosition -= 500;

			element.transform.localPosition = new Vector2(xPos, yPosition);

			//Get the pref height
			RectTransform elementRect = orderedCredits[i].GetComponent<RectTransform>();

			//make sure we look at the text part of it and just 
			Transform elementTransform = elementRect.Find("NameList");

			// When a NameList child exists, its height sets the spacing, not the whole element's.
			if(null != elementTransform)
				lastElementRect = elementTransform.GetComponent<RectTransform>();
			else
				lastElementRect = elementRect;

			//Move up from the position by the wanted offset
			yPosition -= (LayoutUtility.GetPreferredHeight(lastElementRect) * lastElementRect.localScale.y) + 25;
		}

		return yPosition;
	}

	/// <summary>
	/// Sorts by world y, highest first, so the topmost element in the scene is laid out first.
	/// </summary>
	List<GameObject> OrderByPosition(GameObject[] gameObjects)
	{
		List<GameObject> elementList = new List<GameObject>(gameObjects);
		//Order our element list based on its position (decending) so its sortof reverse order
		IOrderedEnumerable<GameObject> orderedElementList = from element in elementList orderby element.GetComponent<RectTransform>().position.y descending select element;

		return orderedElementList.ToList();
	}
}
