/*
 * Plays the online list screens against the egg server. It covers the title's page view and start
 * button, and the quest list built from the server's egg statuses. It also covers the ranking
 * category and ranking list screens with their buttons, and the quest list's retry when the server
 * cannot be reached. Helpers start a request and wait for its reply, send a message to the nth
 * active object of a name, and compare objects' local y positions with evenly spaced rows.
 */
using System.Linq;
using ObveZa.MonoBehaviour.WWW.Json;
using ObveZa.Scene.Main;
using ObveZa.Scene.QuestList;
using ObveZa.Scene.QuestMain;
using ObveZa.Scene.Ranking;
using UnityEngine;
using Xunit;

public class ListScreenTests
{
    /// <summary>What the server answers the game's request now.</summary>
    private static T Fetch<T>(JsonOperation operation)
    {
        // The reply is parsed only after the wait has played frames until nothing is in flight.
        operation.Start();
        Engine.Wait();
        return operation.GetJson<T>();
    }

    private static void Click(string name, string message = "OnClick", int nth = 0)
    {
        // The assert fails if no receiver took the message. The wait lets any scene change the
        // click starts run to its end.
        Assert.True(Engine.Send(Play.All(name)[nth], message));
        Engine.Wait();
    }

    private static float[] Ys(string name) { return Play.All(name).Select(go => go.transform.localPosition.y).ToArray(); }

    /// <summary>
    /// Steps(250, -100, 0, 3) gives 250, 150, 50. Starting at first = 3 continues the same spacing
    /// for the dummy rows that follow.
    /// </summary>
    private static float[] Steps(float from, float step, int first, int count) { return Enumerable.Range(first, count).Select(i => from + step * i).ToArray(); }

    [Fact]
    public void TitleReportsItsPageViewAndItsStartButtonOpensTheQuestList()
    {
        Play.Boot();
        // Empties the log so the next take holds only what opening Title writes.
        Engine.TakeLog();
        Play.Open("Title");
        Assert.Contains("com.obveza.unityplugin.AnalyticsManager.TrackPageView(UA-00000000-1, Title)", Engine.TakeLog());
        Click("PlayButton");
        Assert.Equal("QuestList", Application.loadedLevelName);
    }

    [Fact]
    public void QuestListShowsTheServersEggsAndItsRowsOpenTheQuestOrItsRanking()
    {
        Play.Boot();
        Play.Open("QuestList");
        // Asks the server directly for the list the screen loaded, to compare it row by row.
        EggStatus[] eggs = Fetch<EggList>(Service.LoadEggsStatus(null, null)).eggList;
        QuestListManager manager = Play.Get<QuestListManager>("QuestListManager");
        Index[] rows = Play.All("Index").Select(go => go.GetComponent<Index>()).ToArray();
        Assert.Equal(eggs.Select(e => e.eggId), rows.Select(r => r.id));
        Assert.Equal(eggs.Select(e => e.eggName), rows.Select(r => r.title.text));
        // A count of zero or less shows クリア!!, anything else shows its remaining count, e.g. 12
        // gives あと12回.
        Assert.Equal(eggs.Select(e => e.eggCount <= 0 ? "クリア!!" : "あと" + e.eggCount + "回"), rows.Select(r => r.count.text));
        Assert.All(rows.Where(r => r.count.text == "クリア!!"), r => Assert.Equal((Color.yellow, UILabel.Effect.Outline), (r.count.color, r.count.effectStyle)));
        Assert.All(rows.Where(r => r.count.text != "クリア!!"), r => Assert.Equal(UILabel.Effect.None, r.count.effectStyle));
        // Rows sit 100 apart from y 250 downward, and two dummy rows follow the last egg at the
        // same step.
        Assert.Equal(Steps(250, -100, 0, eggs.Length), Ys("Index"));
        Assert.Equal(Steps(250, -100, eggs.Length, 2), Ys("DummyIndex(Clone)"));

        Engine.TakeLog();
        Click("UpdateButton");
        // Update reloads the scene, so the manager is a new instance while the row count stays the
        // same.
        Assert.NotSame(manager, Play.Get<QuestListManager>("QuestListManager"));
        Assert.Equal(eggs.Length, Play.All("Index").Length);
        Assert.Contains("com.obveza.unityplugin.AnalyticsManager.TrackEvent(UA-00000000-1, Home, Click, Click_UpdateButton, 1)", Engine.TakeLog());

        // The third row's quest button opens QuestMain on that egg, and the fourth row's ranking
        // button opens that egg's categories.
        Click("Index", "OnClickQuest", 2);
        Assert.Equal("QuestMain", Application.loadedLevelName);
        Assert.Equal(eggs[2].eggId, Play.Get<QuestMainManager>("QuestMainManager").currentQuest);
        Play.Open("QuestList");
        Click("Index", "OnClickRanking", 3);
        Assert.Equal("RankingCategory", Application.loadedLevelName);
        Assert.All(Play.All("RankingCategoryIndex"), go => Assert.Equal(eggs[3].eggId, go.GetComponent<RankingCategoryIndex>().id));
        Assert.Equal(0, Engine.Exceptions);
    }

