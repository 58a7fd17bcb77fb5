/*
 * Runs scenes through Play and Engine and checks the game's components by the engine log,
 * transforms and labels after stepped frames: a fetched icon with its fallback, touch gestures,
 * raycast hits filtered by layer, the on-screen debug text, and NGUI and tk2d sprite helpers. In
 * the Touch scene a screen point maps to world by subtracting x 240 and y 400, so a touch at (340,
 * 400) lands at world x 100.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ObveZa.Basic.Tag;
using ObveZa.MonoBehaviour.More;
using ObveZa.MonoBehaviour.Ray;
using ObveZa.MonoBehaviour.Touch;
using ObveZa.Scene.QuestMain;
using ObveZa.TK2D.Sprite;
using UnityEngine;
using Xunit;

public class ComponentTests
{
    [Fact]
    public void IconManagerShowsDefaultIconUntilFetchedThenClickOpensFetchedLink()
    {
        Play.Boot();
        // The scene loads asynchronously, so a frame passes before its objects are looked up.
        Application.LoadLevelAsync("IconManager");
        Engine.Frame();
        IconManager more = Play.Get<IconManager>("More");
        Material material = more.GetComponent<MeshRenderer>().material;
        Assert.Same(more.defaultIcon, material.mainTexture);
        Engine.Wait();
        Assert.Same(more.icon, material.mainTexture);
        Assert.NotSame(more.defaultIcon, more.icon);
        Engine.TakeLog();
        Engine.Send(more.gameObject, "OnClick");
        // The number in the icon's url path becomes the app number of the link, so
        // .../Icon_12/url.txt opens .../apps/12.
        string id = Regex.Match(more.Url, @"/Icon_(\d+)/url\.txt$").Groups[1].Value;
        Assert.Equal(new[] { "Application.OpenURL(http://more.example/apps/" + id + ")" }, Engine.TakeLog());
        Assert.Equal(0, Engine.Exceptions);
    }

    [Fact]
    public void IconManagerKeepsDefaultIconAndOpensDefaultWhenFetchFails()
    {
        Play.Boot();
        // The registered scene disables IconManager so its Url can be replaced with a missing one
        // before it is enabled.
        Engine.RegisterScene("IconManager", () =>
        {
            Scenes.IconManagerScene();
            Engine.Objects.Single(go => go.name == "More").GetComponent<IconManager>().enabled = false;
        });
        Play.Open("IconManager");
        IconManager more = Play.Get<IconManager>("More");
        more.Url = "http://img.more.example/missing/url.txt";
        more.enabled = true;
        Engine.Wait();
        // A failed fetch leaves Failure mode, the default texture and a click that opens
        // IconManager.Default.
        Assert.Equal(IconManager.Mode.Failure, more.mode);
        Assert.Same(more.defaultIcon, more.GetComponent<MeshRenderer>().material.mainTexture);
        Engine.TakeLog();
        Engine.Send(more.gameObject, "OnClick");
        Assert.Equal(new[] { "Application.OpenURL(" + IconManager.Default + ")" }, Engine.TakeLog());
    }

    private static void Hold(TouchPhase phase, params float[] xs)
    {
        // Every finger sits at screen y 400 with the same phase, and one frame runs so components
        // see them.
        Input.SetTouches(xs.Select(x => new Touch(new Vector2(x, 400), phase)).ToArray());
        Engine.Frame();
    }

    [Fact]
    public void TouchEventCallsTapLongPressMoveAndSwipe()
    {
        Play.Boot();
        Play.Open("Touch");
        Engine.TakeLog();
        // Screen (340, 400) is world (100, 0); -0.5 is the z the tap reports.
        Engine.Tap(new Vector2(340, 400));
        Assert.Equal(new[] { "TouchEvent Tap at (100.0, 0.0, -0.5)" }, Engine.TakeLog());
        Engine.Frame();
        // A frame after the tap the mode is back to None.
        Assert.Equal(TouchEvent.Mode.None, TouchEvent.GetMode());

        // Holding still for two steps logs a long press each step, and lifting logs a tap.
        Engine.Drag(new Vector2(340, 400), new Vector2(340, 400), 2);
        Assert.Equal(new[] { "TouchEvent LongPress", "TouchEvent LongPress", "TouchEvent Tap at (100.0, 0.0, -0.5)" }, Engine.TakeLog());
        // 20 px over two steps moves 10 per step.
        Engine.Drag(new Vector2(340, 400), new Vector2(360, 400), 2);
        Assert.Equal(new[] { "TouchEvent Move (10.0, 0.0, 0.0)", "TouchEvent Move (10.0, 0.0, 0.0)" }, Engine.TakeLog());
        Assert.Equal(TouchEvent.Mode.Move, TouchEvent.GetMode());

        // A two-finger swipe gives GetMove x 140 - 340 = -200, and the swipe length 200 is logged
        // twice.
        Engine.Fingers(new Vector2(140, 400), new Vector2(340, 400), 1);
        Assert.Equal(TouchEvent.Mode.Swipe, TouchEvent.GetMode());
        Assert.Equal(new Vector3(-200, 0, 0), TouchEvent.GetMove());
        Assert.Equal(new[] { "TouchEvent Swipe 200", "TouchEvent Swipe 200" }, Engine.TakeLog());
        Assert.Equal(0, Engine.Exceptions);
    }

    [Fact]
    public void FlickMakesOffsetParentThatFollowsFingerAtItsSpeed()
    {
        Play.Boot();
        Play.Open("Touch");
        GameObject block = Play.Find("Block");
        // A 30 px drag in y over one step puts the block under an object named Offset.
        Engine.Drag(new Vector2(140, 400), new Vector2(140, 430), 1);
        Assert.Equal("Offset", block.transform.parent.name);
        // From the frame after the finger moved, the block goes a sixth of the way to it each frame (speed 10, 1/60 s).
        Assert.Equal(30f / 6, block.transform.position.y, 3);
        // After 60 frames the 25 left after the first step has shrunk by 5/6 each frame to well
        // under 0.01, so y reads 30.
        Engine.Frames(60);
        Assert.Equal(30f, block.transform.position.y, 2);
        // The sideways drag leaves the block at y 30 and x -100, the world x of screen 140.
        Engine.Drag(new Vector2(140, 430), new Vector2(340, 430), 1);
        Engine.Frames(60);
        Assert.Equal(30f, block.transform.position.y, 3);
        Assert.Equal(-100f, block.transform.position.x, 3);
    }

    [Fact]
    public void RaycastHitManagerMasksLayersAndCollectsHits()
    {
        Play.Boot();
        Play.Open("Touch");
        Collider block = Play.Get<BoxCollider>("Block"), water = Play.Get<BoxCollider>("WaterBlock");
        // A lone finger at 240 hits nothing.
        Hold(TouchPhase.Moved, 240);
        RaycastHitManager.GetRaycastHitCollectionAll();
        Assert.False(RaycastHitManager.IsHit);
        // Hits come one per finger in finger order, a miss giving a hit with a null collider:
        // block at 140, nothing at 240, water at 340.
        Hold(TouchPhase.Moved, 140, 240, 340);
        Assert.True(RaycastHitManager.IsHit);
        Assert.Same(block, RaycastHitManager.GetRaycastHitFirst().collider);
        Assert.Equal(new[] { block, null, water }, RaycastHitManager.GetRaycastHitCollectionAll().Select(h => h.collider));
        // GetRaycastHitCollection keeps only the hits on the given collider.
        Assert.Same(water, RaycastHitManager.GetRaycastHitCollection(water)[0].collider);
        Assert.Equal(1, RaycastHitManager.Instance.Count);
        Assert.Equal(new[] { block, null, water }, RaycastHitManager.GetRaycastHitCollectionAll().Select(h => h.collider));
        // Once both fingers have ended, the first hit has no collider.
        Hold(TouchPhase.Ended, 140);
        Hold(TouchPhase.Ended);
        Assert.Null(RaycastHitManager.GetRaycastHitFirst().collider);

        // A mask list limits hits to its layers: with Water alone, the block is no longer hit.
        RaycastHitManager.AddLayerMask(UserLayer.Water);
        Hold(TouchPhase.Moved, 140, 240, 340);
        Assert.Equal(new[] { null, null, water }, RaycastHitManager.GetRaycastHitCollectionAll().Select(h => h.collider));
        // ResetLayerMask with a layer replaces the list rather than adding to it, so Water drops
        // out and only the block is hit.
        RaycastHitManager.ResetLayerMask(UserLayer.Default);
        Hold(TouchPhase.Moved, 140, 240, 340);
        Assert.Equal(new[] { block, null, null }, RaycastHitManager.GetRaycastHitCollectionAll().Select(h => h.collider));
        // With no layer, both blocks are hit again.
        RaycastHitManager.ResetLayerMask();
        Hold(TouchPhase.Moved, 140, 240, 340);
        Assert.Equal(new[] { block, null, water }, RaycastHitManager.GetRaycastHitCollectionAll().Select(h => h.collider));
        // Assigning layerMask directly works like AddLayerMask after a reset.
        RaycastHitManager.Instance.layerMask = new List<UserLayer> { UserLayer.Water };
        Hold(TouchPhase.Moved, 140, 240, 340);
        Assert.Equal(new[] { null, null, water }, RaycastHitManager.GetRaycastHitCollectionAll().Select(h => h.collider));
    }

    [Fact]
    public void DrawViewShowsMemoryFpsAndLast30LogLinesWithTheirType()
    {
        Play.Boot();
        Play.Open("DrawView");
        for (int i = 0; i < 30; i++)
        {
            Debug.Log("line " + i);
        }
        Application.LoadLevelAsync("Nowhere");
        Engine.Frames(40);
        string[] lines = Play.Get<GUIText>("Debug/Text").text.Split('\n');
        Assert.Matches(@"^Memory : \d+ / " + SystemInfo.systemMemorySize + " MB$", lines[0]);
        Assert.InRange(float.Parse(lines[1].Substring("FPS : ".Length), System.Globalization.CultureInfo.InvariantCulture), 59.9f, 60.1f);
        // The text ends with a newline, so splitting it leaves a last empty string.
        IEnumerable<string> logs = Enumerable.Range(1, 29).Select(i => "Log : line " + i)
            .Append("Error : Level 'Nowhere' couldn't be loaded because it has not been added to the build settings.").Append("");
        Assert.Equal(logs, lines.Skip(2));
    }

    [Fact]
    public void SpritesSceneDrawsDigitsAndScalesTk2dSprites()
    {
        Play.Boot();
        Play.Open("Sprites");
        List<UISprite> digits = Play.Get<ImageNumber>("Number").sprite;
        // Digits fill the sprites from the ones digit up: the scene's number 305 shows 5, 0, 3,
        // and the fourth sprite is disabled.
        Assert.Equal(new[] { "number_5", "number_0", "number_3" }, digits.Take(3).Select(s => s.spriteName));
        Assert.All(digits.Take(3), s => Assert.Equal(new Vector3(256, 256, 1), s.transform.localScale));
        Assert.Equal(new[] { true, true, true, false }, digits.Select(s => s.enabled));
        Assert.Equal(new Vector2(200, 100), Play.Get<tk2dSlicedSprite>("Sliced").dimensions);
        tk2dBaseSprite root = Play.Get<tk2dBaseSprite>("Root");
        Assert.Equal(new Vector3(1 / 64f, 1 / 32f, 1), root.scale);
        Assert.Equal(new Vector3(64, 32, 1), root.transform.localScale);
    }

    private static UIAtlas Atlas(params string[] names)
    {
        UIAtlas atlas = new GameObject("Atlas").AddComponent<UIAtlas>();
        atlas.spriteList.AddRange(names.Select(n => new UIAtlas.Sprite { name = n }));
        return atlas;
    }

    [Fact]
    public void SpriteHelpersTakeFirstHoldingAtlasAndScaleOnlyWhenAsked()
    {
        Play.Boot();
        Play.Open("Sprites");
        UIAtlas eggs = Atlas("egg"), both = Atlas("egg", "crack");
        // GetAtlas returns the first atlas, in argument order, that lists the name, skipping null;
        // with no match or no atlases it gives null.
        Assert.Same(eggs, ObveZa.NGUI.Atlas.GetAtlas("egg", eggs, both));
        Assert.Same(both, ObveZa.NGUI.Atlas.GetAtlas("crack", null, eggs, both));
        Assert.Null(ObveZa.NGUI.Atlas.GetAtlas("none", eggs, both));
        Assert.Null(ObveZa.NGUI.Atlas.GetAtlas("egg"));
        UISprite sprite = new GameObject("Sprite").AddComponent<UISprite>();
        // GetSprite sets the holding atlas and the sprite name and returns the sprite; an empty or
        // unknown name gives null, and sprite.atlas is still both afterwards.
        Assert.Same(sprite, ObveZa.NGUI.Sprite.GetSprite(sprite, "crack", eggs, both));
        Assert.Same(both, sprite.atlas);
        Assert.Equal("crack", sprite.spriteName);
        Assert.Null(ObveZa.NGUI.Sprite.GetSprite(sprite, "", eggs, both));
        Assert.Null(ObveZa.NGUI.Sprite.GetSprite(sprite, "none", eggs, both));
        Assert.Same(both, sprite.atlas);

        ImageNumber number = Play.Get<ImageNumber>("Number");
        // 123456 has six digits but only four sprites, filled ones first: 6, 5, 4, 3.
        number.number = 123456;
        Engine.Frame();
        Assert.Equal(new[] { "number_6", "number_5", "number_4", "number_3" }, number.sprite.Select(s => s.spriteName));
        // A one-digit number enables only sprite[0].
        number.number = 7;
        Engine.Frame();
        Assert.Equal(new[] { true, false, false, false }, number.sprite.Select(s => s.enabled));
        Assert.Equal("number_7", number.sprite[0].spriteName);

        // DimentionScale and RootScale added by hand act on the next frame: the sliced sprite
        // becomes 50 x 50, and the root takes the 1/64 x 1/32 scale while its transform stays at
        // 1.
        GameObject sliced = new GameObject("Sliced2");
        sliced.transform.localScale = new Vector3(200, 100, 1);
        sliced.AddComponent<tk2dSlicedSprite>();
        sliced.AddComponent<DimentionScale>();
        tk2dBaseSprite root = new GameObject("Root2").AddComponent<tk2dBaseSprite>();
        root.Collection = Play.Get<tk2dBaseSprite>("Root").Collection;
        root.gameObject.AddComponent<RootScale>();
        Engine.Frame();
        Assert.Equal(new Vector2(50, 50), sliced.GetComponent<tk2dSlicedSprite>().dimensions);
        Assert.Equal(new Vector3(1 / 64f, 1 / 32f, 1), root.scale);
        Assert.Equal(Vector3.one, root.transform.localScale);
    }
}
