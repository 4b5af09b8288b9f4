using UnityEngine;
using HSGlobals;

//Action when Option Selected
public class OptionAction : MonoBehaviour
{
    public GameGlobals.MenuOptionType OptionType;
    public GameGlobals.MenuOptionType PreviousOption;
    public GameGlobals.MenuOptionType NextOption;
    public GameGlobals.MenuOptionType LeftOption;
    public GameGlobals.MenuOptionType RightOption;

    //When Option triggered by powerup press
    public GameGlobals.MenuOptionType AltPreviousOption;
    public GameGlobals.MenuOptionType AltNextOption;
}
