// The online egg quest, and the rules it rests on. The server's eggs are shared by every test of
// a run, so counts are read before and checked relative to that.
using System.Linq;
using System.Text.RegularExpressions;
using ObveZa.Scene.Main;
using ObveZa.Scene.QuestList;
using ObveZa.Scene.QuestMain;
using UnityEngine;
using Xunit;
using Prefs = PreviewLabs.PlayerPrefs;

/// <summary>
/// Eggs are opened either through the quest list or by setting the static current quest and loading
/// QuestMain. EggManager.Init with a built status drives the screen without a server reply.
/// </summary>
public class QuestMainTests
{
    /// <summary>
    /// A screen point on the egg. A tap elsewhere, such as at y 150, is not counted.
    /// </summary>
    static readonly Vector2 EggPoint = new Vector2(240, 400);

    static void OpenEgg(int id)
    {
        // The static id is read when QuestMain loads, so it must be set before Open.
        QuestMainManager.CurrentQuest = id;
        Play.Open("QuestMain");
    }

    static EggManager Egg() { return Play.Get<EggManager>("UI/Egg"); }

    /// <summary>The number the counter's digits draw.</summary>
    static int Shown(EggManager egg) { return egg.eggCounter.imageNumber.number; }

    static string[] Comments(EggManager egg) { return egg.comment.commentCollection.Select(c => c.label.text).ToArray(); }

    static void WaitForComments(EggManager egg)
    {
        // Plays up to 3000 frames until every comment slot is empty, so later checks start with no
        // comments scrolling.
        for (int i = 0; i < 3000 && Comments(egg).Any(t => t != string.Empty); i++)
        {
            Engine.Frame();
        }
    }

    /// <summary>An egg status as the server's reply would carry it, for dragon 5.</summary>
    static EggStatus Status(int count, int last, int state = 1, params string[] comments)
    {
        // Only the fields the egg screen reads are filled. A null text gives a null countdown
        // entry.
        return new EggStatus
        {
            eggCount = count, lastEggCount = last, eggCountMax = 1000, eggState01 = state, status = true,
            imageName01 = "dragon_5_1", imageName02 = "dragon_5_2", imageName03 = "dragon_5",
            countDownList = comments.Select(t => t == null ? null : new EggStatus.CountDown { userText = t }).ToArray(),
        };
    }

    [Fact]
    public void EggQuestCountsTapsSendsThemAndRunsTheCounterDown()
    {
        Play.Boot();
        Play.Open("QuestList");
        Index row = Play.All("Index").Select(go => go.GetComponent<Index>()).First(i => i.id == 2);
        // Takes the first run of digits in the row's text, e.g. あと1234回 gives 1234.
        int count = int.Parse(Regex.Match(row.count.text, @"\d+").Value);
        Engine.Send(row.gameObject, "OnClickQuest");
        Engine.Wait();
        Assert.Equal("QuestMain", Application.loadedLevelName);
        EggManager egg = Egg();
        Assert.Equal(count, Shown(egg));
        Assert.Equal("dragon_5_1", egg.eggSprite.spriteName);
        Assert.Equal("piece_5_3", egg.piece3.renderer.material.mainTexture.name);
        // eggCountMax 5000 and four cracks: one more crack for each 1000 under 4000 left.
        Assert.Equal(System.Math.Max(0, 4 - count / 1000), egg.crack.Count(c => c.gameObject.activeSelf));
        Assert.Equal((int)ObveZa.Scene.CollectionList.CollectionManager.ReleaseStateus.Appearance, Prefs.GetInt("dragon_5", 0));

        WaitForComments(egg);
        int total = SaveAndLoad.totalAttackCount;
        UILabel attack = Play.Get<UILabel>("UI/AttackButton/Label");
        // Two taps on the egg count, the one at y 150 misses, and the third on the egg counts.
        // Label, saved attack count and total each rise by exactly 3.
        Engine.Tap(EggPoint);
        Engine.Tap(EggPoint);
        Engine.Tap(new Vector2(240, 150));
        Engine.Tap(EggPoint);
        Assert.Equal("3", attack.text);
        Assert.Equal(3, SaveAndLoad.GetUserData().attackCount);
        Assert.Equal(total + 3, SaveAndLoad.totalAttackCount);

        // A tap that ends while the request is out is kept for the next one.
        Input.SetTouches(new Touch(EggPoint, TouchPhase.Began));
        Engine.Frame();
        // The attack is sent between the touch's start and its end, so the tap ends while the
        // request is out.
        Engine.Send(attack.transform.parent.gameObject, "OnClick");
        Input.SetTouches(new Touch(EggPoint, TouchPhase.Ended));
        Engine.Frame();
        Input.SetTouches();
        Engine.Wait();
        // The server took the three, the held tap becomes the next attack count of 1, and the
        // newest comment reports 3 taps and has begun scrolling left.
        Assert.Equal(count - 3, Shown(egg));
        Assert.Equal("1", attack.text);
        Assert.Equal(1, SaveAndLoad.GetUserData().attackCount);
        Assert.EndsWith("さんが3回たたきました", Comments(egg)[0]);
        Assert.True(egg.comment.commentCollection[0].transform.position.x < 240);

        Engine.TakeLog();
        Engine.Send(Play.Find("UI/Footer/EggUpdateButton"), "OnClick");
        Engine.Wait();
        // Update reloads this egg by id and keeps the counter at the server's value.
        Assert.Contains(Engine.TakeLog(), line => line.EndsWith("/egg/loadEggStatusByIdVer2"));
        Assert.Equal(count - 3, Shown(egg));

        Engine.Send(Play.Find("UI/RankingButton"), "OnClick");
        Engine.Wait();
        Assert.Equal("RankingCategory", Application.loadedLevelName);
        Assert.Equal(0, Engine.Exceptions);
    }

