/*
 * Sets this object's local Y to YPosForPCMAC when it starts, keeping its X and Z.
 */
using UnityEngine;

public class MainMenuButtonHolder : MonoBehaviour {

    public float YPosForAndroid   = 0.0f;
    public float YPosForPCMAC     = 0.0f;

	// Use this for initialization
	void Start () {
        transform.localPosition = new Vector3(transform.localPosition.x, YPosForPCMAC, transform.localPosition.z);
	}
}
