/*
 * Drives SceneManager one engine frame at a time and records the fade cover's alpha, whether its
 * parent object is active, and the loaded level on each frame. The first test checks a FadeInOut
 * change, then two SceneBack steps against the scene history. The second checks the FadeOut and
 * FadeIn effects, the explicit FadeOut() call, and a change asked while the cover is still fading
 * out.
 */
using System.Collections.Generic;
using System.Linq;
using ObveZa.Scene.Main;
using UnityEngine;
using Xunit;
using Scene = ObveZa.Scene.Main.SceneManager.Scene;
using Effect = ObveZa.Scene.Main.SceneManager.Effect;

public class SceneTests
{
    /// <summary>What the fade shows each frame until nothing is in flight: cover alpha, cover active, loaded scene.</summary>
    private static List<(float alpha, bool active, string scene)> Frames()
    {
        SceneManager.Fade fade = SceneManager.Instance.fade;
        var frames = new List<(float, bool, string)>();
        // The loop stops after 60 frames in a row with Engine.Busy false, or at 1000 frames. Any
        // busy frame resets idle to 0, so the trailing frames show the settled state and
        // frames.Last() is where the fade ended.
        for (int idle = 0; idle < 60 && frames.Count < 1000; idle = Engine.Busy ? 0 : idle + 1)
        {
            Engine.Frame();
            frames.Add((fade.sprite.alpha, fade.parent.activeSelf, Application.loadedLevelName));
        }
        return frames;
    }

    /// <summary>
    /// Entries come newest first and empty slots read Scene.None. After Title, QuestList and
    /// Collection, as asserted below, it reads QuestList, Title, None.
    /// </summary>
    private static Scene[] History() { return SceneManager.Instance.sceneOperation.sceneHistory.Take(3).ToArray(); }

    [Fact]
    public void FadeInOutChangeLoadsUnderTheCoverAndBackReturnsWithTheHistoryAsItWas()
    {
        Play.Boot();
        SceneManager.SceneChange(Scene.Title, Effect.FadeInOut);
        var frames = Frames();
        int loaded = frames.FindIndex(f => f.scene == "Title");
        Assert.True(loaded > 20, "the cover fades in first");
        Assert.All(frames.Take(loaded), f => Assert.True(f.active));
        Assert.Equal(1f, frames[loaded - 1].alpha);
        // Alpha must never drop while the cover rises before the load, and never rise once the
        // scene has loaded.
        Assert.True(frames.Take(loaded).Zip(frames.Skip(1).Take(loaded - 2), (a, b) => a.alpha <= b.alpha).All(up => up));
        Assert.True(frames.Skip(loaded).Zip(frames.Skip(loaded + 1), (a, b) => a.alpha >= b.alpha).All(down => down));
        Assert.Equal((0f, false, "Title"), frames.Last());

        Play.Open("QuestList");
        Play.Open("Collection");
        Assert.Equal(new[] { Scene.QuestList, Scene.Title, Scene.None }, History());
        // Each SceneBack loads the newest history entry and removes it, shifting the rest up.
        SceneManager.SceneBack(Effect.FadeInOut);
        Engine.Wait();
        Assert.Equal("QuestList", Application.loadedLevelName);
        Assert.Equal(new[] { Scene.Title, Scene.None, Scene.None }, History());
        SceneManager.SceneBack(Effect.FadeInOut);
        Engine.Wait();
        Assert.Equal("Title", Application.loadedLevelName);
        // With nothing left in the history, SceneBack returns null.
        Assert.Null(SceneManager.SceneBack(Effect.FadeInOut));
        Assert.Equal(0, Engine.Exceptions);
    }

    [Fact]
    public void FadeOutAndFadeInEffectsAndAChangeAskedDuringAFadeOut()
    {
        Play.Boot();
        // FadeOut: the cover is up at once, the scene loads without a fade-in, then the cover fades out.
        SceneManager.SceneChange(Scene.Title, Effect.FadeOut);
        var frames = Frames();
        // FadeOut shows the cover at full alpha on the first frame while Main is still loaded, and
        // Title is loaded by the next frame.
        Assert.Equal((1f, true, "Main"), frames[0]);
        Assert.Equal("Title", frames[1].scene);
        Assert.Equal((0f, false, "Title"), frames.Last());

        // FadeIn: the cover rises, the scene loads under it, and it stays until FadeOut() fades it away.
        SceneManager.SceneChange(Scene.Collection, Effect.FadeIn);
        frames = Frames();
        int loaded = frames.FindIndex(f => f.scene == "Collection");
        Assert.True(loaded > 20 && frames[loaded - 1].alpha > 0.9f);
        Assert.All(frames.Skip(loaded), f => Assert.True(f.alpha > 0.9f && f.active));
        SceneManager.FadeOut();
        frames = Frames();
        Assert.True(frames[0].alpha > 0.9f && frames[0].active);
        Assert.Equal((0f, false, "Collection"), frames.Last());

        // A change asked while the cover fades out (a request failing fast does so) still loads.
        SceneManager.SceneChange(Scene.Title, Effect.FadeInOut);
        while (Application.loadedLevelName != "Title")
        {
            Engine.Frame();
        }
        // Ten more frames leave the cover partway through its fade-out, so the next change is
        // asked while it is still visible.
        Engine.Frames(10);
        Assert.True(SceneManager.Instance.fade.sprite.alpha < 1f && SceneManager.Instance.fade.parent.activeSelf);
        SceneManager.SceneChange(Scene.QuestList, Effect.FadeInOut);
        frames = Frames();
        Assert.Equal((0f, false, "QuestList"), frames.Last());
        // Each finished change, including the one asked mid-fade, pushed the scene it left: Title,
        // then Collection, then Title.
        Assert.Equal(new[] { Scene.Title, Scene.Collection, Scene.Title }, History());
    }
}
