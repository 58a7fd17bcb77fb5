/*
 * Exercises the game's network layer through JsonManager, WWWGetManager and AssetBundleManager.
 * Each creates operations that go from None to Connect on Start, then to Success or Failure once
 * the reply arrives. At that point the matching callback runs and the manager's ConnectCount
 * drops. Engine.Wait runs frames until replies are in, GetJson maps JSON replies to types, and
 * Service calls are checked against each other through the egg and ranking data the server keeps.
 */
using System;
using System.Linq;
using ObveZa.MonoBehaviour.WWW.AssetBundle;
using ObveZa.MonoBehaviour.WWW.Get;
using ObveZa.MonoBehaviour.WWW.Json;
using ObveZa.Scene.Main;
using UnityEngine;
using Xunit;
using Api = ObveZa.Scene.Main.URL;

/// <summary>Counts the "Refresh" messages that JsonManager broadcasts after each reply.</summary>
public class RefreshProbe : MonoBehaviour
{
    /// <summary>
    /// The tests compare this with the number of replies. It rises for failed replies as well as
    /// successful ones.
    /// </summary>
    public int count;

    private void Refresh() { count++; }
}

public class WebTests
{
    // Files beside the stand-in server, on the host that the game's URL classes name.
    private static string File(string path) { return new Uri(new Uri(ObveZa.MonoBehaviour.WWW.Get.URL.Main), path).ToString(); }

    /// <summary>
    /// Starts the operation, runs frames until idle, and returns the same operation so a caller can
    /// chain GetJson or mode onto it.
    /// </summary>
    private static JsonOperation Run(JsonOperation operation)
    {
        operation.Start();
        Engine.Wait();
        return operation;
    }

    [Fact]
    public void SampleJsonPostsItsUserAndLogsTheReplysFields()
    {
        Play.Boot();
        // The result is dropped so the log read below holds only what opening the scene writes.
        Engine.TakeLog();
        Play.Open("SampleJson");
        Assert.Null(Play.Get<SampleJson>("SampleJson").operation);
        // After the success marker come the mode, the URL posted to, and the posted user as JSON.
        // Then follow the user id, the device id and two flags.
        string[] log = Engine.TakeLog().SkipWhile(line => line != "通信が成功").ToArray();
        Assert.Equal(new[] { "通信が成功", "mode : Success", Api.UpdateUserStatus }, log.Take(3));
        UserStatus user = JsonFx.Json.JsonReader.Deserialize<UserStatus>(log[3]);
        Assert.Equal(("123456789", "JP", "キャラメル・ハニー・パンケーキ"), (user.deviceId, user.countryCode, user.userName));
        Assert.Equal(new[] { user.userId.ToString(), "123456789", "True", "True" }, log.Skip(4));
        Assert.Equal(0, Engine.Exceptions);
    }

    [Fact]
    public void JsonOperationGoesFromNoneThroughConnectToSuccessAndMapsTheReply()
    {
        Play.Boot();
        RefreshProbe probe = new GameObject("Probe").AddComponent<RefreshProbe>();
        int success = 0, failure = 0;
        JsonOperation operation = JsonManager.Create(Api.LoadEggStatusById, () => success++, () => failure++, "device_id", "test-device", "egg_id", "2");
        Assert.Equal(JsonOperation.Mode.None, operation.mode);
        operation.Start();
        // Start alone moves the mode to Connect and counts one open connection; the reply comes
        // only after frames run.
        Assert.Equal(JsonOperation.Mode.Connect, operation.mode);
        Assert.Equal(1, JsonManager.ConnectCount);
        Engine.Wait();
        Assert.Equal((JsonOperation.Mode.Success, true, 1, 0, 1, 0), (operation.mode, operation.isComplete, success, failure, probe.count, JsonManager.ConnectCount));
        EggStatus egg = operation.GetJson<EggStatus>();
        Assert.Equal((2, 1, "dragon_5_1", "piece_5_3"), (egg.eggId, egg.eggState01, egg.imageName01, egg.pieceName03));
        // A second GetJson returns the very same object, so the mapped reply is kept.
        Assert.Same(egg, operation.GetJson<EggStatus>());
    }

