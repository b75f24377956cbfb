/*
 * Builds the Splash scene: fade-out and fade-in images, a logo scaler and inactive particles under
 * a Canvas, all handed to the splash component. The controllers and scaler are added disabled, so
 * none of them runs from the start. The testing pair and a tagged main camera follow.
 */
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

// The Splash scene: the splash timeline with its fades, scaler and particles, and the singleton pair.
public static class SplashScene
{
    public static void Build()
    {
        Transform canvas = Obj("Canvas").transform;
        GameObject fadeOut = Obj("FadeOut", canvas);
        Add<Image>(fadeOut);
        FadeOutController fadeOutCtl = Add<FadeOutController>(fadeOut, c => c.enabled = false);
        GameObject fadeIn = Obj("FadeIn", canvas);
        // The fade-in image starts as fully transparent black.
        Add<Image>(fadeIn, i => i.color = new Color(0, 0, 0, 0));
        FadeInController fadeInCtl = Add<FadeInController>(fadeIn, c => c.enabled = false);
        TweenScale scaler = Add<TweenScale>(Obj("Logo", canvas), t => t.enabled = false);
        GameObject particles = Obj("Particles", canvas, false);
        // splash gets references to the objects created above, so they must be built before this
        // call.
        Add<splash>(Obj("Splash", canvas), s =>
        {
            s.fadeOut = fadeOutCtl;
            s.fadeIn = fadeInCtl;
            s.scaler = scaler;
            s.particles = particles;
        });

        // testing_gameCnotroller must wake before testing2 starts.
        Add<testing_gameCnotroller>(Obj("TestingController"));
        Add<testing2>(Obj("Testing2"));

        GameObject cam = Obj("Main Camera");
        // The MainCamera tag is the one Camera.main looks for.
        cam.tag = "MainCamera";
        Add<Camera>(cam);
    }
}
