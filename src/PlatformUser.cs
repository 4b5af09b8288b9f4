// A player signed in to the platform.
public class PlatformUser
{
    private readonly string _name;

    public PlatformUser(int id, string name)
    {
        Id = id;
        _name = name;
    }

    public int Id { get; }

    public string GameDisplayName()
    {
        return _name;
    }
}