    [Fact]
    public void CracksFollowTheDisplayedCount()
    {
        Play.Boot();
        OpenEgg(2);
        EggManager egg = Egg();
        // eggCountMax 1000 and four cracks: the first 4 - count / 200 show.
        int[][] cases = { new[] { 999, 0 }, new[] { 800, 0 }, new[] { 799, 1 }, new[] { 450, 2 }, new[] { 200, 3 }, new[] { 199, 4 }, new[] { 1, 4 }, new[] { 500, 2 } };
        foreach (int[] c in cases)
        {
            // Equal count and last show the count at once, and two frames let the cracks follow.
            // For 450, 4 - 450 / 200 = 2 cracks. For 999 it is 0, and for 199 it is 4.
            egg.Init(Status(c[0], c[0]));
            Engine.Frames(2);
            Assert.Equal(Enumerable.Range(0, 4).Select(i => i < c[1]), egg.crack.Select(s => s.gameObject.activeSelf));
        }
        // With egg state 0, no cracks show even at 199.
        egg.Init(Status(199, 199, state: 0));
        Engine.Frames(2);
        Assert.DoesNotContain(egg.crack, s => s.gameObject.activeSelf);
    }

    [Fact]
    public void CommentsFillFreeSlotsFromTheNewestEntryAndScrollAway()
    {
        Play.Boot();
        OpenEgg(2);
        EggManager egg = Egg();
        WaitForComments(egg);
        // Free slots take the newest entry first, so a, b, c fill as c, b, a. The next list skips
        // null and empty texts and fills f, e until all five are taken, leaving d out.
        egg.Init(Status(500, 500, 1, "a", "b", "c"));
        egg.Init(Status(500, 500, 1, "d", null, "e", "", "f"));
        Assert.Equal(new[] { "c", "b", "a", "f", "e" }, Comments(egg));
        // With all five slots busy, g is dropped.
        egg.Init(Status(500, 500, 1, "g"));
        Assert.Equal(new[] { "c", "b", "a", "f", "e" }, Comments(egg));
        Assert.Equal(5, egg.comment.commentCount);

        // One frame starts only the first slot moving. Once all have scrolled off, the count is
        // back to zero and each slot is back at x 240.
        Engine.Frame();
        Assert.Equal(new[] { true, false, false, false, false }, egg.comment.commentCollection.Select(c => c.isMove));
        WaitForComments(egg);
        Assert.Equal(0, egg.comment.commentCount);
        Assert.All(egg.comment.commentCollection, c => Assert.Equal(240, c.transform.position.x));
    }

