// The Android plug-in bridge: exit dialogs, dialogs, device data, ads and analytics, checked
// by what reaches the plug-in stand-in.
using System;
using System.Linq;
using ObveZa.Android;
using ObveZa.Android.Ad;
using ObveZa.Android.Analytics;
using ObveZa.Android.Dialog;
using UnityEngine;
using Xunit;
using Plugin = com.obveza.unityplugin;

/// <summary>
/// Every test starts from Play.Boot and checks the plug-in calls Engine logged; Calls() drains the
/// log each time, so a bare Calls() before an action leaves the next assertion only what that
/// action logged.
/// </summary>
public class AndroidTests
{
    /// <summary>The log since the last look, plug-in calls without their package.</summary>
    private static string[] Calls() { return Engine.TakeLog().Select(l => l.Replace("com.obveza.unityplugin.", string.Empty)).ToArray(); }

    /// <summary>Play.Boot, its log dropped.</summary>
    private static void Boot(bool main = true)
    {
        // Boot(false) is used below where the tests expect the managers to be missing and their
        // absence to be reported in the log.
        Play.Boot(main);
        Engine.TakeLog();
    }

    /// <summary>
    /// The dialog opened last, or null when the plug-in holds none.
    /// </summary>
    private static Plugin.DialogManager.Dialog Top { get { return Plugin.DialogManager.Dialogs.LastOrDefault(); } }

    /// <summary>
    /// The first string of each button's value, in the order the dictionary enumerates them.
    /// </summary>
    private static string[] Buttons() { return Top.buttons.Values.Select(b => b[0]).ToArray(); }

