// Tags an enemy or droid with the viewer who spawned it in a mixer game.
public interface IMixerTaggable
{
    HyperSentinel.Mixer.MixerPlayerStat PlayerStat { get; set; }
}
