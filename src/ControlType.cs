/*
 * Shows or hides its own GameObject once, at Start, from the control type picked for it; only
 * Generic keeps the object active.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControlType : MonoBehaviour
{
    public enum ControlTypes
    {
        XboxOne,
        PS4,
        Switch,
        Touch,
        Generic,
    }

    /// <summary>
    /// Read only when Start runs, so changing it later does not re-check the object.
    /// </summary>
    public ControlType.ControlTypes _controllerType;
    


    // Use this for initialization
    void Start()
    {
        CheckAvailable();
    }

    void CheckAvailable()
    {
        var active = false;

        // Every listed type except Generic sets false, so a Touch object ends hidden; a value
        // outside the enum keeps the default false.
        switch (_controllerType)
        {
            case ControlType.ControlTypes.XboxOne:
                active = false;
                break;

            case ControlType.ControlTypes.PS4:
                active = false;
                break;
            
            case ControlType.ControlTypes.Switch:
                active = false;
                break;

            case ControlType.ControlTypes.Touch:
                active = false;
                break;
            
            case ControlType.ControlTypes.Generic:
                active = true;
                break;
        }
        
        this.gameObject.SetActive(active);
    }
}
