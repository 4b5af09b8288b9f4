/*
 * Shows one medal's title, icon and description, found as named children when the panel wakes.
 * Callers set LevelNumber and MedalIndex and then call UpdatePanel, which copies both values into
 * each child component and has it redraw. FadeTo fades the title, background, icon and description
 * together, and Width and Height report the size of the background sprite.
 */
using UnityEngine;
using DG.Tweening;

public class MedalInfoPanel : MonoBehaviour {

    public bool     ShowTitle   = false;

    public int      MedalIndex  = 1;
    public int      LevelNumber = 1;

    public Color    TitleColour = ColourHelper.WhiteColour;

    public float    Width {
        // The size comes from the background's SpriteRenderer, so this needs the "Background"
        // child found in Awake.
        get {return _background.GetComponent<SpriteRenderer>().size.x; }
    }
    public float    Height {
        get { return _background.GetComponent<SpriteRenderer>().size.y; }
    }

    /////////////////////////////////////////////   
    private GameObject  _background;
    private GameObject  _medalIcon;
    private GameObject  _medalTitle;
    private GameObject  _medalDescription;

    //////////////////////////////////////////////////////////////
    private void Awake() {

        // Each part is looked up by child name once, and a reference stays null when that child is
        // absent.
        Transform trans = transform.Find("Background");
        if(trans != null) {
            _background = trans.gameObject;
        }

        trans = transform.Find("MissionElementMedal");
        if(trans != null) {
            _medalIcon = trans.gameObject;
        }

        trans = transform.Find("MedalTitle");
        if(trans != null) {
            _medalTitle = trans.gameObject;
        }

        trans = transform.Find("MedalDescription");
        if(trans != null) {
            _medalDescription = trans.gameObject;
        }
    }

    ///////////////////////////////////////////////////////////////////////////
    public void AnimateForMedalAward() {

        MissionElementMedal medal = _medalIcon.GetComponent<MissionElementMedal>();
        medal.AnimateForMedalAward();
    }

    public void UpdatePanel(bool showIncompleteMedal) {

        // The title is drawn only when ShowTitle is set, while the icon and description are always
        // updated.
        if(ShowTitle) {
            MedalTitle title = _medalTitle.GetComponent<MedalTitle>();
            title.LevelNumber = LevelNumber;
            title.MedalIndex = MedalIndex;
            title.Colour = TitleColour;
            title.RenderTitle();
        }
        
        MissionElementMedal icon = _medalIcon.GetComponent<MissionElementMedal>();
        icon.LevelNumber = LevelNumber;
        icon.MedalIndex = MedalIndex;

        // Passing true forces the incomplete look regardless of the player's progress. Passing
        // false lets the icon set its own state.
        if(showIncompleteMedal) {
            icon.SetMedalStateIncomplete();
        }else {
            icon.SetMedalState();
        }

        MedalDescription description = _medalDescription.GetComponent<MedalDescription>();
        description.LevelNumber = LevelNumber;
        description.MedalIndex = MedalIndex;
        description.RenderDescription();
    }

    public void FadeTo(float fadeTo, float duration) {

        // title
        MedalTitle title = _medalTitle.GetComponent<MedalTitle>();
        // The title is faded even when ShowTitle is off. Its own FadeTo skips the fade if no title
        // text has been built yet.
        title.FadeTo(fadeTo, duration);
        
        // background
        SpriteRenderer background = _background.GetComponent<SpriteRenderer>();
        if(background != null) {
            // DOTween tweens the sprite's alpha to fadeTo over duration seconds.
            background.DOFade(fadeTo, duration);
        }

        // icon
        SpriteRenderer icon = _medalIcon.GetComponent<SpriteRenderer>();
        if(icon != null) {
            icon.DOFade(fadeTo, duration);
        }

        // description 
        MedalDescription description = _medalDescription.GetComponent<MedalDescription>();
        description.FadeTo(fadeTo, duration);
    }
}
