// The game's scenes, built in code as the scene files would hold them: each scene's objects with the
// inspector values its scripts read. Art is blank placeholder textures under the sprite names the
// game asks for. The screen is 480 x 800 and one world unit is one pixel.
using System.Collections.Generic;
using ObveZa.Android;
using ObveZa.Android.Ad;
using ObveZa.Android.Analytics;
using ObveZa.Android.Dialog;
using ObveZa.Basic.Tag;
using ObveZa.MonoBehaviour.More;
using ObveZa.MonoBehaviour.Profiler;
using ObveZa.MonoBehaviour.Ray;
using ObveZa.MonoBehaviour.Touch;
using ObveZa.MonoBehaviour.WWW.AssetBundle;
using ObveZa.MonoBehaviour.WWW.Get;
using ObveZa.MonoBehaviour.WWW.Json;
using ObveZa.Scene.CollectionList;
using ObveZa.Scene.LocalQuestList;
using ObveZa.Scene.Main;
using ObveZa.Scene.QuestList;
using ObveZa.Scene.Ranking;
using ObveZa.Scene.Title;
using ObveZa.TK2D.Sprite;
using UnityEngine;
using QuestMain = ObveZa.Scene.QuestMain;
using LocalQuestMain = ObveZa.Scene.LocalQuestMain;