    [Fact]
    public void AnHttpErrorOrAReplyThatIsNotAJsonObjectFails()
    {
        Play.Boot();
        RefreshProbe probe = new GameObject("Probe").AddComponent<RefreshProbe>();
        // Egg 999 makes the API answer with an HTTP error, logged as 400 Bad Request; the text
        // file is not a JSON object. A path starting with / replaces URL.Main's path but keeps its
        // scheme, host and port.
        string[] urls = { Api.LoadEggStatusById, File("/files/hello.txt") };
        foreach (string url in urls)
        {
            int success = 0, failure = 0;
            JsonOperation operation = Run(JsonManager.Create(url, () => success++, () => failure++, "device_id", "test-device", "egg_id", "999"));
            Assert.Equal((JsonOperation.Mode.Failure, true, 0, 1), (operation.mode, operation.isComplete, success, failure));
            Assert.Null(operation.GetJson<EggStatus>());
        }
        Assert.Equal(2, probe.count);
        Assert.Equal(0, JsonManager.ConnectCount);
        string[] log = Engine.TakeLog().ToArray();
        Assert.Contains("400 Bad Request", log);
        // Failed requests do not write the form values they sent into the log.
        Assert.DoesNotContain(log, line => line.Contains("test-device"));
    }

    [Fact]
    public void FieldsAddedAndRemovedChangeWhatTheNextStartSends()
    {
        Play.Boot();
        // Guid format N is 32 hex digits, giving each run a device of its own.
        string device = "form-" + Guid.NewGuid().ToString("N");
        JsonOperation operation = JsonManager.Create(ObveZa.MonoBehaviour.WWW.Json.URL.UpdateUserStatus,
            "device_id", device, "user_name", "Ann", "country_code", "fr", "comment", "hi");
        // The next Start posts the edited form: the reply has an empty user name and comment, and
        // app_ver "7" comes back as the integer 7.
        operation.RemoveAtWWWForm("user_name", "comment");
        operation.AddWWWForm("model", "pad", "app_ver", "7");
        UserStatus user = Run(operation).GetJson<UserStatus>();
        Assert.Equal((device, "", "fr", "", "pad", 7), (user.deviceId, user.userName, user.countryCode, user.comment, user.model, user.appVer));
    }

    [Fact]
    public void WWWGetManagerGetsAFileOrFailsOnAMissingOne()
    {
        Play.Boot();
        int success = 0, failure = 0;
        WWWGetOperation hello = WWWGetManager.Create(File("/files/hello.txt"), () => success++, () => failure++);
        // These callbacks add 10, so success 1 and failure 10 prove hello succeeded and missing
        // failed, not the reverse.
        WWWGetOperation missing = WWWGetManager.Create(File("/files/missing.txt"), () => success += 10, () => failure += 10);
        Assert.Equal(WWWGetOperation.Mode.None, hello.mode);
        hello.Start();
        missing.Start();
        // Both requests are in flight at once, so ConnectCount is 2 until Engine.Wait lets them
        // finish.
        Assert.Equal((WWWGetOperation.Mode.Connect, 2), (hello.mode, WWWGetManager.ConnectCount));
        Engine.Wait();
        Assert.Equal((WWWGetOperation.Mode.Success, WWWGetOperation.Mode.Failure, 1, 10, 0), (hello.mode, missing.mode, success, failure, WWWGetManager.ConnectCount));
        Assert.Equal("hello from the stand-in server\n", hello.www.text);
        Assert.True(missing.isComplete);
    }

    [Fact]
    public void AssetBundleManagerLoadsABundlesMainAssetOrFailsOnAMissingFile()
    {
        Play.Boot();
        int success = 0, failure = 0;
        AssetBundleOperation egg = AssetBundleManager.Create(File("/bundles/egg.unity3d"), () => success++, () => failure++);
        AssetBundleOperation missing = AssetBundleManager.Create(File("/bundles/missing.unity3d"), () => success += 10, () => failure += 10);
        egg.Start();
        missing.Start();
        Assert.Equal((AssetBundleOperation.Mode.Connect, 2), (egg.mode, AssetBundleManager.ConnectCount));
        Engine.Wait();
        Assert.Equal((AssetBundleOperation.Mode.Success, AssetBundleOperation.Mode.Failure, 1, 10, 0), (egg.mode, missing.mode, success, failure, AssetBundleManager.ConnectCount));
        // Gives the bundle's main asset as the asked type, and null for a failed operation.
        Assert.Equal("stand-in asset bundle: egg\n", egg.GetAssetBundleToObject<TextAsset>().text);
        Assert.Null(missing.GetAssetBundleToObject<TextAsset>());
    }

