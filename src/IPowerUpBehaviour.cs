// Starts a still pickup's animation.
public interface IPowerUpBehaviour
{
    void Animate();
}
