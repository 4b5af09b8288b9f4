/*
 * Shows a door as opened by swapping its SpriteRenderer's sprite for OpenSprite.
 */
using UnityEngine;

public class SpiderDoor : MonoBehaviour
{
    public Sprite OpenSprite;
    SpriteRenderer _spriteRenderer;


    private void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void OpenDoor()
    {
        // With no OpenSprite assigned, the current sprite stays as it is.
        if (OpenSprite == null)
            return;

        _spriteRenderer.sprite = OpenSprite;
    }

}
