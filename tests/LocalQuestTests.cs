/*
 * Checks the offline quests kept in player prefs. Opening the list on fresh data builds and saves
 * five episodes, and later runs list only released episodes, newest first. Tapping and attacking
 * runs an episode's count down to a clear that releases the next one. The data must survive a
 * restart unchanged. Restart boots a new player but puts the previous prefs folder back, so each
 * test can read what the run before it saved.
 */
using System;
using System.Linq;
using ObveZa.Scene.LocalQuestList;
using UnityEngine;
using Xunit;

public class LocalQuestTests
{
    /// <summary>A new run of the player on the saved data of the last one: Boot, then back to its prefs folder, read again from the file.</summary>
    private static void Restart()
    {
        // Boot points the prefs at a new folder, so the old path is kept here and restored
        // afterwards.
        string dir = Environment.GetEnvironmentVariable("PLAYERPREFS_DIR");
        Play.Boot();
        Environment.SetEnvironmentVariable("PLAYERPREFS_DIR", dir);
    }

    private static string[] Rows()
    {
        return Play.All("Index").Select(row => row.GetComponent<ObveZa.Scene.LocalQuestList.Index>())
            .Select(row => row.title.text + " " + row.count.text).ToArray();
    }

    private static void OpenRow(int n)
    {
        Engine.Send(Play.All("Index")[n], "OnClickQuest");
        Engine.Wait();
        Assert.Equal("LocalQuestMain", Application.loadedLevelName);
    }

    private static void TapAndAttack(int taps)
    {
        for (int i = 0; i < taps; i++)
        {
            Engine.Tap(new Vector2(240, 400));
        }
        // The frame lets the taps register before the attack button sends them.
        Engine.Frame();
        Engine.Send(Play.Find("UI/AttackButton"), "OnClick");
    }

    [Fact]
    public void LocalQuestListMakesAndSavesFiveEpisodesThenListsReleasedOnesNewestFirst()
    {
        Play.Boot();
        Play.Open("LocalQuestList");
        // On fresh data only the first episode is released, with 300 to go.
        Assert.Equal(new[] { "エピソード１ あと300回" }, Rows());

        Restart();
        LocalQuestStage.EggList saved = LocalQuestStage.LoadLocalQuestData();
        Assert.Equal(5, saved.eggList.Length);
        // Episode 1 is cleared and episode 2 released, so both rows appear with the newer one
        // first.
        saved.eggList[0].eggCount = 0;
        saved.eggList[1].release = 1;
        LocalQuestStage.SaveLocalQuestData(saved);

        Restart();
        Play.Open("LocalQuestList");
        Assert.Equal(new[] { "エピソード２ あと1500回", "エピソード１ クリア!!" }, Rows());
        OpenRow(0);
        Assert.Equal("dragon_10_1", Play.Get<UISprite>("UI/Egg/EggSprite").spriteName);
        Assert.Equal(1500, Play.Get<ObveZa.Scene.QuestMain.ImageNumber>("UI/CounterRoot/Counter/Number").number);
        // With the button's egg manager removed, a played frame must still throw nothing.
        Play.Get<ObveZa.Scene.LocalQuestMain.AttackCountButton>("UI/AttackButton").eggManager = null;
        Engine.Frame();
        Assert.Equal(0, Engine.Exceptions);
    }

    [Fact]
    public void LocalQuestEggTapsAttackAndClearReleaseTheNextEpisodeAcrossARestart()
    {
        Play.Boot();
        Play.Open("LocalQuestList");
        OpenRow(0);
        ObveZa.Scene.QuestMain.ImageNumber number = Play.Get<ObveZa.Scene.QuestMain.ImageNumber>("UI/CounterRoot/Counter/Number");
        Assert.Equal(300, number.number);

        // Ten taps sent by the attack leave 290 to go, and the button label resets to 0.
        TapAndAttack(10);
        Engine.Frames(30);
        Assert.Equal(290, number.number);
        Assert.Equal("0", Play.Get<UILabel>("UI/AttackButton/Label").text);

        // 291 taps are more than the 290 left.
        for (int i = 0; i < 291; i++)
        {
            Engine.Tap(new Vector2(240, 400));
        }
        Engine.Frame();
        Assert.Equal("291", Play.Get<UILabel>("UI/AttackButton/Label").text);
        TapAndAttack(0);
        Engine.Frames(8);
        // Eight frames later the counter is still running down, while the egg shakes 10 to a side
        // and the number stays centered.
        Assert.InRange(number.number, 1, 289);
        Assert.Equal((10f, 0f), (Mathf.Abs(Play.Find("UI/Egg").transform.localPosition.x), number.transform.localPosition.x));
        Engine.Frames(60);
        Assert.NotNull(Play.Find("UI/Clear"));
        Assert.Null(Play.Find("UI/CounterRoot"));
        Assert.Equal("dragon_4_2", Play.Get<UISprite>("UI/Egg/EggSprite").spriteName);
        // The clear swaps to the hatched sprite and stores 2 for the dragon.
        Assert.Equal(2, PreviewLabs.PlayerPrefs.GetInt("dragon_4", 0));

        Play.Open("LocalQuestList");
        Restart();
        Play.Open("LocalQuestList");
        // After the restart, episode 2 is released with its full 1500 and episode 1 shows cleared.
        Assert.Equal(new[] { "エピソード２ あと1500回", "エピソード１ クリア!!" }, Rows());
        Assert.Equal(0, Engine.Exceptions);
    }

    [Fact]
    public void LocalQuestDataRoundTripsThroughPlayerPrefsAndTheLastEpisodeClearsWithoutANext()
    {
        Play.Boot();
        // Fresh prefs hold no quest data, so the load returns null.
        Assert.Null(LocalQuestStage.LoadLocalQuestData());
        LocalQuestStage.EggList data = LocalQuestStage.LocalQuestData();
        foreach (LocalQuestStage.EggStatus egg in data.eggList)
        {
            egg.release = egg.clear = 1;
            egg.eggCount = 0;
        }
        // Only episode 5 is left unfinished, with one to go, so it becomes the newest released
        // row.
        data.eggList[4].eggCount = data.eggList[4].lastEggCount = 1;
        data.eggList[4].clear = 0;
        LocalQuestStage.SaveLocalQuestData(data);

        Restart();
        // Strict equivalence requires every field of every episode to come back the same.
        Assert.Equivalent(data, LocalQuestStage.LoadLocalQuestData(), strict: true);

        Play.Open("LocalQuestList");
        Assert.Equal("エピソード５ あと1回", Rows()[0]);
        OpenRow(0);
        // One tap and an attack send the last count. Episode 5 has no next episode to release, and
        // all five stay released.
        Engine.Tap(new Vector2(240, 400));
        TapAndAttack(0);
        Engine.Frames(10);
        Assert.NotNull(Play.Find("UI/Clear"));
        Assert.Equal(0, Engine.Exceptions);
        Assert.Equal(1, LocalQuestStage.Data.eggList[4].clear);
        Assert.Equal(new[] { 1, 1, 1, 1, 1 }, LocalQuestStage.Data.eggList.Select(egg => egg.release));
    }
}
