// A ground cannon a Spinner sits on.
public interface ICannon
{
    bool IsDestroyed { get; }
}