    [Fact]
    public void WithTheServerUnreachableTheQuestListShowsOneDialogAndLoadsAgainOnItsOk()
    {
        // Binding port 0 picks a free loopback port. Stopping the listener leaves nothing
        // listening there, so the host's requests to it fail.
        System.Net.Sockets.TcpListener closed = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        closed.Start();
        int port = ((System.Net.IPEndPoint)closed.LocalEndpoint).Port;
        closed.Stop();
        // Splitting the output at the positive press gives the part before the dialog's OK and the
        // part after it.
        string[] output = Play.Host("http://127.0.0.1:" + port, "scene QuestList", "frames 600", "log", "show", "dialog positive", "wait", "log", "show").Split("pressed positive");
        Assert.Equal(2, output.Length);
        Assert.All(output, part =>
        {
            // Each half holds exactly one egg load request, one opened error dialog and one shown
            // dialog, so the OK causes exactly one more load.
            Assert.Single(part.Split("loadEggsStatusVer2").Skip(1));
            Assert.Single(part.Split("openDialog(通信エラー").Skip(1));
            Assert.Single(part.Split("dialog: 通信エラー").Skip(1));
            Assert.Contains("QuestListManager", part);
            Assert.DoesNotContain("Indicator", part);
        });
    }

    [Fact]
    public void RankingCategoriesListTheServersCategoriesForTheEggAndOpenItsRankings()
    {
        Play.Boot();
        Play.Open("QuestList");
        // The egg id is read before the click, while the quest list rows still exist.
        int egg = Play.All("Index")[3].GetComponent<Index>().id;
        Click("Index", "OnClickRanking", 3);
        RankingCategoryIndex[] rows = Play.All("RankingCategoryIndex").Select(go => go.GetComponent<RankingCategoryIndex>()).ToArray();
        // Three fixed categories with ids 1 to 3 are shown, each carrying the chosen egg.
        Assert.Equal(new[] { "累計タップ数", "本日のタップ数", "一回の最多タップ数" }, rows.Select(r => r.name.text));
        Assert.Equal(new[] { 1, 2, 3 }, rows.Select(r => r.category));
        Assert.All(rows, r => Assert.Equal(egg, r.id));
        Assert.Equal(Steps(250, -100, 0, 3), Ys("RankingCategoryIndex"));
        Assert.Equal(Steps(250, -100, 3, 2), Ys("DummyIndex(Clone)"));

        RankingCategoryManager manager = Play.Get<RankingCategoryManager>("RankingCategoryManager");
        Click("UpdateButton");
        Assert.NotSame(manager, Play.Get<RankingCategoryManager>("RankingCategoryManager"));
        Assert.Equal(3, Play.All("RankingCategoryIndex").Length);

        Click("RankingCategoryIndex", "OnClick", 2);
        RankingListManager list = Play.Get<RankingListManager>("RankingListManager");
        // The third category opens the list for that egg and category 3, titled with the
        // category's name.
        Assert.Equal((egg, 3, "一回の最多タップ数"), (list.eggId, list.categoryId, list.header.titleLabel.text));
        Click("BackButton");
        Assert.Equal("RankingCategory", Application.loadedLevelName);
        // Going back rebuilds all three category rows.
        Assert.Equal(3, Play.All("RankingCategoryIndex").Length);
        Click("BackButton");
        Assert.Equal("QuestList", Application.loadedLevelName);
        Assert.Equal(0, Engine.Exceptions);
    }

    [Fact]
    public void RankingListShowsTheRankingAndItsButtonsMoveTheCameraUpdateGoBackAndHome()
    {
        Play.Boot();
        // Sends a count-down of 3 on egg 5 before its ranking is loaded.
        Fetch<EggStatus>(Service.UpdateEggCountDown(5, 3, null, null));
        // RankingList is opened directly, so egg and category are set through these statics.
        RankingListManager.EggId = 5;
        RankingListManager.CategoryId = 1;
        Play.Open("RankingCategory");
        Play.Open("RankingList");
        RankingStatusList ranking = Fetch<RankingStatusList>(Service.LoadEggRankingList("test-device", 5, 1, null, null));
        RankingListIndex[] rows = Play.All("RankingListIndex").Select(go => go.GetComponent<RankingListIndex>()).ToArray();
        int n = ranking.rankList.Length;
        Assert.Equal("累計タップ数", Play.Get<UILabel>("Header/Title").text);
        Assert.Equal(ranking.rankList.Select(r => (r.userName, r.point, r.updateTime)), rows.Select(r => (r.name.text, r.point.text, r.date.text)));
        // Ranking rows are 80 apart. The Drag area spans the rows plus two dummies, e.g. 3 rows
        // give a height of 400.
        Assert.Equal(Steps(250, -80, 0, n), Ys("RankingListIndex"));
        Assert.Equal(Steps(250, -80, n, 2), Ys("DummyIndex(Clone)"));
        Assert.Equal(80f * (n + 2), Play.Find("Drag").transform.localScale.y);

        Transform camera = Play.Find("Camera").transform;
        // BottomButton puts the camera at the last row's y with no spring left on it, e.g. 3 rows
        // give 250 - 160 = 90.
        Click("BottomButton");
        Assert.Null(camera.GetComponent<SpringPosition>());
        Assert.Equal(250f - 80 * (n - 1), camera.position.y);
        Click("TopButton");
        Assert.Equal(0f, camera.position.y);

        // After 4 more count-downs on egg 5, the reloaded rows must sum to exactly 4 more points
        // than before.
        int total = rows.Sum(r => int.Parse(r.point.text));
        Fetch<EggStatus>(Service.UpdateEggCountDown(5, 4, null, null));
        Click("UpdateButton");
        Assert.Equal("RankingList", Application.loadedLevelName);
        Assert.Equal(total + 4, Play.All("RankingListIndex").Sum(go => int.Parse(go.GetComponent<RankingListIndex>().point.text)));
        Click("BackButton");
        Assert.Equal("RankingCategory", Application.loadedLevelName);
        Click("HomeButton");
        Assert.Equal("QuestList", Application.loadedLevelName);
        // HomeButton also leads to QuestList when the list was opened directly.
        Play.Open("RankingList");
        Click("HomeButton");
        Assert.Equal("QuestList", Application.loadedLevelName);
        Assert.Equal(0, Engine.Exceptions);
    }
}