/// <summary>
/// Each builder creates a scene's objects through Node and the helpers at the end, then fills in
/// the script fields those objects need.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The height also sets each camera's orthographic size, and both values size the full-screen
    /// fade and background sprites.
    /// </summary>
    public const int ScreenWidth = 480, ScreenHeight = 800;

    /// <summary>Registers every scene under the name Application.LoadLevelAsync is given.</summary>
    public static void Register()
    {
        // Screen size is set before any scene is built, so scripts that read Screen see 480 x 800.
        Screen.width = ScreenWidth;
        Screen.height = ScreenHeight;
        Engine.RegisterScene("Main", Main);
        Engine.RegisterScene("Title", Title);
        Engine.RegisterScene("QuestList", QuestList);
        Engine.RegisterScene("QuestMain", QuestMainScene);
        Engine.RegisterScene("RankingCategory", RankingCategory);
        Engine.RegisterScene("RankingList", RankingList);
        Engine.RegisterScene("LocalQuestList", LocalQuestList);
        Engine.RegisterScene("LocalQuestMain", LocalQuestMainScene);
        Engine.RegisterScene("Collection", Collection);
        // These three scenes are a single object carrying a single script.
        Engine.RegisterScene("ZDBExample", () => Node("ZDBExample").AddComponent<ZDBExample>());
        Engine.RegisterScene("MaxRecordTest", () => Node("MaxRecordTest").AddComponent<MaxRecordTest>());
        Engine.RegisterScene("SampleJson", () => Node("SampleJson").AddComponent<SampleJson>());
        Engine.RegisterScene("DrawView", DrawViewScene);
        Engine.RegisterScene("IconManager", IconManagerScene);
        Engine.RegisterScene("Touch", Touch);
        Engine.RegisterScene("Sprites", Sprites);
        Engine.RegisterScene("Ads", Ads);
        Engine.RegisterScene("SimpleDialog", SimpleDialogScene);
        Engine.RegisterScene("AnalyticsPageView", AnalyticsPageViewScene);
    }

    // ---- Main: the managers kept across scenes ----

    public static void Main()
    {
        // The Fade child starts inactive, and its sprite covers the whole screen at the parent's
        // origin.
        GameObject sceneManager = Node("SceneManager");
        GameObject fade = Node("Fade", sceneManager, active: false);
        sceneManager.AddComponent<SceneManager>().fade = new SceneManager.Fade { FadeSpeed = 0.5f, parent = fade, sprite = Sprite("Sprite", fade, null, "fade", 0, 0, ScreenWidth, ScreenHeight) };
        sceneManager.GetComponent<SceneManager>().sceneOperation = new SceneManager.SceneOperation();

        GameObject loading = Node("Loading");
        // The indicator starts inactive, and its text is its child, so the text shows and hides
        // with it.
        loading.AddComponent<Loading>().indicator = Node("Indicator", loading, active: false);
        Label("Text", loading.GetComponent<Loading>().indicator, "通信中…", 0, 0);

        Node("JsonManager").AddComponent<JsonManager>();
        Node("WWWGetManager").AddComponent<WWWGetManager>();
        Node("AssetBundleManager").AddComponent<AssetBundleManager>();

        GameObject android = Node("AndroidManager");
        android.AddComponent<AndroidManager>();
        android.AddComponent<AndroidCommandManager>();
        android.AddComponent<UserDataManager>();
        android.AddComponent<DialogManager>();
        // The generic dialog uses the alert icon; the back and menu dialogs below use the info
        // icon.
        GenericDialog generic = android.AddComponent<GenericDialog>();
        generic.icon = R.drawable.ic_dialog_alert;
        // Each button object becomes a dialog whose answers go back to its own object.
        Answering(Node("AndroidBackButton", android).AddComponent<AndroidBackButton>());
        Answering(Node("AndroidMenuButton", android).AddComponent<AndroidMenuButton>());
        Node("ConnectFailure").AddComponent<ConnectFailure>();

        Node("AnalyticsManager").AddComponent<AnalyticsManager>().id = "UA-00000000-1";

        GameObject ray = Node("RaycastHitManager");
        // The camera is a child of RaycastHitManager, and the MainCamera tag is what lets
        // Camera.main find it.
        Camera camera = MakeCamera("Main Camera", ray);
        camera.gameObject.tag = "MainCamera";
        RaycastHitManager raycast = ray.AddComponent<RaycastHitManager>();
        raycast.camera = camera;
        // The layer mask starts as an empty list.
        raycast.layerMask = new List<UserLayer>();
        // TouchEvent and RaycastHitManager share one camera.
        ray.AddComponent<TouchEvent>().camera = camera;
    }

    private static void Answering(SimpleDialog dialog)
    {
        // Only the neutral button gets a caption here.
        dialog.neutralText = "Exit";
        // All three answers go to this dialog's own object, each by its own method name.
        dialog.positiveGameObject = dialog.neutralGameObject = dialog.negativeGameObject = dialog.gameObject;
        dialog.positiveMethod = "Positive";
        dialog.neutralMethod = "Neutral";
        dialog.negativeMethod = "Negative";
        dialog.icon = R.drawable.ic_dialog_info;
    }

    // ---- screens ----

    public static void Title()
    {
        Node("TitleManager").AddComponent<TitleManager>();
        Label("Title", null, "たまごをたたいて孵そう", 0, 200);
        CallbackRegister play = Button("PlayButton", null, "スタート", 0, -200);
        play.gameObject.AddComponent<AnalyticsButton>();
        // The start button fades to QuestList.
        play.onClick = () => SceneManager.SceneChange(SceneManager.Scene.QuestList, SceneManager.Effect.FadeInOut);
    }

    public static void QuestList()
    {
        QuestListManager manager = Node("QuestListManager").AddComponent<QuestListManager>();
        // y 360 sits near the top edge, since the screen spans -400 to 400.
        manager.updateButton = Button("UpdateButton", null, "更新", 160, 360);
        manager.index = Row<ObveZa.Scene.QuestList.Index>("Index", 0, 250);
        manager.index.title = Label("Title", manager.index.gameObject, string.Empty, -60, 0);
        manager.index.count = Label("Count", manager.index.gameObject, "あと{0}回", 120, 0);
        // DummyIndex is an inactive node placed at the row template's position.
        manager.dummyIndex = Node("DummyIndex", null, 0, 250, false);
        manager.indexSpace = new Vector3(0, -100, 0);
        manager.questClearText = "クリア!!";
    }

    public static void RankingCategory()
    {
        RankingCategoryManager manager = Node("RankingCategoryManager").AddComponent<RankingCategoryManager>();
        manager.backButton = Button("BackButton", null, "戻る", -160, 360);
        manager.updateButton = Button("UpdateButton", null, "更新", 160, 360);
        // The home button has no field on the manager; its click reaches the manager only through
        // SendMessage.
        Button("HomeButton", null, "ホーム", 0, 360).onClick = () => manager.gameObject.SendMessage("OnClickHomeButton");
        manager.RankingCategoryIndex = Row<RankingCategoryIndex>("RankingCategoryIndex", 0, 250);
        manager.RankingCategoryIndex.name = Label("Name", manager.RankingCategoryIndex.gameObject, string.Empty, 0, 0);
        manager.dummyIndex = Node("DummyIndex", null, 0, 250, false);
        manager.RankingCategoryIndexSpace = new Vector3(0, -100, 0);
        // This scene's moving camera is separate from Main's camera.
        manager.moveCamera = MakeCamera("Camera", null);
    }

    public static void RankingList()
    {
        RankingListManager manager = Node("RankingListManager").AddComponent<RankingListManager>();
        manager.backButton = Button("BackButton", null, "戻る", -160, 360);
        manager.updateButton = Button("UpdateButton", null, "更新", 160, 360);
        Button("HomeButton", null, "ホーム", 0, 360).onClick = () => manager.gameObject.SendMessage("OnClickHomeButton");
        manager.topButton = Button("TopButton", null, "▲", 200, 0);
        manager.bottomButton = Button("BottomButton", null, "▼", 200, -100);
        manager.RankingListIndex = Row<RankingListIndex>("RankingListIndex", 0, 250);
        manager.RankingListIndex.name = Label("Name", manager.RankingListIndex.gameObject, string.Empty, -120, 0);
        manager.RankingListIndex.point = Label("Point", manager.RankingListIndex.gameObject, string.Empty, 40, 0);
        manager.RankingListIndex.date = Label("Date", manager.RankingListIndex.gameObject, string.Empty, 0, -30);
        manager.dummyIndex = Node("DummyIndex", null, 0, 250, false);
        manager.RankingListIndexSpace = new Vector3(0, -80, 0);
        manager.dragObject = Node("Drag");
        manager.moveCamera = MakeCamera("Camera", null);
        // The moving camera carries a SpringPosition.
        manager.moveCamera.gameObject.AddComponent<SpringPosition>();
        // The header sits at y 320 with its title label centred on it.
        manager.header = Node("Header", null, 0, 320).AddComponent<HeaderManager>();
        manager.header.titleLabel = Label("Title", manager.header.gameObject, string.Empty, 0, 0);
    }

    public static void LocalQuestList()
    {
        LocalQuestListManager manager = Node("LocalQuestListManager").AddComponent<LocalQuestListManager>();
        manager.index = Row<ObveZa.Scene.LocalQuestList.Index>("Index", 0, 250);
        manager.index.title = Label("Title", manager.index.gameObject, string.Empty, -60, 0);
        manager.index.count = Label("Count", manager.index.gameObject, "あと{0}回", 120, 0);
        manager.dummyIndex = Node("DummyIndex", null, 0, 250, false);
        manager.indexSpace = new Vector3(0, -100, 0);
        manager.questClearText = "クリア!!";
    }

    public static void QuestMainScene()
    {
        QuestMain.QuestMainManager manager = Node("QuestMainManager").AddComponent<QuestMain.QuestMainManager>();
        // The shared egg screen is built first; the QuestMain scripts are then added to its
        // objects and wired to each other.
        EggScreen screen = new EggScreen(manager.gameObject);
        manager.uiRoot = screen.root;

        QuestMain.EggManager egg = screen.egg.AddComponent<QuestMain.EggManager>();
        manager.eggManager = egg;
        // ClearStatus collects the objects the egg manager uses for the clear state.
        egg.clearStatus = new QuestMain.EggManager.ClearStatus { eggCounter = screen.counterRoot, attackButton = screen.attackButton, footer = screen.footer, crack = screen.crack, aster = screen.aster, piece = screen.piece, clear = screen.clear };
        egg.mainCamera = screen.camera;
        egg.target = screen.target;
        egg.eggSprite = screen.eggSprite;
        egg.crack = screen.cracks;
        // The three particle systems go to piece1, piece2 and piece3 in order.
        egg.piece1 = screen.pieces[0];
        egg.piece2 = screen.pieces[1];
        egg.piece3 = screen.pieces[2];
        egg.pieceList = screen.pieceTextures;
        egg.character = screen.character;

        egg.comment = screen.comments.AddComponent<QuestMain.CommentManager>();
        // The comment motion values match the numbers the slot layout in EggScreen.Comments is
        // built for.
        egg.comment.MoveSpeed = -200f;
        egg.comment.defaultMove = new Vector3(-240, 0, 0);
        egg.comment.startTopY = 150f;
        egg.comment.startBottomY = 50f;
        egg.comment.MoveSpan = 1f;
        // The factory adds a QuestMain Comment to each slot and hands it that slot's label.
        egg.comment.commentCollection = screen.Comments((go, label) => { QuestMain.Comment c = go.AddComponent<QuestMain.Comment>(); c.label = label; return c; });

        egg.eggCounter = screen.counter.AddComponent<QuestMain.EggCounter>();
        egg.eggCounter.comment = egg.comment;
        egg.eggCounter.imageNumber = screen.number;
        // The field is assigned under its own spelling, updateLael.
        egg.eggCounter.updateLael = screen.updateLabel;
        egg.eggCounter.pieceParticles = screen.piece;
        egg.eggCounter.eggObject = screen.egg;

        QuestMain.AttackCountButton attack = screen.attackButton.AddComponent<QuestMain.AttackCountButton>();
        attack.label = screen.attackLabel;
        attack.eggManager = egg;
        // The update button is a child of the footer, at x 160 from the footer's centre.
        Button("EggUpdateButton", screen.footer, "更新", 160, 0).gameObject.AddComponent<QuestMain.EggUpdateButton>().quest = manager;
        // As a child of the inactive UI root, this button stays hidden until that root is
        // activated.
        Button("RankingButton", screen.root, "ランキング", -160, -350).onClick = () => manager.gameObject.SendMessage("RankingButton");
    }

    /// <summary>
    /// The wiring matches QuestMainScene with LocalQuestMain types, but with no update or ranking
    /// button.
    /// </summary>
    public static void LocalQuestMainScene()
    {
        LocalQuestMain.LocalQuestMainManager manager = Node("LocalQuestMainManager").AddComponent<LocalQuestMain.LocalQuestMainManager>();
        EggScreen screen = new EggScreen(manager.gameObject);
        manager.uiRoot = screen.root;

        LocalQuestMain.EggManager egg = screen.egg.AddComponent<LocalQuestMain.EggManager>();
        manager.eggManager = egg;
        egg.clearStatus = new LocalQuestMain.EggManager.ClearStatus { eggCounter = screen.counterRoot, attackButton = screen.attackButton, footer = screen.footer, crack = screen.crack, aster = screen.aster, piece = screen.piece, clear = screen.clear };
        egg.mainCamera = screen.camera;
        egg.target = screen.target;
        egg.eggSprite = screen.eggSprite;
        egg.crack = screen.cracks;
        egg.piece1 = screen.pieces[0];
        egg.piece2 = screen.pieces[1];
        egg.piece3 = screen.pieces[2];
        egg.pieceList = screen.pieceTextures;
        egg.character = screen.character;

        egg.comment = screen.comments.AddComponent<LocalQuestMain.CommentManager>();
        egg.comment.MoveSpeed = -200f;
        egg.comment.defaultMove = new Vector3(-240, 0, 0);
        egg.comment.startTopY = 150f;
        egg.comment.startBottomY = 50f;
        egg.comment.MoveSpan = 1f;
        egg.comment.commentCollection = screen.Comments((go, label) => { LocalQuestMain.Comment c = go.AddComponent<LocalQuestMain.Comment>(); c.label = label; return c; });

        egg.eggCounter = screen.counter.AddComponent<LocalQuestMain.EggCounter>();
        egg.eggCounter.comment = egg.comment;
        egg.eggCounter.imageNumber = screen.number;
        egg.eggCounter.updateLael = screen.updateLabel;
        egg.eggCounter.pieceParticles = screen.piece;
        egg.eggCounter.eggObject = screen.egg;

        LocalQuestMain.AttackCountButton attack = screen.attackButton.AddComponent<LocalQuestMain.AttackCountButton>();
        attack.label = screen.attackLabel;
        attack.eggManager = egg;
    }

    /// <summary>The egg screen that QuestMain and LocalQuestMain share, before their own scripts are added.</summary>
    private class EggScreen
    {
        public GameObject root, egg, counterRoot, counter, attackButton, footer, crack, aster, piece, clear, comments;
        public Camera camera;
        public BoxCollider target;
        public UISprite eggSprite;
        public List<UISprite> cracks = new List<UISprite>();
        public ParticleSystem[] pieces = new ParticleSystem[3];
        public List<Texture> pieceTextures = new List<Texture>();
        /// <summary>
        /// The initializer runs before the constructor body, so the crack sprites below can already
        /// use character[0].
        /// </summary>
        public UIAtlas[] character = { DragonAtlas() };
        public QuestMain.ImageNumber number;
        public UILabel updateLabel, attackLabel;

        public EggScreen(GameObject manager)
        {
            // The camera sits at the scene root, outside UI, so it stays active while UI is off.
            camera = MakeCamera("Camera", null);
            // Everything under UI is inactive in the hierarchy until a script activates this root.
            root = Node("UI", null, active: false);
            egg = Node("Egg", root);
            // The egg sprite has an empty sprite name and a 1 x 1 scale; its collider becomes the
            // egg's touch target.
            eggSprite = Sprite("EggSprite", egg, null, string.Empty, 0, 0, 1, 1);
            target = eggSprite.gameObject.AddComponent<BoxCollider>();
            crack = Node("Crack", root);
            for (int i = 1; i <= 4; i++)
            {
                // The cracks are crack_1 to crack_4 from the dragon atlas, each 256 pixels square.
                cracks.Add(Sprite("Crack" + i, crack, character[0], "crack_" + i, 0, 0, 256, 256));
            }
            piece = Node("Piece", root, active: false);
            for (int i = 0; i < 3; i++)
            {
                pieces[i] = Node("Piece" + (i + 1), piece).AddComponent<ParticleSystem>();
                // Each particle system gets a renderer with its own fresh material.
                pieces[i].gameObject.AddComponent<Renderer>().material = new Material();
            }
            // Three textures per character, in the order piece_1_1, piece_1_2, piece_1_3,
            // piece_2_1 and on, so MaxCharacter times three in all.
            for (int n = 1; n <= CollectionManager.MaxCharacter; n++)
            {
                for (int k = 1; k <= 3; k++)
                {
                    pieceTextures.Add(new Texture2D(32, 32) { name = "piece_" + n + "_" + k });
                }
            }
            aster = Node("Aster", root);
            clear = Node("Clear", root, active: false);
            Label("Text", clear, "クリア!!", 0, 250);

            // The counter sits at y 300 with its update label 50 units below it.
            counterRoot = Node("CounterRoot", root, 0, 300);
            counter = Node("Counter", counterRoot);
            // The counter shows seven digits.
            number = Digits(Node("Number", counter), 7);
            updateLabel = Label("UpdateLabel", counter, string.Empty, 0, -50);

            footer = Node("Footer", root, 0, -350);
            attackButton = Node("AttackButton", root, 0, -250);
            // The attack button's collider is 200 x 60 and centred on the button.
            attackButton.AddComponent<BoxCollider>().size = new Vector3(200, 60, 0);
            attackLabel = Label("Label", attackButton, "0", 0, 0);

            comments = Node("Comments", root);
        }

        /// <summary>
        /// Five comment slots at the right edge (x 240, labels 20 pixels a character); with the
        /// manager's defaultMove x -240 and MoveSpeed -200 they run left until one label width past
        /// the left edge.
        /// </summary>
        public T[] Comments<T>(System.Func<GameObject, UILabel, T> add)
        {
            T[] slots = new T[5];
            for (int i = 0; i < slots.Length; i++)
            {
                // All five slots start at the same point, x 240 and y 100 under Comments.
                GameObject go = Node("Comment" + (i + 1), comments, 240, 100);
                go.transform.localScale = new Vector3(20, 20, 1);
                slots[i] = add(go, go.AddComponent<UILabel>());
            }
            return slots;
        }
    }

    public static void Collection()
    {
        UIAtlas[] atlas = { DragonAtlas() };
        CollectionManager manager = Node("CollectionManager").AddComponent<CollectionManager>();
        manager.atlas = atlas;
        manager.pageLabel = Label("Page", null, "1", 0, 340);

        // The screen view starts inactive, with a collider as large as the screen.
        CollectionScreenView view = Node("ScreenView", null, active: false).AddComponent<CollectionScreenView>();
        view.gameObject.AddComponent<BoxCollider>().size = new Vector3(ScreenWidth, ScreenHeight, 0);
        view.character = Sprite("Character", view.gameObject, atlas[0], CollectionManager.DefaultSpriteName, 0, 0, 256, 256);
        view.background = Sprite("Background", view.gameObject, null, "background", 0, 0, ScreenWidth, ScreenHeight);
        view.atlas = atlas;
        view.aster = Node("Aster");

        manager.icon = new List<CollectionIcon>();
        // Icons form two columns at x -120 and 120 with rows 180 apart from y 200: icon 1 at
        // (-120, 200), icon 2 at (120, 200), icon 3 at (-120, 20).
        for (int i = 0; i < CollectionManager.PageImageCount; i++)
        {
            // The sprite's scale is its size, so the label is not put under it.
            CollectionIcon icon = Node("Icon" + (i + 1), null, -120 + 240 * (i % 2), 200 - 180 * (i / 2)).AddComponent<CollectionIcon>();
            icon.sprite = Sprite("Sprite", icon.gameObject, atlas[0], CollectionManager.DefaultSpriteName, 0, 0, 128, 128);
            icon.collider = icon.gameObject.AddComponent<BoxCollider>();
            // The collider matches the 128-pixel sprite, and the comment label sits 80 below the
            // centre, past the sprite's 64-pixel half height.
            icon.collider.size = new Vector3(128, 128, 0);
            icon.screenView = view;
            icon.comment = Label("Comment", icon.gameObject, string.Empty, 0, -80);
            manager.icon.Add(icon);
        }
        // Both page buttons sit at y -340, right at x 180 and left at x -180.
        manager.rightButton = PageButton("RightButton", 180);
        manager.leftButton = PageButton("LeftButton", -180);
    }

    private static CollectionPageTransition PageButton(string name, float x)
    {
        CollectionPageTransition button = Node(name, null, x, -340).AddComponent<CollectionPageTransition>();
        // Each page button has one 64-pixel arrow sprite and a collider of default size.
        button.sprite = new List<UISprite> { Sprite("Arrow", button.gameObject, null, "arrow", 0, 0, 64, 64) };
        button.collider = button.gameObject.AddComponent<BoxCollider>();
        return button;
    }

    // ---- scenes of scripts that no screen holds ----

    public static void DrawViewScene()
    {
        GameObject view = Node("DrawView");
        // The debug text is a GUIText on a grandchild, DrawView/Debug/Text.
        view.AddComponent<DrawView>().isScreen = true;
        Node("Text", Node("Debug", view)).AddComponent<GUIText>();
    }

    public static void IconManagerScene()
    {
        // The icon sits at y -300 with a 64 x 64 scale, a renderer with a fresh material, and a
        // default 64-pixel texture.
        IconManager icon = Node("More", null, 0, -300).AddComponent<IconManager>();
        icon.gameObject.AddComponent<MeshRenderer>().material = new Material();
        icon.gameObject.AddComponent<BoxCollider>();
        icon.gameObject.transform.localScale = new Vector3(64, 64, 1);
        icon.defaultIcon = new Texture2D(64, 64) { name = "more_default" };
    }

    /// <summary>Blocks to touch, one on the Water layer, and one that follows a flick; TouchEvent's callbacks log what they see.</summary>
    public static void Touch()
    {
        GameObject block = Node("Block", null, -100, 0);
        block.transform.localScale = new Vector3(100, 100, 1);
        Flick flick = block.AddComponent<Flick>();
        // The flick targets the block's own collider.
        flick.target = new List<Collider> { block.AddComponent<BoxCollider>() };
        flick.speed = 10f;
        GameObject water = Node("WaterBlock", null, 100, 0);
        // Layer 4 is Unity's built-in Water layer.
        water.layer = 4;
        water.transform.localScale = new Vector3(100, 100, 1);
        water.AddComponent<BoxCollider>();
        // Without Main loaded, TouchEvent.Instance is null and the scene gets no callbacks.
        if (TouchEvent.Instance != null)
        {
            // TouchEvent lives in Main: drop the callbacks an earlier visit of this scene added.
            TouchEvent.Instance.Move = TouchEvent.Instance.LongPress = TouchEvent.Instance.Tap = TouchEvent.Instance.Swipe = null;
            TouchEvent.Instance.Move = () => Debug.Log("TouchEvent Move " + TouchEvent.GetMove());
            TouchEvent.Instance.LongPress = () => Debug.Log("TouchEvent LongPress");
            // Tap logs the point of the first raycast hit.
            TouchEvent.Instance.Tap = () => Debug.Log("TouchEvent Tap at " + RaycastHitManager.GetRaycastHitFirst().point);
            TouchEvent.Instance.Swipe = () => Debug.Log("TouchEvent Swipe " + TouchEvent.GetDistance());
        }
    }

    public static void Sprites()
    {
        QuestMain.ImageNumber number = Digits(Node("Number", null, 0, 200), 4);
        // Four digit sprites show 305.
        number.number = 305;

        GameObject sliced = Node("Sliced", null, 0, 0);
        sliced.transform.localScale = new Vector3(200, 100, 1);
        sliced.AddComponent<tk2dSlicedSprite>();
        // The sliced sprite is 200 x 100 through its transform scale.
        sliced.AddComponent<DimentionScale>().isRisize = true;

        // The collection object is inactive; it holds one 256-pixel texture and one definition,
        // egg, whose bounds run from zero to 64 x 32.
        tk2dSpriteCollectionData collection = Node("SpriteCollection", null, active: false).AddComponent<tk2dSpriteCollectionData>();
        collection.textures = new Texture[] { new Texture2D(256, 256) { name = "collection" } };
        collection.spriteDefinitions = new[] { new tk2dSpriteDefinition { name = "egg", untrimmedBoundsData = new[] { Vector3.zero, new Vector3(64, 32, 0) } } };
        GameObject root = Node("Root", null, 0, -200);
        root.AddComponent<tk2dBaseSprite>().Collection = collection;
        root.AddComponent<RootScale>().isRisize = true;
    }

    public static void Ads()
    {
        Camera camera = MakeCamera("Camera", null);
        // With a 320 x 50 scale at y -375, the banner spans y -400 to -350 and rests on the bottom
        // edge.
        GameObject banner = Node("Banner", null, 0, -375);
        banner.transform.localScale = new Vector3(320, 50, 1);
        MediationAdManager mediation = Node("MediationAdManager").AddComponent<MediationAdManager>();
        mediation.id = "banner-0001";
        // The chained assignment sets all three flags true.
        mediation.autoStart = mediation.autoDestroy = mediation.isJapanese = true;
        mediation.camera = camera;
        mediation.target = banner;
        InterstitialAdManager interstitial = Node("InterstitialAdManager").AddComponent<InterstitialAdManager>();
        interstitial.id = "interstitial-0001";
        interstitial.autoStart = true;
    }

    /// <summary>A notice opened as the scene starts and closed with it.</summary>
    public static void SimpleDialogScene()
    {
        SimpleDialog notice = Node("Notice").AddComponent<SimpleDialog>();
        // The notice both opens on its own and closes on its own.
        notice.open = notice.autoClose = true;
        notice.title = "お知らせ";
        notice.text = "新しいタマゴが届きました。";
        notice.positiveText = "OK";
        notice.icon = R.drawable.ic_dialog_info;
        notice.parameter = "notice";
    }

    /// <summary>Two pages: one reported at Start, one each time it is enabled.</summary>
    public static void AnalyticsPageViewScene()
    {
        AnalyticsPageView help = Node("HelpPageView").AddComponent<AnalyticsPageView>();
        // Help is reported at Start; Menu below is reported on enable.
        help.start = true;
        help.page = "Help";
        AnalyticsPageView menu = Node("MenuPageView").AddComponent<AnalyticsPageView>();
        menu.onEnable = true;
        menu.page = "Menu";
    }

    // ---- parts ----

    public static GameObject Node(string name, GameObject parent = null, float x = 0, float y = 0, bool active = true)
    {
        // The parent is set before localPosition, so x and y are read in the parent's space;
        // called with only a name, Node makes an active root at the origin.
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent.transform;
        }
        go.transform.localPosition = new Vector3(x, y, 0);
        // The active state is set last, after position and parent.
        go.SetActive(active);
        return go;
    }

    private static UILabel Label(string name, GameObject parent, string text, float x, float y)
    {
        UILabel label = Node(name, parent, x, y).AddComponent<UILabel>();
        label.text = text;
        return label;
    }

    private static UISprite Sprite(string name, GameObject parent, UIAtlas atlas, string spriteName, float x, float y, float width, float height)
    {
        UISprite sprite = Node(name, parent, x, y).AddComponent<UISprite>();
        sprite.atlas = atlas;
        sprite.spriteName = spriteName;
        // In these scenes a sprite's size is its transform scale.
        sprite.transform.localScale = new Vector3(width, height, 1);
        return sprite;
    }

    /// <summary>An NGUI button: a collider, a caption, and a CallbackRegister that OnClick reaches.</summary>
    private static CallbackRegister Button(string name, GameObject parent, string caption, float x, float y)
    {
        GameObject go = Node(name, parent, x, y);
        // The caption is a child named Label inside a 120 x 60 collider.
        go.AddComponent<BoxCollider>().size = new Vector3(120, 60, 0);
        Label("Label", go, caption, 0, 0);
        return go.AddComponent<CallbackRegister>();
    }

    /// <summary>A list row template, its collider the size of the row.</summary>
    private static T Row<T>(string name, float x, float y) where T : Component
    {
        GameObject go = Node(name, null, x, y);
        // Every row template has a 440 x 90 collider.
        go.AddComponent<BoxCollider>().size = new Vector3(440, 90, 0);
        return go.AddComponent<T>();
    }

    private static Camera MakeCamera(string name, GameObject parent)
    {
        Camera camera = Node(name, parent).AddComponent<Camera>();
        // The camera sits 100 units in front of z 0; an orthographic size of 400 is half of 800,
        // so it sees y -400 to 400 and one unit is one pixel.
        camera.transform.localPosition = new Vector3(0, 0, -100);
        camera.orthographic = true;
        camera.orthographicSize = ScreenHeight / 2f;
        return camera;
    }

    private static QuestMain.ImageNumber Digits(GameObject go, int count)
    {
        // Each call builds its own Numbers atlas with number_0 to number_9.
        UIAtlas numbers = Atlas("Numbers", Names("number_", 0, 9));
        QuestMain.ImageNumber number = go.AddComponent<QuestMain.ImageNumber>();
        number.baseSpriteName = "number_";
        number.sprite = new List<UISprite>();
        for (int i = 0; i < count; i++)
        {
            // The integer division sets the spacing: with 7 digits count/2 is 3, giving x 90, 60
            // down to -90, so Digit1 is rightmost; the 32-wide sprites on a 30 pitch overlap by 2.
            number.sprite.Add(Sprite("Digit" + (i + 1), go, numbers, "number_0", 30 * (count / 2 - i), 0, 32, 48));
        }
        return number;
    }

    /// <summary>The dragons' sprites: dragon_0_1 (never met), dragon_N_1 and dragon_N_2, and the cracks.</summary>
    private static UIAtlas DragonAtlas()
    {
        // The default sprite comes first, then two per character, then four cracks: 1 + 2 *
        // MaxCharacter + 4 names.
        List<string> names = new List<string> { CollectionManager.DefaultSpriteName };
        for (int n = 1; n <= CollectionManager.MaxCharacter; n++)
        {
            names.Add("dragon_" + n + "_1");
            names.Add("dragon_" + n + "_2");
        }
        names.AddRange(Names("crack_", 1, 4));
        return Atlas("Dragons", names);
    }

    /// <summary>
    /// Both ends are included: Names("number_", 0, 9) gives ten names.
    /// </summary>
    private static List<string> Names(string prefix, int first, int last)
    {
        List<string> names = new List<string>();
        for (int i = first; i <= last; i++)
        {
            names.Add(prefix + i);
        }
        return names;
    }

    /// <summary>An atlas of blank 256 x 256 sprites on a 2048-pixel texture, kept on an inactive object as a prefab would be.</summary>
    private static UIAtlas Atlas(string name, List<string> sprites)
    {
        // The atlas node is inactive, like a prefab kept outside the scene.
        UIAtlas atlas = Node("Atlas " + name, null, active: false).AddComponent<UIAtlas>();
        atlas.texture = new Texture2D(2048, 2048) { name = name };
        for (int i = 0; i < sprites.Count; i++)
        {
            // Eight 256-pixel cells fit across 2048 pixels, so sprite 9 lands at (256, 256); outer
            // equals inner, so no sprite has a border.
            Rect rect = new Rect(256 * (i % 8), 256 * (i / 8), 256, 256);
            atlas.spriteList.Add(new UIAtlas.Sprite { name = sprites[i], outer = rect, inner = rect });
        }
        return atlas;
    }
}
