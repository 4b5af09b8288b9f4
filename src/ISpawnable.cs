// What a GameObjectSpawner launches: Run places it and sets it moving.
public interface ISpawnable
{
    bool IsAvailable { get; }
    void Run();
}
