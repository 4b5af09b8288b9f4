/*
 * Loads the English table into a new LocalizationManager and checks lookups of a known and an
 * unknown key, and that setting a locale that was never loaded keeps the current one. Parallel
 * test runs are turned off for the whole assembly, because the tests share static host and
 * settings state.
 */
using HyperSentinel.Localization;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LocalizationTests
{
    [Fact]
    public void LoadsEnglishAndMarksUnknownKeys()
    {
        var manager = new LocalizationManager();
        manager.LoadLocalizedText("en-gb");

        Assert.Equal("guardian detected", manager.Value("GuardianDetected"));
        // An unknown key comes back wrapped in exclamation marks rather than empty.
        Assert.Equal("!nosuchkey!", manager.Value("nosuchkey"));
    }

    [Fact]
    public void UnloadedLocaleKeepsTheCurrentOne()
    {
        var manager = new LocalizationManager();
        manager.LoadLocalizedText("en-gb");
        manager.CurrentLocale = "fr";

        Assert.Equal("en-gb", manager.CurrentLocale);
        Assert.Equal("hi", manager.Value("hi"));
    }
}
