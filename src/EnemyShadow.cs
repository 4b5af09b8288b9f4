using UnityEngine;

// An enemy's shadow sprite, flipped with the enemy.
public class EnemyShadow : MonoBehaviour
{
    public bool flipX
    {
        set
        {
            SpriteRenderer shadow = GetComponent<SpriteRenderer>();
            if (shadow != null)
            {
                shadow.flipX = value;
            }
        }
    }
}