    [Fact]
    public void CounterRunsDownATapSnapsItAndTheButtonCountsEveryTap()
    {
        Play.Boot();
        OpenEgg(2);
        EggManager egg = Egg();
        GameObject pieces = egg.eggCounter.pieceParticles;
        // Count 900 with last 1000 starts the display at 999 and runs it down 8 a frame with the
        // piece particles on. After 12 more frames it shows 999 - 96 = 903, and the next frame
        // stops at 900.
        egg.Init(Status(900, 1000));
        Engine.Frame();
        Assert.Equal(999, Shown(egg));
        Assert.True(pieces.activeSelf);
        Engine.Frames(12);
        Assert.Equal(999 - 8 * 12, Shown(egg));
        // While running, the egg is offset by 10 and the number stays at x 0.
        Assert.Equal((10f, 0f), (Play.Find("UI/Egg").transform.localPosition.x, Play.Find("UI/CounterRoot/Counter/Number").transform.localPosition.x));
        Engine.Frame();
        Assert.Equal(900, Shown(egg));
        Engine.Frames(10);
        Assert.Equal(900, Shown(egg));
        Assert.False(pieces.activeSelf);
        Assert.Equal(Vector3.zero, egg.eggCounter.eggObject.transform.localPosition);

        // After three frames the display shows 983. Each tap snaps it to the target 5 and adds one
        // to the button's count.
        egg.Init(Status(5, 1000));
        Engine.Frames(3);
        Assert.Equal(999 - 8 * 2, Shown(egg));
        for (int i = 0; i < 6; i++)
        {
            Engine.Tap(EggPoint);
            Assert.Equal(5, Shown(egg));
        }
        Assert.Equal("6", Play.Get<UILabel>("UI/AttackButton/Label").text);

        // A counter without its digits must not throw on a frame.
        egg.eggCounter.imageNumber = null;
        Engine.Frame();
        Assert.Equal(0, Engine.Exceptions);
    }

    [Fact]
    public void ClearLayoutComesOnceTheCountIsUsedUp()
    {
        Play.Boot();
        OpenEgg(1);
        Engine.Frames(5);
        AssertClear(Egg(), "dragon_1");

        OpenEgg(3);
        EggManager egg = Egg();
        // Egg 3 hatches once a run: whichever test comes first sends its full remaining count.
        int left = egg.eggCount;
        if (left > 0)
        {
            // Before hatching, dragon 2's prefs value is Appearance.
            Assert.Equal((int)ObveZa.Scene.CollectionList.CollectionManager.ReleaseStateus.Appearance, Prefs.GetInt("dragon_2", 0));
            for (int i = 0; i < left; i++)
            {
                Engine.Tap(EggPoint);
            }
            Engine.Send(Play.Find("UI/AttackButton"), "OnClick");
            // Plays up to 600 frames, sleeping 2 ms before each, until the egg's attack count is
            // back to 0.
            for (int i = 0; i < 600 && egg.attackCount > 0; i++)
            {
                System.Threading.Thread.Sleep(2);
                Engine.Frame();
            }
            // The server's count is 0, but the clear waits for the counter to run down to it.
            Engine.Frame();
            // From 10 taps up, the counter is still showing one frame after the reply.
            Assert.True(left < 10 || egg.clearStatus.eggCounter.activeSelf);
            Engine.Wait();
            AssertClear(egg, "dragon_2");
        }
        // Reopening a hatched egg goes straight to the clear layout.
        OpenEgg(3);
        AssertClear(Egg(), "dragon_2");

        Assert.Equal(0, Engine.Exceptions);
    }

    [Fact]
    public void AFailedCountDownGoesBackToTheQuestListOnTheDialogsOk()
    {
        Play.Boot();
        OpenEgg(2);
        Engine.Tap(EggPoint);
        // Switching to an unknown id makes the attack's count-down request fail.
        QuestMainManager.CurrentQuest = 99; // an egg the server no longer knows
        com.obveza.unityplugin.DialogManager.Dialogs.Clear();
        Engine.Send(Play.Find("UI/AttackButton"), "OnClick");
        Engine.Wait();
        Assert.Equal("QuestMain", Application.loadedLevelName);
        // The failure stays on QuestMain with a single error dialog, and its positive button
        // returns to QuestList.
        Assert.Equal("通信エラー", com.obveza.unityplugin.DialogManager.Dialogs.Single().title);
        Assert.True(com.obveza.unityplugin.DialogManager.Press("positive"));
        Engine.Wait();
        Assert.Equal("QuestList", Application.loadedLevelName);
    }

    static void AssertClear(EggManager egg, string dragon)
    {
        // The clear layout shows clear, hides the counter, button, footer, crack and pieces, uses
        // the hatched _2 sprite, and stores Clear for the dragon.
        Assert.True(egg.clearStatus.clear.activeSelf);
        Assert.All(new[] { egg.clearStatus.eggCounter, egg.clearStatus.attackButton, egg.clearStatus.footer, egg.clearStatus.crack, egg.clearStatus.piece }, go => Assert.False(go.activeSelf));
        Assert.Equal(dragon + "_2", egg.eggSprite.spriteName);
        Assert.Equal((int)ObveZa.Scene.CollectionList.CollectionManager.ReleaseStateus.Clear, Prefs.GetInt(dragon, 0));
    }
}
