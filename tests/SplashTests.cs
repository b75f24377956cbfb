/*
 * Plays the Splash scene on the test host. After about 1 s the fade-out, scaler and particles
 * start; at about 6 s the fade-in runs and the particles stop. MainMenu, with its GameController,
 * loads about 2 s later. The two fades and the testing_gameCnotroller singleton pair are also
 * checked on their own.
 */
using UnityEngine;
using Xunit;

public class SplashTests : GameTest
{
    [Fact]
    public void SplashFadesThenLoadsTheMenu()
    {
        EngineHost.LoadSceneNow("Splash");
        var sp = Find<splash>();
        // Before 0.9 s nothing has started; 0.2 s later the fade-out, scaler and particles are all
        // on.
        EngineHost.Run(0.9f);
        Assert.False(sp.fadeOut.enabled);
        Assert.False(sp.particles.activeSelf);
        EngineHost.Run(0.2f);
        Assert.True(sp.fadeOut.enabled);
        Assert.True(sp.scaler.enabled);
        Assert.True(sp.particles.activeSelf);
        // At about 6.1 s the scene is still Splash with the fade-in running; MainMenu follows
        // within 2.1 s.
        EngineHost.Run(5f);
        Assert.True(sp.fadeIn.enabled);
        Assert.False(sp.particles.activeSelf);
        Assert.Equal("Splash", EngineHost.LoadedScene);
        EngineHost.Run(2.1f);
        Assert.Equal("MainMenu", EngineHost.LoadedScene);
        Assert.NotNull(Find<GameController>());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void FadesEndAndDisableThemselves()
    {
        EngineHost.LoadSceneNow("Splash");
        var fade = Find<splash>().fadeOut;
        EngineHost.Run(1.1f);
        // The fade-out is near opaque at 1.1 s and clear by 3.3 s, when it disables itself.
        Assert.Equal(1f, fade.GetComponent<UnityEngine.UI.Image>().color.a, 1);
        EngineHost.Run(2.2f);
        Assert.Equal(0f, fade.GetComponent<UnityEngine.UI.Image>().color.a);
        Assert.False(fade.enabled);

        // The fade-in ends opaque and, enabled again, starts over from clear.
        var fadeIn = Find<splash>().fadeIn;
        var image = fadeIn.GetComponent<UnityEngine.UI.Image>();
        fadeIn.enabled = true;
        // The fade-in reaches full opacity within 0.8 s and then disables itself.
        EngineHost.Run(0.8f);
        Assert.Equal(1f, image.color.a);
        Assert.False(fadeIn.enabled);
        fadeIn.enabled = true;
        EngineHost.Run(0.1f);
        Assert.True(image.color.a < 0.5f);
    }

    [Fact]
    public void SingletonPairKeepsTheFirstInstanceAndLogs()
    {
        EngineHost.LoadSceneNow("Splash");
        // The first instance logs both calls. A second Splash load logs deleted and keeps the
        // first instance alive as the only one.
        var first = testing_gameCnotroller.instance;
        EngineHost.Run(0.1f);
        Assert.Contains("printThisCall by instance", Log.ToString());
        Assert.Contains("printThiscall by new instance agian", Log.ToString());
        EngineHost.LoadSceneNow("Splash");
        EngineHost.Run(0.1f);
        Assert.Same(first, testing_gameCnotroller.instance);
        Assert.True(first);
        Assert.Contains("deleted", Log.ToString());
        Assert.Single(Object.FindObjectsOfType<testing_gameCnotroller>());
    }
}
