/*
 * Moves a beam emitter onto the Spirok body and then fires its plasma bolt. Activate is a
 * coroutine, so it must be started with StartCoroutine. After the delay it rotates the emitter up
 * or down and tweens it over three seconds to the edge of the body. Only when that tween completes
 * does it activate the cached PlasmaBolt child.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class SpirokBeamLazer : MonoBehaviour
{
    public enum SpirokBeamPosition { Top, Bottom };

    #region Private
    private SoundFxPlayer _soundPlayer;
    private SpirokControl _spirokControl;
    private EnemyPlasmaBolt _plasmaBolt;
    private SpirokBeamPosition _beamPosition;

    #endregion

    #region Unity
    private void Awake()
    {
        _soundPlayer = AudioUtils.GetSoundFxPlayer();
        _spirokControl = FindObjectOfType<SpirokControl>();

        //Cache the plasma bolt.
        Transform trans = transform.Find("PlasmaBolt");
        if (trans != null)
            _plasmaBolt = trans.GetComponent<EnemyPlasmaBolt>();
    }

    #endregion

    #region Public Methods
    public IEnumerator Activate(float afterDelay, SpirokBeamPosition beamPosition)
    {
        yield return new WaitForSeconds(afterDelay);

        //Play activation sound.
        _soundPlayer.Play("BeamEngage");
        _beamPosition = beamPosition;

        Vector3 moveTo = new Vector3();
        float rotation = 0f;

        GameObject spirokBody = _spirokControl.Body;
        // extents.y is half the body's world-space bounding height, so the Top and Bottom offsets
        // land on its upper and lower edges.
        SpriteRenderer bodyRenderer = spirokBody.GetComponent<SpriteRenderer>();

        switch (_beamPosition)
        {
            case SpirokBeamPosition.Top:
                //Move to... above the body by it's height.
                moveTo = new Vector3(0, bodyRenderer.bounds.extents.y, 0);
                // Rotating 90 degrees about Z points the emitter up; the Bottom case uses 270 to
                // point it down.
                rotation = 90.0f;
                break;

            case SpirokBeamPosition.Bottom:
                //Move to... below the body by it's height.
                moveTo = new Vector3(0, -bodyRenderer.bounds.extents.y, 0);
                rotation = 270.0f;
                break;
        }

        transform.localRotation = Quaternion.Euler(new Vector3(0, 0, rotation));

        //Send the plasma beam to the target.
        transform.DOLocalMove(moveTo, 3.0f).OnComplete(() =>
        {
            _plasmaBolt.Activate();
        });
    }
    #endregion
}