    [Fact]
    public void BackButtonAfterTheFirstSecondAsksInJapaneseAndYesFinishes()
    {
        Boot();
        // Escape this early, before 60 frames have passed since boot, opens nothing.
        Engine.Key(KeyCode.Escape);
        Assert.Empty(Plugin.DialogManager.Dialogs);
        // 60 frames are one second at the engine's rate, which the DrawView test measures at 60
        // per second.
        Engine.Frames(60);
        Engine.Key(KeyCode.Escape);
        Assert.Equal("確認", Top.title);
        Assert.Equal("アプリを終了しますか？", Top.text);
        Assert.Equal(new[] { "はい", "Exit", "いいえ" }, Buttons());
        Calls();
        // Press is true because the top dialog has a positive button; that answer calls OnDestroy
        // and asks the engine to quit.
        Assert.True(Plugin.DialogManager.Press("positive"));
        Assert.Equal(new[] { "AndroidCommandManager.OnDestroy()" }, Calls());
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void ExitDialogsOutsideJapanTheirAnswersTheWaitAgainAndOtherPlatforms()
    {
        Boot();
        // The country changes after boot but before the first dialog, and that dialog comes out in
        // English.
        Environment.SetEnvironmentVariable("DEVICE_COUNTRY", "us");
        Engine.Frames(60);
        Engine.Key(KeyCode.Escape);
        // A second Escape while the dialog is up opens no second one, as Assert.Single checks.
        Engine.Key(KeyCode.Escape);
        Assert.Equal("Exit the app?", Assert.Single(Plugin.DialogManager.Dialogs).text);
        Assert.Equal(new[] { "Yes", "Exit", "No" }, Buttons());
        Calls();
        // The negative answer only pauses: OnPause is the sole call and no quit is requested.
        Plugin.DialogManager.Press("negative");
        Assert.Equal(new[] { "AndroidCommandManager.OnPause()" }, Calls());
        Assert.False(Engine.QuitRequested);
        // Each further key press below is preceded by another 60 frames.
        Engine.Frames(60);
        Engine.Key(KeyCode.Escape);
        Plugin.DialogManager.Press("neutral");
        Assert.Equal("AndroidCommandManager.Exit()", Calls().Last());

        Engine.Frames(60);
        // Menu opens the same dialog, but its positive answer ends in Application.Quit() rather
        // than OnDestroy, and its negative one quits nothing.
        Engine.Key(KeyCode.Menu);
        Assert.Equal("Exit the app?", Top.title);
        Assert.Equal(new[] { "Yes", "Exit", "No" }, Buttons());
        Plugin.DialogManager.Press("negative");
        Assert.DoesNotContain("Application.Quit()", Calls());
        Engine.Frames(60);
        Engine.Key(KeyCode.Menu);
        Plugin.DialogManager.Press("positive");
        Assert.Equal("Application.Quit()", Calls().Last());

        // Off Android neither key opens a dialog, even after the wait.
        Application.platform = RuntimePlatform.LinuxPlayer;
        Engine.Frames(60);
        Engine.Key(KeyCode.Escape);
        Engine.Key(KeyCode.Menu);
        Assert.Empty(Plugin.DialogManager.Dialogs);
    }

    [Fact]
    public void SimpleDialogOpensWithItsFieldsClosesAndClosesAllWithItsScene()
    {
        Boot();
        // Loading the scene opens its notice at once; the logged arguments are the title, the
        // text, OK, two empty strings, an icon number and notice.
        Play.Open("SimpleDialog");
        Assert.Equal(new[] { "DialogManager.openDialog(お知らせ, 新しいタマゴが届きました。, OK, , , 17301659, notice)" }, Calls());
        SimpleDialog notice = Play.Get<SimpleDialog>("Notice");
        notice.Close();
        Assert.Empty(Plugin.DialogManager.Dialogs);
        // Setting open and letting one frame pass opens a dialog, and Open then adds a second, so
        // the plug-in holds two at once.
        notice.open = true;
        Engine.Frame();
        notice.Open();
        Assert.Equal(2, Plugin.DialogManager.Dialogs.Count);
        // CloseAll removes every dialog the plug-in holds.
        notice.CloseAll();
        Assert.Empty(Plugin.DialogManager.Dialogs);
        notice.Open();
        Calls();
        // Changing scene closes all dialogs, and closeAllDialog is the first call the change logs.
        Play.Open("Title");
        Assert.Equal("DialogManager.closeAllDialog()", Calls().First());
        Assert.Empty(Plugin.DialogManager.Dialogs);
    }

    [Fact]
    public void GenericDialogsGoThroughTheOneGenericDialogOrAreRefused()
    {
        Boot();
        // A second GenericDialog is gone within a frame; Unity's overloaded == reports a destroyed
        // object as null.
        GenericDialog extra = new GameObject("Extra").AddComponent<GenericDialog>();
        Engine.Frame();
        Assert.True(extra == null);
        // With a target object, the connection failure dialog opens with its title, icon number
        // 17301543 and only an OK button.
        Assert.True(GenericDialog.ConnectFailureDialog(Play.Find("AndroidBackButton"), "Negative"));
        Assert.Equal("通信エラー", Top.title);
        Assert.Equal("17301543", Top.icon);
        Assert.Equal(new[] { "OK", string.Empty, string.Empty }, Buttons());
        Calls();
        // Its positive press logs OnPause, the same call the exit dialog's negative answer makes.
        Plugin.DialogManager.Press("positive");
        Assert.Equal(new[] { "AndroidCommandManager.OnPause()" }, Calls());

        // Without the managers each request is refused and each logs one Japanese message, in call
        // order.
        Boot(false);
        Assert.False(GenericDialog.ConnectFailureDialog(null, string.Empty));
        new GameObject("Notice").AddComponent<SimpleDialog>().Open();
        Assert.Equal(new[] { "GenericDialogは存在しません。", "DialogManagerは存在しません。", "ObveZa.Android.Dialog.DialogManager.Instanceが生成されていません。" }, Calls());
    }

    [Fact]
    public void DeviceIdAndCountryAreAskedOnceAndKeptOrEmptyWithoutTheManager()
    {
        Boot();
        Environment.SetEnvironmentVariable("DEVICE_ID", "phone-1");
        // The second pass runs after DEVICE_ID changed to phone-2 yet still gets phone-1, and the
        // log holds one query of each, so both values are kept from the first ask.
        for (int i = 0; i < 2; i++)
        {
            Assert.Equal("phone-1", UserDataManager.GetDeviceID());
            Assert.Equal("jp", UserDataManager.GetCountry());
            Environment.SetEnvironmentVariable("DEVICE_ID", "phone-2");
        }
        Assert.Equal(new[] { "UserDataManager.getDeviceID()", "UserDataManager.getCountry()" }, Calls());

        // Without the manager both give empty strings and the plug-in is not asked.
        Boot(false);
        Assert.Equal(string.Empty, UserDataManager.GetDeviceID());
        Assert.Equal(string.Empty, UserDataManager.GetCountry());
        Assert.DoesNotContain("UserDataManager.getDeviceID()", Calls());
    }

    [Fact]
    public void BannerCoversItsTargetUntilDisabledOrDestroyedAndTheInterstitialShows()
    {
        Boot();
        Play.Open("Ads");
        // The 320 x 50 target at (0, -375): x -160 is 79.99 px on screen, cut to 79 by the code's int cast.
        Assert.Equal(new[] { "UserDataManager.getCountry()", "MediationAdManager.Create(banner-0001, 79, 750, 400, 800)", "InterstitialAdManager.AutoShowCreate(interstitial-0001)" }, Calls());
        // DestroyAd is true because a banner exists, and it removes that banner.
        Assert.True(MediationAdManager.DestroyAd());
        Assert.Null(Plugin.MediationAdManager.Banner);

        MediationAdManager ads = Play.Get<MediationAdManager>("MediationAdManager");
        GameObject holder = new GameObject("Holder");
        // The holder's scale multiplies the target's: world size 480 x 0.5 = 240 by 100 x 2 = 200,
        // centre y 50 x 2 = 100, so the edges x -120 and 120, y 200 and 0 map as in the first
        // banner (x + 240, 400 - y) to 120, 360, 200 and 400.
        holder.transform.localScale = new Vector3(0.5f, 2f, 1f);
        ads.target.transform.parent = holder.transform;
        ads.target.transform.localPosition = new Vector3(0, 50, 0);
        ads.target.transform.localScale = new Vector3(480, 100, 1);
        Assert.True(MediationAdManager.CreateAd());
        Assert.Equal("banner-0001 (120, 200, 360, 400)", Plugin.MediationAdManager.Banner);

        Calls();
        // Deactivating the object removes the banner; reactivating recreates it on the next frame,
        // logged as Destroy then Create.
        ads.gameObject.SetActive(false);
        Assert.Null(Plugin.MediationAdManager.Banner);
        ads.gameObject.SetActive(true);
        Engine.Frame();
        Assert.Equal(new[] { "MediationAdManager.Destroy()", "MediationAdManager.Create(banner-0001, 120, 200, 360, 400)" }, Calls());
        // Disabling the component while autoDestroy is off destroys nothing, so the only Destroy
        // logged comes from destroying the object with autoDestroy back on.
        ads.autoDestroy = false;
        ads.enabled = false;
        ads.autoDestroy = true;
        UnityEngine.Object.Destroy(ads.gameObject);
        Engine.Frame();
        Assert.Equal(new[] { "MediationAdManager.Destroy()" }, Calls());
        Assert.Null(Plugin.MediationAdManager.Banner);
    }

    [Fact]
    public void AdsAreRefusedWithoutIdTargetOrCameraAndJapanOnlyOnesOutsideJapan()
    {
        Boot();
        // Outside Japan the scene creates no banner, so only the interstitial is logged and
        // Destroy has nothing to remove.
        Environment.SetEnvironmentVariable("DEVICE_COUNTRY", "us");
        Play.Open("Ads");
        Assert.Equal(new[] { "UserDataManager.getCountry()", "InterstitialAdManager.AutoShowCreate(interstitial-0001)" }, Calls());
        MediationAdManager ads = Play.Get<MediationAdManager>("MediationAdManager");
        InterstitialAdManager interstitial = Play.Get<InterstitialAdManager>("InterstitialAdManager");
        Assert.False(ads.Destroy());
        // An interstitial marked Japanese is refused outside Japan.
        interstitial.isJapanese = true;
        Assert.False(InterstitialAdManager.AutoShowCreateAd());

        // With the Japan checks off, each missing setting is refused in turn; a missing target or
        // camera logs a message, while an empty or null id fails without one.
        ads.isJapanese = interstitial.isJapanese = false;
        interstitial.id = string.Empty;
        Assert.False(InterstitialAdManager.AutoShowCreateAd());
        GameObject target = ads.target;
        ads.target = null;
        Assert.False(MediationAdManager.CreateAd());
        ads.target = target;
        Camera camera = ads.camera;
        ads.camera = null;
        Assert.False(MediationAdManager.CreateAd());
        ads.camera = camera;
        ads.id = null;
        Assert.False(MediationAdManager.CreateAd());
        Assert.Equal(new[] { "Targetが指定されていません。", "Cameraが指定されていません。" }, Calls());
    }

    [Fact]
    public void PlayButtonAndPageViewsReachAnalyticsWithItsId()
    {
        Boot();
        Play.Open("Title");
        Calls();
        // The click is tracked at once under the manager's id.
        Engine.Send(Play.Find("PlayButton"), "OnClick");
        Assert.Equal(new[] { "AnalyticsManager.TrackEvent(UA-00000000-1, Title, Click, Title_Play, 1)" }, Calls());
        Engine.Wait();
        Calls();
        Play.Open("AnalyticsPageView");
        Assert.Equal(new[] { "AnalyticsManager.TrackPageView(UA-00000000-1, Menu)", "AnalyticsManager.TrackPageView(UA-00000000-1, Help)" }, Calls());
        GameObject help = Play.Find("HelpPageView"), menu = Play.Find("MenuPageView");
        // Toggling Help logs nothing while toggling Menu logs its page again, so only MenuPageView
        // reports on each enable.
        help.SetActive(false);
        help.SetActive(true);
        menu.SetActive(false);
        menu.SetActive(true);
        Assert.Equal(new[] { "AnalyticsManager.TrackPageView(UA-00000000-1, Menu)" }, Calls());
    }

    [Fact]
    public void AnalyticsSendsNothingWithoutIdOrManager()
    {
        Boot();
        // An empty id stops tracking without any message.
        Play.Get<AnalyticsManager>("AnalyticsManager").id = string.Empty;
        Calls();
        AnalyticsManager.IsNullTrackPageView("Title");
        AnalyticsManager.IsNullTrackEvent("Title", "Click", "Title_Play", 1);
        Assert.Empty(Calls());

        Boot(false);
        // Without the manager, the button click and the page view together log three messages
        // about its absence.
        Engine.Send(new GameObject("PlayButton").AddComponent<AnalyticsButton>().gameObject, "OnClick");
        AnalyticsManager.IsNullTrackPageView("Title");
        Assert.Equal(new[] { "AnalyticsManagerは存在しません。", "AnalyticsManager.Instanceが生成されていません。", "AnalyticsManagerは存在しません。" }, Calls());
    }
}
