/*
 * Builds the intro scene: a tagged main camera and a canvas holding an IntroController, whose
 * text, image and eye children, timing values and sounds are wired here. Current is set before
 * anything is created, so it already refers to the scene being assembled.
 */
using DG.Tweening;
using UnityEngine;
using static SceneKit;

/// <summary>
/// The "Contra_Intro" scene: the story panel with its blinking eye.
/// </summary>
public class IntroScene
{
    public static IntroScene Current { get; private set; }

    public IntroController intro;

    public static IntroScene Build()
    {
        var scene = new IntroScene();
        Current = scene;
        Go<Camera>("Main Camera").gameObject.tag = "MainCamera";
        Transform canvas = Ui<Canvas>("Canvas").transform;
        IntroController intro = scene.intro = Ui<IntroController>("Intro", canvas);
        intro.text = Ui<DOTweenAnimation>("Text", canvas, false);
        intro.image = Ui<DOTweenAnimation>("Image", canvas, false);
        intro.eyeObj = Ui("Eye", canvas, false);
        intro.timeOut = 1.5f;
        intro.lengthAppear = 0.15f;
        intro.soundHit = Clip("hit");
        intro.soundAlert = Clip("alert");
        return scene;
    }
}