    [Fact]
    public void EveryServiceCallIsAnsweredAndTheCountDownShowsInTheNextLoad()
    {
        Play.Boot();
        // "service-" is eight characters, so Substring(8, 6) takes the Guid's first six hex
        // digits; service-1a2b3c… names the user Bob1a2b3c.
        string device = "service-" + Guid.NewGuid().ToString("N"), name = "Bob" + device.Substring(8, 6);
        // Service calls that read the saved device id send this one; finally puts null back.
        SaveAndLoad.GetUserData().deviceId = device;
        try
        {
            int failures = 0;
            Action fail = () => failures++;
            UserStatus user = Run(Service.UpdateUserStatus(null, fail, device, "jp", name, 12)).GetJson<UserStatus>();
            Assert.Equal((device, "jp", name, 12, true), (user.deviceId, user.countryCode, user.userName, user.appVer, user.status));
            Assert.Equal(JsonOperation.Mode.Success, Run(Service.InsertUserLogin(device, 30, 40)).mode);

            EggStatus[] eggs = Run(Service.LoadEggsStatus(null, fail)).GetJson<EggList>().eggList;
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, eggs.Select(e => e.eggId));
            // The current egg is the first listed with a count above zero, and past eggs are those
            // at zero, in list order.
            Assert.Equal(eggs.First(e => e.eggCount > 0).eggId, Run(Service.LoadCurrentEggStatus(null, fail)).GetJson<EggStatus>().eggId);
            Assert.Equal(eggs.Where(e => e.eggCount == 0).Select(e => e.eggId), Run(Service.LoadPastEggsStatus(null, fail)).GetJson<EggList>().eggList.Select(e => e.eggId));

            int before = Run(Service.LoadEggStatusById(5, null, fail)).GetJson<EggStatus>().eggCount;
            EggStatus tapped = Run(Service.UpdateEggCountDown(5, 3, null, fail)).GetJson<EggStatus>();
            // lastEggCount holds the count before the tap, and the countdown list's newest entry
            // names the user and the number of taps.
            Assert.Equal((before, before - 3), (tapped.lastEggCount, tapped.eggCount));
            Assert.Equal(name + "さんが3回たたきました", tapped.countDownList.Last().userText);
            Assert.Equal(before - 3, Run(Service.LoadEggStatusById(5, null, fail)).GetJson<EggStatus>().eggCount);

            RankingCategoryStatus[] categories = Run(Service.LoadRankingCategoryList(null, fail)).GetJson<RankingCategoryStatusList>().eggList;
            Assert.Equal(new[] { "1 累計タップ数", "2 本日のタップ数", "3 一回の最多タップ数" }, categories.Select(c => c.catId + " " + c.catName));
            Run(Service.UpdateEggCountDown(5, 2, null, fail));
            // This user's taps on egg 5 were 3 then 2: total 3+2=5, today 5, most in one call
            // max(3, 2)=3.
            int[] points = { 5, 5, 3 };
            for (int i = 0; i < categories.Length; i++)
            {
                RankingStatusList ranking = Run(Service.LoadEggRankingList(device, 5, categories[i].catId, null, fail)).GetJson<RankingStatusList>();
                Assert.Equal((categories[i].catName, points[i].ToString()), (ranking.rankName, ranking.rankList.Single(r => r.userName == name).point));
                int[] all = ranking.rankList.Select(r => int.Parse(r.point)).ToArray();
                // Each ranking list is sorted by point, highest first.
                Assert.Equal(all.OrderByDescending(p => p), all);
            }
            Assert.Equal(0, failures);

            JsonOperation unknown = Run(Service.LoadEggStatusById(999, null, fail));
            // An unknown egg id fails and runs the failure callback once, so failures reaches 1.
            Assert.Equal((JsonOperation.Mode.Failure, 1), (unknown.mode, failures));
        }
        finally
        {
            SaveAndLoad.GetUserData().deviceId = null;
        }
    }
}
