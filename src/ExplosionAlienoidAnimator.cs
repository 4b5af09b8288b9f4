using UnityEngine;

public class ExplosionAlienoidAnimator : ExplosionEffect {

    public override void Animate()
    {
        base.Animate();      
    }

    public override void Colourize(Color newColour)
    {
        base.Colourize(newColour);

    }

    //animator callback
    public void Animator_Done()
    {
        // Destroys the effect when the animation reaches the event that calls this.
        Destroy(gameObject);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
