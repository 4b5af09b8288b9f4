/*
 * Marker whose child transforms give Formation its enemy slot positions; it has no behaviour of
 * its own.
 */
using UnityEngine;

public class FormationPattern : MonoBehaviour
{
	void Start ()
	{
	}

	void Update ()
	{
	}
}
