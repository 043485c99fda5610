/*
 * Builds each scene's object tree in code, then wires it. Splash or Main makes hand-placed
 * objects, components, animator controllers and clips, and stores references straight into the
 * scripts' fields. Roots are created switched off and recorded in _made, so no script's Awake or
 * OnEnable runs while the tree is half built. Fill then walks the game scripts under those roots
 * and gives each still-null serialized field a value: the one component of that type, a named
 * child, or a blank asset. Steps that need Fill's objects, such as the reparenting by Under, come
 * after it, and Wake runs last to switch the roots on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: builds in code what the build's two scenes hold (scene 0: splash and SDK, scene 1: the
/// game), with the objects, components, references, prefabs and animation clips the scripts read.
/// Scenes.Build is the list of the build's scenes, by index.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Each entry is a whole scene build on its own: it clears _made first and ends with Fill then
    /// Wake, so one entry never sees the roots of another.
    /// </summary>
    public static readonly Action[] Build = { Splash, Main };

    // objects made by hand in the scene being built; Fill reuses one where it is the only one of a type
    static List<GameObject> _made = new List<GameObject>();

    static void Splash()
    {
        // Empties the list so that Fill and Wake see only the roots made by this build.
        _made.Clear();
        // Roots start inactive, because AddComponent on an inactive object holds back Awake until
        // Wake turns the root on, after Fill has set the references.
        GameObject app = Obj("GameApp", null, false);
        Add<GameApp>(app);

        // the SDK object keeps itself across scenes, so its dialogs are its children
        GameObject sdkCanvas = Obj("EldaRaSDK", null, false, true);
        Add<CanvasScaler>(sdkCanvas);
        EldaRaSDK sdk = Add<EldaRaSDK>(sdkCanvas);
        // Each dialog holder starts inactive under the SDK canvas and is wired into its EldaRaSDK
        // field here, so Fill finds these fields already set and skips them.
        sdk.m_TGAntiaddiction = Obj("TGAntiaddiction", sdkCanvas.transform, false, true).transform;
        TGAntiaddictionUI anti = Add<TGAntiaddictionUI>(sdk.m_TGAntiaddiction.gameObject);
        anti.m_Item_Prompt = Obj("Item_Prompt", anti.transform, false, true).transform;
        Obj("Img_Bg", anti.m_Item_Prompt, true, true);
        Add<Text>(Obj("Tx_Show", anti.m_Item_Prompt, true, true));
        sdk.m_MaskLoading = Obj("MaskLoading", sdkCanvas.transform, false, true).transform;
        sdk.m_TGAgeIcon = Obj("TGAgeIcon", sdkCanvas.transform, false, true).transform;
        sdk.m_TGAgeAppropriate = Obj("TGAgeAppropriate", sdkCanvas.transform, false, true).transform;
        // Set by hand because this scene holds two Tx_Show texts, the prompt's and this one, so
        // Fill's one-of-a-type rule could not choose between them.
        Add<TGAgeAppropriate>(sdk.m_TGAgeAppropriate.gameObject).m_TxShow = Add<Text>(Obj("Tx_Show", sdk.m_TGAgeAppropriate, true, true));
        sdk.m_TGPrivacyPolicy = Obj("TGPrivacyPolicy", sdkCanvas.transform, false, true).transform;
        Add<TGPrivacyPolicy>(sdk.m_TGPrivacyPolicy.gameObject);

        Add<LySplash>(Obj("LySplash", null, false));
        // Fill must come before Wake so that every reference is in place when the scripts' Awake
        // and OnEnable read it.
        Fill();
        Wake();
    }

    static void Main()
    {
        _made.Clear();
        GameObject cameras = Obj("Cameras", null, false);
        // the canvas is drawn by the UI camera at 0.06008 world units a pixel, the scale the
        // game's proportions (GameFrameAdaptation) are measured against
        Camera uiCamera = Add<Camera>(Obj("UICamera", cameras.transform));
        // With the canvas scaled by the same 0.06008, a 1280-pixel-high screen gives an
        // orthographic size of 38.45, a view 76.90 units high, which is exactly 1280 × 0.06008, so
        // the canvas fills the UI camera from top to bottom.
        uiCamera.orthographicSize = Screen.height / 2f * 0.06008f;
        uiCamera.transform.position = new Vector3(0, 0, -20);
        Camera gameCamera = Add<Camera>(Obj("GameCamera", cameras.transform));
        gameCamera.orthographicSize = 20;
        // The tag makes lookups of the main camera return the game camera rather than the UI
        // camera.
        gameCamera.tag = "MainCamera";
        gameCamera.transform.position = new Vector3(0, 0, -20);

        // the canvas: 720 x 1280 units, one unit a pixel, centred on the UI camera
        GameObject canvas = Obj("Canvas", null, false, true);
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        // The canvas is sized to the screen in pixels, so this scale turns its pixel units into
        // the world units the UI camera's size was set from.
        canvas.transform.localScale = Vector3.one * 0.06008f;
        Add<CanvasScaler>(canvas).referenceResolution = new Vector2(720, 1280);
        UIManager ui = Add<UIManager>(canvas);
        // Landscape images 1 to 3 are made as active parentless objects and passed through
        // Player.Asset; Wake only switches on roots that are off, so it leaves these alone.
        ui.LandscapePrefabs = Enumerable.Range(1, 3).Select(i => Player.Asset(Obj("LandscapeImg (" + i + ")", null, true, true))).ToArray();

        GameObject world = Obj("World", null, false);
        GameFrameAdaptation adaptation = Add<GameFrameAdaptation>(Obj("GameFrameAdaptation", world.transform));
        adaptation._uiCamera = uiCamera;
        adaptation._gameCamera = gameCamera;
        adaptation._uiCanvas = (RectTransform)canvas.transform;
        adaptation._adpTrans = Obj("AdpTrans", adaptation.transform).transform;
        adaptation._adpTrans.localPosition = new Vector3(10, 0, 0);

        // every layer starts inactive, in the order they are drawn
        LyMain main = Layer<LyMain>(canvas, "LyMain");
        // the game layer's out clip outlasts the waits its panel starts before it goes: the section
        // end's hiding of the panel (0.5 s) and the plant unlock's charge (1.3 s)
        LyGame game = Layer<LyGame>(canvas, "LyGame", 1.5f);
        Layer<LyLevels>(canvas, "LyLevels");
        Layer<lyClearance>(canvas, "lyClearance");
        Layer<LySetting>(canvas, "LySetting");
        LyPlant plant = Layer<LyPlant>(canvas, "LyPlant");
        Layer<LyGetSeed>(canvas, "LyGetSeed");
        Layer<lyDDaily>(canvas, "lyDDaily");
        Layer<LyDPower>(canvas, "LyDPower");
        Layer<LyVideo>(canvas, "LyVideo");
        Layer<LySpin>(canvas, "LySpin");
        Layer<LyShare>(canvas, "LyShare");
        Layer<lyPause>(canvas, "lyPause");
        Layer<LyFailed>(canvas, "LyFailed");
        Layer<lyDBonusLevelAds>(canvas, "lyDBonusLevelAds");
        Layer<LyCoins>(canvas, "LyCoins");
        LyDLoadRes loadRes = Layer<LyDLoadRes>(canvas, "LyDLoadRes");
        // The loading layer is the only layer switched on, so when the canvas wakes it is the one
        // that shows; its bar starts empty at a fill of 0.
        loadRes.gameObject.SetActive(true);
        loadRes.LoadingBar = Add<Image>(Obj("LoadingBar", loadRes.transform, true, true));
        loadRes.LoadingBar.fillAmount = 0;
        // LyLoad starts inactive like the layers, but without an Animator of its own.
        Add<LyLoad>(Obj("LyLoad", canvas.transform, false, true));
        CompleteUI complete = Add<CompleteUI>(Obj("CompleteUI", canvas.transform, false, true));
        // With no trigger the clip is named enter and, marked as the entry clip, plays on enable;
        // a second event is added so that two functions are called together at its 0.5 s end.
        AnimationClip enter = Clip(null, 0.5f, "EventAnimEndEpisode1", true);
        enter.AddEvent(new AnimationEvent { time = 0.5f, functionName = "EventEnterAnimEnd" });
        // The panel gets the entry clip plus an out clip of 0.33 s that calls EventCloseAnimEnd
        // when it finishes.
        Add<Animator>(complete.gameObject).runtimeAnimatorController = Ctrl(enter, Clip("out", 0.33f, "EventCloseAnimEnd"));
        Add<XFramework.FPS>(Obj("FPS", canvas.transform));

        // The game frame is a 640 × 640 UI rect inside the game layer, which GameFrameAdaptation
        // holds in _gameFrame.
        adaptation._gameFrame = (RectTransform)Obj("GameFrame", game.transform, true, true).transform;
        adaptation._gameFrame.sizeDelta = new Vector2(640, 640);
        ui.TestMode = Obj("TestMode", canvas.transform, false, true);
        ui.LyPlant = plant;

        // The lookup includes inactive objects because every layer is still switched off; without
        // that flag the array would be empty and [0] would throw.
        lyDDaily daily = canvas.GetComponentsInChildren<lyDDaily>(true)[0];
        // Seven day items, Day1 to Day7, all active children of the daily layer.
        daily.DailyItems = Enumerable.Range(1, 7).Select(d => Add<DailyItem>(Obj("Day" + d, daily.transform, true, true))).ToArray();
        // A single HowToPlay asset is shared by the failed, levels, plant and game screens.
        GameObject hand = HowToPlay();
        LyFailed failed = canvas.GetComponentsInChildren<LyFailed>(true)[0];
        failed._obj_howToPlay = hand;
        // The failed screen gets only the Backward prop, and its icon is discarded.
        Prop(failed.transform, "Backward", out failed.tx_pBackward, out failed.BackTimesRedPoint, out Image _);
        canvas.GetComponentsInChildren<LyLevels>(true)[0].ObjHowToPlay = hand;
        plant.HowToPlayPrefab = hand;
        game._obj_howToPlay = hand;
        // These helpers set fields by hand before Fill, which then skips those fields because they
        // are no longer null.
        GameHud(game);
        MainMenu(main);
        LevelsBrowser(canvas.GetComponentsInChildren<LyLevels>(true)[0]);
        Plant(plant);
        Board(world, game);
        Fill();
        // PropPrefab is not set anywhere above, so these two lines come after Fill, which gives an
        // empty field whose name holds prefab a parentless asset.
        Add<Image>(plant.PropPrefab.gameObject);
        Add<Button>(plant.PropPrefab.gameObject);
        // what the code shows or hides through a holder sits under that holder: the level-complete
        // panel's effects and buttons, the plant hint, the screenshot's bar and image, the plant's prices
        Under(game.PnOverUI, game.UpgradeImg.transform, game.AboutDiamond.transform, game.NoAdsButton.transform, game.NoIntoPlantUiButton.transform,
            game.CoinEffect, game.BoxStarEffect.transform, game.PlantLock, game.UnlockPlantEffect, game.PassEffect, game.DiamondEffect);
        // Fill creates GameObject-typed fields as inactive children of their owner; Under moves
        // them beneath their holder, keeping their local placement, so that they show and hide
        // with it.
        Under(main.LockPlantImg, main.UnloadPlantLv);
        Under(game.ScreenShotBar, game.ScreenShotText);
        Under(game.ScreenShotAnim, game.ScreenShotImg);
        Under(plant.UpGradePower, plant.UpGradePowerNum);
        Under(plant.UpGradeDaimond, plant.DaimondUpgradeObj.transform, plant.FreeUpgradeObj.transform);
        Under(plant.DaimondUpgradeObj, plant.UpGradeDaimondNum);
        // a creator's countdown shows until the creator hides its holder when the time is up
        Under(plant.PropPrefab.TimeObj, plant.PropPrefab.Countdown);
        // Turned on here because Fill makes every field typed GameObject inactive.
        plant.PropPrefab.TimeObj.SetActive(true);
        // Last step: wakes the roots in the order they were made and empties _made.
        Wake();
    }

    static void GameHud(LyGame game)
    {
        // The level bar has two pairs of in and out clips, each 0.33 s long.
        game.BarLevel = Obj("BarLevel", game.transform, true, true);
        Add<Animator>(game.BarLevel).runtimeAnimatorController = Ctrl(Clip("in", 0.33f), Clip("in1", 0.33f), Clip("out", 0.33f), Clip("out1", 0.33f));
        // The level-complete panel starts hidden and has only an out clip.
        game.PnOverUI = Obj("PnOverUI", game.transform, false, true);
        Add<Animator>(game.PnOverUI).runtimeAnimatorController = Ctrl(Clip("out", 0.33f));
        // the level-complete panel's own objects: its level bar, progress bar, plant bar and box
        Transform panel = game.PnOverUI.transform;
        game.CurLevelBarText = Shadowed("CurLevelBarText", panel);
        game.GameProgress = Obj("GameProgress", panel, false, true);
        game.ProgressValueImage = Add<Image>(Obj("ProgressValueImage", game.GameProgress.transform, true, true));
        game.ProgressValue = Add<Text>(Obj("ProgressValue", game.GameProgress.transform, true, true));
        game.UnlockPlantBar = Obj("UnlockPlantBar", panel, false, true);
        game.UnlockPlantBarValue = Add<Image>(Obj("UnlockPlantBarValue", game.UnlockPlantBar.transform, true, true));
        game.UnlockPlantText = Add<Text>(Obj("UnlockPlantText", game.UnlockPlantBar.transform, true, true));
        game.OverUIBoxParent = Obj("OverUIBoxParent", panel, false, true);
        game.OverUIBoxPos = Obj("OverUIBoxPos", game.OverUIBoxParent.transform, true, true).transform;
        // The box effect gets an Animator but no controller here.
        game.OpenBoxEffect = Add<SkeletonGraphic>(Obj("OpenBoxEffect", game.PnOverUI.transform, false, true));
        Add<Animator>(game.OpenBoxEffect.gameObject);
        game.SuperimposedImg = Obj("SuperimposedImg", game.transform, false, true);
        Add<Image>(game.SuperimposedImg);
        // Like the main menu's plant button, it has in, out and a 0.5 s jump clip.
        game.PlantButton = Button("PlantButton", game.PnOverUI.transform);
        Add<Animator>(game.PlantButton.gameObject).runtimeAnimatorController = Ctrl(Clip("in", 0.33f), Clip("out", 0.33f), Clip("jump", 0.5f));
        // The Next button sits inside its own active holder, and the field keeps only its
        // transform.
        game.NextLevelBtn = Obj("NextLevelBtn", Obj("NextLevelHolder", game.PnOverUI.transform, true, true).transform, true, true).transform;
        game.NextLevelBtnText = Shadowed("NextLevelBtnText", game.NextLevelBtn);
        game.AdsButton = Button("AdsButton", game.PnOverUI.transform);
        game.AdsBtnText = Shadowed("AdsBtnText", game.AdsButton.transform);
        game.DiamondNumText = Add<Text>(Obj("DiamondNumText", game.PnOverUI.transform, true, true));
        game.TitleText = Add<Text>(Obj("TitleText", game.PnOverUI.transform, true, true));
        // the prop buttons, which the game shows and hides together
        game.BottomBtns = Obj("BottomBtns", game.transform, false, true);
        // Only the prop row is listed as hidden for a screenshot.
        game.ScreenShotHideObjs = new[] { game.BottomBtns };
        Prop(game.BottomBtns.transform, "Backward", out game.tx_pBackward, out game.BackTimesRedPoint, out game.im_backward);
        Prop(game.BottomBtns.transform, "Hint", out game.tx_pHint, out game.HintTimesRedPoint, out game.im_hint);
        Prop(game.BottomBtns.transform, "Solve", out game.tx_pSlove, out game.SolveTimesRedPoint, out game.im_solve);
    }

    // a prop button: its icon, the coin price under a holder, and the count badge with its text
    static void Prop(Transform parent, string name, out Text price, out GameObject badge, out Image icon)
    {
        // The button is active and carries the icon Image itself.
        GameObject button = Obj(name + "Btn", parent, true, true);
        icon = Add<Image>(button);
        // The price text sits inside a PriceBg holder rather than directly on the button.
        price = Add<Text>(Obj("Price", Obj("PriceBg", button.transform, true, true).transform, true, true));
        // The count badge starts inactive, and its Count text is not returned.
        badge = Obj("RedPoint", button.transform, false, true);
        Add<Text>(Obj("Count", badge.transform, true, true));
    }

    static void MainMenu(LyMain main)
    {
        main.BtnStartAnim = Add<Animator>(Obj("BtnStart", main.transform, true, true));
        // Two controllers are kept on LyMain and neither is put on the BtnStart Animator here.
        main.BtnStartAC1 = Ctrl(Clip("in", 0.33f), Clip("out", 0.33f));
        main.BtnStartAC2 = Ctrl(Clip("in", 0.33f), Clip("out", 0.33f));
        main.MyPlantButton = Button("MyPlantButton", main.transform);
        Add<Animator>(main.MyPlantButton.gameObject).runtimeAnimatorController = Ctrl(Clip("in", 0.33f), Clip("out", 0.33f), Clip("jump", 0.5f));
        main.ProgressContent = Obj("ProgressContent", main.transform, true, true).transform;
        // the progress bar: a mark for each level of the longest shipped section
        main.Progresses = Enumerable.Range(1, 8).Select(i =>
        {
            // Each mark has a Done child that starts on and a Current child that starts off.
            GameObject progress = Obj("Progress" + i, main.ProgressContent, true, true);
            Obj("Done", progress.transform, true, true);
            Obj("Current", progress.transform, false, true);
            return progress;
        }).ToArray();
    }

    // the two lists of the levels screen: sections (1115 units a row) and levels (three a row)
    static void LevelsBrowser(LyLevels levels)
    {
        // Section rows are 1000 high with a gap of 115, which gives the 1115 between rows.
        levels.scr_sections = Scroll<ItemSection>(levels, "Sections", 1000, 115);
        // obj_item holds the template as a ScrollItem, so it is cast back to reach the section's
        // own fields.
        ItemSection section = (ItemSection)levels.scr_sections.obj_item;
        section._imgStatus = Add<Image>(Obj("ImgStatus", section.transform, true, true));
        Obj("Crown", section._imgStatus.transform, true, true);
        // The crown clip sends AnimEnd after 1 s to the same object, where CrownAnimEnd is
        // attached.
        Add<Animator>(section._imgStatus.gameObject).runtimeAnimatorController = Ctrl(Clip("show", 1f, "AnimEnd"));
        Add<CrownAnimEnd>(section._imgStatus.gameObject);
        // The lock and its Open child both start inactive; the lock's show clip lasts 1.833 s.
        section._Lock = Obj("Lock", section.transform, false, true);
        Obj("Open", section._Lock.transform, false, true);
        Add<Animator>(section._Lock).runtimeAnimatorController = Ctrl(Clip("show", 1.833f));
        // Level items are 200 high with a gap of 30.
        levels.scr_levels = Scroll<ItemLevel>(levels, "Levels", 200, 30);
    }

    static ScrollView Scroll<T>(LyLevels levels, string name, float height, float gap) where T : ScrollItem
    {
        // The list starts inactive; its Content holds one active template item of type T.
        ScrollView scroll = Add<ScrollView>(Obj(name, levels.transform, false, true));
        scroll.trans_content = (RectTransform)Obj("Content", scroll.transform, true, true).transform;
        T item = Add<T>(Obj("Item", scroll.trans_content, true, true));
        item.ITEM_HEIGHT = height;
        item.ITEM_GAP = gap;
        item._scrollView = scroll;
        item._rTrans_me = (RectTransform)item.transform;
        // The item's out clip calls OnAnimOutFinished at 0.33 s, when the clip ends.
        item._myAnimator = Add<Animator>(item.gameObject);
        item._myAnimator.runtimeAnimatorController = Ctrl(Clip("in", 0.33f), Clip("out", 0.33f, "OnAnimOutFinished"));
        scroll.obj_item = item;
        return scroll;
    }

    // the plant screen: the plant's image, its water (held down) and upgrade buttons, and the
    // effect prefabs it picks by level
    static void Plant(LyPlant plant)
    {
        plant.PlantTran = Add<Image>(Obj("Plant", plant.transform, true, true)).transform;
        // The Button helper makes the object active, so each upgrade button is switched off right
        // after.
        plant.UpGradePower = Button("UpGradePower", plant.transform).gameObject;
        plant.UpGradePower.SetActive(false);
        // LongPressGrade is linked back to the plant screen it belongs to.
        Add<LongPressGrade>(plant.UpGradePower).LyPlant = plant;
        plant.UpGradeDaimond = Button("UpGradeDaimond", plant.transform).gameObject;
        plant.UpGradeDaimond.SetActive(false);
        // Four energy effects, with each Index equal to its position 0 to 3 in the array; each has
        // Left and Right children.
        plant.EnergyEffects = Enumerable.Range(0, 4).Select(i =>
        {
            EnergyEffect effect = Add<EnergyEffect>(Player.Asset(Obj("EnergyEffect" + i, null, true, true)));
            effect.Index = i;
            effect.LeftBansTrans = Obj("Left", effect.transform, true, true).transform;
            effect.RightBansTrans = Obj("Right", effect.transform, true, true).transform;
            return effect;
        }).ToArray();
        // Three upgrade effects, numbered 1 to 3, each an asset carrying AutoRemove.
        plant.UpgradeEffects = Enumerable.Range(1, 3).Select(i => Add<AutoRemove>(Player.Asset(Obj("e_plant_upgrade" + i, null, true, true)))).ToArray();
    }

    static GameObject HowToPlay()
    {
        GameObject hand = Player.Asset(Obj("HowToPlay", null, true, true));
        // One 1 s clip for each direction plus click, each started by its own trigger.
        Add<Animator>(hand).runtimeAnimatorController = Ctrl(new[] { "right", "left", "down", "up", "click" }.Select(t => Clip(t, 1f)).ToArray());
        return hand;
    }

    static void Under(GameObject holder, params Component[] children)
    {
        foreach (Component child in children)
        {
            // Passing false keeps each child's local position, rotation and scale, so the move
            // changes only its parent, and with it when it is shown.
            child.transform.SetParent(holder.transform, false);
        }
    }

    static Button Button(string name, Transform parent)
    {
        GameObject go = Obj(name, parent, true, true);
        Add<Image>(go);
        // The Image comes before the Button so the button has a graphic on the same object.
        return Add<Button>(go);
    }

    static TxShadow Shadowed(string name, Transform parent)
    {
        TxShadow shadow = Add<TxShadow>(Obj(name, parent, true, true));
        shadow._text = Add<Text>(Obj("Text", shadow.transform, true, true));
        shadow._shadowText = Add<Text>(Obj("Shadow", shadow.transform, true, true));
        // The shadow text starts disabled, so only the main text is drawn at first.
        shadow._shadowText.enabled = false;
        return shadow;
    }

    // the Game object with its board, pools, hint and fold, and the block prefabs
    static void Board(GameObject world, LyGame gameUI)
    {
        // The Game object sits under World, so it stays inactive until Wake switches World on.
        GameObject gameObj = Obj("Game", world.transform);
        Game game = Add<Game>(gameObj);
        game.GameUI = gameUI;
        // Every clip except in ends with OnAnimEnd; the four shake clips last 0.3 s and the in and
        // out clips 0.5 s.
        Add<Animator>(gameObj).runtimeAnimatorController = Ctrl(
            Clip("in", 0.5f, "OnAnimGameStartFinished"), Clip("out", 0.5f, "OnAnimEnd"),
            Clip("OnShark1", 0.3f, "OnAnimEnd"), Clip("OnShark2", 0.3f, "OnAnimEnd"), Clip("OnShark3", 0.3f, "OnAnimEnd"), Clip("OnShark4", 0.3f, "OnAnimEnd"));
        Add<TouchUtils>(gameObj);
        game._boardTrans = Obj("Board", gameObj.transform).transform;
        game.sp_boardBg = Add<SpriteRenderer>(Obj("BoardBg", game._boardTrans));
        game.sp_boardBgImage = Add<SpriteRenderer>(Obj("BoardBgImage", game._boardTrans));
        game.sp_boardFrame = Add<SpriteRenderer>(Obj("BoardFrame", game._boardTrans));
        game.GoldAnimPos = Obj("GoldAnimPos", gameObj.transform).transform;

        // The pool is made inactive and switched on only after its settings and prefabs are set;
        // it still does not wake until World is switched on.
        BlockBufferPool pool = Add<BlockBufferPool>(Obj("BlocksPool", game._boardTrans, false));
        game._blocksPool = pool;
        pool._poolSize = 20;
        pool._goldPoolSize = 4;
        // the board's holders sit under the pool, which the screenshot hides and shows as a whole;
        // the spare blocks have a holder of their own
        pool._defaultParent = Obj("Spares", pool.transform).transform;
        pool._ballsParent = Obj("Balls", pool.transform).transform;
        pool._foldParent = Obj("Folds", pool.transform).transform;
        pool._ScreenshotParent = Obj("Screenshot", pool.transform, false).transform;
        // The array holds 19 materials, with block type t at index t − 1; hole and gold get fixed
        // names, and every other type takes its texture path without the texture/ prefix, so
        // texture/abc would give abc.
        pool._meterial = Enumerable.Range(1, 19).Select(t => new Material((Shader)null)
        {
            name = t == (int)BlockType.BlockMinus ? "block_hole" : t == (int)BlockType.BlockGold ? "block_gold" : resource.c_path_blockTexture[t].Substring("texture/".Length)
        }).ToArray();
        // Both prefabs come from BlockPrefab; only the material name on the model differs.
        pool._prefeb = BlockPrefab("Block", "block");
        pool._goldPrefeb = BlockPrefab("Gold", "block_gold");
        // Switched on now so that it wakes along with World.
        pool.gameObject.SetActive(true);

        BlockHint hint = Add<BlockHint>(Obj("BlockHint", game._boardTrans));
        game._blockHint = hint;
        hint._parent_hint = hint.transform;
        hint._Obj_hint = Player.Asset(Obj("Hint", null));
        // The hint asset is tagged hint and carries only a SpriteRenderer.
        hint._Obj_hint.tag = "hint";
        Add<SpriteRenderer>(hint._Obj_hint);

        BlockFold fold = Add<BlockFold>(Obj("BlockFold", hint.transform));
        game._blockFold = fold;
        fold._animator = Add<Animator>(fold.gameObject);
        string[] names = { "foldUp", "foldRight", "foldDown", "foldLeft" };
        // Success clips have triggers 1 to 4 and are then renamed foldUp, foldRight, foldDown and
        // foldLeft; each lasts 0.4 s, calls EventChangeDir at 0.2 s and EventFoldFinished at the
        // end.
        fold._animator.runtimeAnimatorController = Ctrl(Enumerable.Range(1, 4).Select(a =>
        {
            AnimationClip clip = Clip(a.ToString(), 0.4f, "EventFoldFinished");
            clip.name = names[a - 1];
            clip.AddEvent(new AnimationEvent { time = 0.2f, functionName = "EventChangeDir" });
            return clip;
        }).Concat(Enumerable.Range(1, 4).Select(a => Clip((a + (int)FoldSuccessProp.FAIL_OUT).ToString(), 0.4f, "EventFoldErrorFinished"))).ToArray());

        // the effects loaded by path
        GameObject holeAn = Player.Asset(Obj("blockHoleAn3d", null), "prefabs/blockHoleAn3d");
        Add<MeshRenderer>(Obj("block_blue", holeAn.transform));
        GameObject blockColor = Player.Asset(Obj("blockColor", null), "prefabs/blockColor");
        // The colorBg renderer gets a material named colorBg; the side renderer gets none.
        Add<SpriteRenderer>(Obj("colorBg", blockColor.transform)).material = new Material((Shader)null) { name = "colorBg" };
        Add<SpriteRenderer>(Obj("side", blockColor.transform));
        foreach (string effect in new[] { "e_ice", "e_ice2", "effect_chain", "e_xuanwo" })
            Player.Asset(Obj(effect, null), "prefabs/" + effect);
    }

    // a block prefab: the Block with its Animator, collider and model (the mesh the material goes on)
    static Block BlockPrefab(string name, string material)
    {
        // The prefab root is an asset made active, so Wake skips it.
        GameObject root = Player.Asset(Obj(name, null));
        Block block = Add<Block>(root);
        block._model = Obj("Model", root.transform);
        Add<MeshRenderer>(block._model).material = new Material((Shader)null) { name = material };
        AnimationClip blockIn = Clip("in", 0.3f, "OnBlockInAnimFinished");
        // The in clip lists the Model child as switched on, and calls OnBlockInAnimFinished at 0.3
        // s.
        blockIn.activates.Add(("Model", true));
        Add<Animator>(root).runtimeAnimatorController = Ctrl(blockIn, Clip("happy", 0.5f));
        // The collider is a square of one model width with a depth of 1, and BlockCollider links
        // it back to its Block.
        Add<BoxCollider>(root).size = new Vector3(Block._modelWidth, Block._modelWidth, 1);
        Add<BlockCollider>(root)._block = block;
        return block;
    }

    static T Layer<T>(GameObject canvas, string name, float outLength = 0.33f) where T : XLayer
    {
        // Each layer starts inactive as a UI child of the canvas, in the order Layer is called.
        GameObject layer = Obj(name, canvas.transform, false, true);
        // The in clip is always 0.33 s; the out clip's length comes from outLength, 0.33 s unless
        // the caller passes another value.
        Add<Animator>(layer).runtimeAnimatorController = Ctrl(Clip("in", 0.33f, "OnAnimEnterFinish"), Clip("out", outLength, "OnAnimCloseFinish"));
        return Add<T>(layer);
    }

    static RuntimeAnimatorController Ctrl(params AnimationClip[] clips)
    {
        // Called with no clips, it gives the empty controller that Fill uses for unset controller
        // fields.
        return new RuntimeAnimatorController { animationClips = clips };
    }

    // a clip started by `trigger` (or played on enable), sending `endEvent` when it ends
    static AnimationClip Clip(string trigger, float length, string endEvent = null, bool entry = false)
    {
        // A null trigger names the clip enter; the trigger itself stays null.
        AnimationClip clip = new AnimationClip { name = trigger ?? "enter", trigger = trigger, length = length, entry = entry };
        if (endEvent != null)
        {
            // The end event fires at exactly the clip's length.
            clip.AddEvent(new AnimationEvent { time = length, functionName = endEvent });
        }
        return clip;
    }

    static GameObject Obj(string name, Transform parent, bool active = true, bool ui = false)
    {
        // UI objects get a RectTransform from the start, since a plain Transform cannot be swapped
        // for one later.
        GameObject go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        // Active state is set before parenting, so a child made inactive never runs Awake under an
        // active parent.
        go.SetActive(active);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        else
        {
            // Only parentless objects are recorded; Fill starts from these roots and Wake switches
            // them on.
            _made.Add(go);
        }
        return go;
    }

    static T Add<T>(GameObject go) where T : Component
    {
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Gives every still-empty serialized reference of the scene's scripts what the scene would:
    /// the one component of that type the start made, or a blank child carrying the field's type
    /// (prefabs, named so, become blank assets); arrays and lists start empty.
    /// </summary>
    static void Fill()
    {
        // prefabs made by hand keep their empty references, as the prefab assets do
        List<Component> all = _made.Where(g => g.activeInHierarchy || !g.activeSelf).SelectMany(g => g.GetComponentsInChildren<Component>(true)).ToList();
        // Only components whose type has no namespace are queued, that is the game's own scripts;
        // engine, UI and Spine components and XFramework.FPS are skipped, and every queued
        // component starts at depth 0.
        Queue<(Component, int)> todo = new Queue<(Component, int)>(all.Where(c => c.GetType().Namespace == null).Select(c => (c, 0)));
        while (todo.Count > 0)
        {
            (Component owner, int depth) = todo.Dequeue();
            // Walks each class from the script up to, but not including, MonoBehaviour;
            // DeclaredOnly makes every level list just its own fields, so no field is handled
            // twice.
            for (Type t = owner.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Value-typed fields are never changed, since their boxed value is never null;
                    // strings and any other type that matches no branch below stay null.
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(HideInInspector)) || f.GetValue(owner) != null)
                    {
                        continue;
                    }
                    Type ft = f.FieldType;
                    if (ft.IsArray)
                    {
                        f.SetValue(owner, Array.CreateInstance(ft.GetElementType(), 0));
                    }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        f.SetValue(owner, Activator.CreateInstance(ft));
                    }
                    else if (ft == typeof(Material) || ft == typeof(Sprite) || ft == typeof(Shader))
                    {
                        // Materials and sprites are new blank objects named after the field; a
                        // shader is looked up by the field's name.
                        f.SetValue(owner, ft == typeof(Material) ? new Material((Shader)null) { name = f.Name } : ft == typeof(Sprite) ? (object)new Sprite { name = f.Name } : Shader.Find(f.Name));
                    }
                    else if (ft == typeof(RuntimeAnimatorController))
                    {
                        f.SetValue(owner, Ctrl());
                    }
                    else if (typeof(Component).IsAssignableFrom(ft) || ft == typeof(GameObject))
                    {
                        // all is collected once, before any filling, so components Fill makes
                        // itself are never counted here.
                        List<Component> same = all.Where(c => ft.IsInstanceOfType(c)).ToList();
                        // Transforms are left out because every object has one, so one match would
                        // mean nothing; a single match of any other component type is reused as it
                        // is.
                        if (ft != typeof(GameObject) && ft != typeof(Transform) && ft != typeof(RectTransform) && same.Count == 1)
                        {
                            f.SetValue(owner, same[0]);
                            continue;
                        }
                        // prefabs: fields named so, and the coin a coin effect copies
                        bool prefab = f.Name.ToLower().Contains("prefab") || f.Name.ToLower().Contains("prefeb") || owner is ShowCoinEffect;
                        bool ui = owner.transform is RectTransform;
                        // Prefabs get no parent; other new objects go under the owner. Component
                        // fields start active and GameObject fields inactive.
                        GameObject go = Obj(f.Name, prefab ? null : owner.transform, ft != typeof(GameObject), ui);
                        if (prefab)
                        {
                            Player.Asset(go);
                            // Prefabs become assets and are switched on, so Wake, which only turns
                            // on roots that are off, passes over them.
                            go.SetActive(true);
                        }
                        // Selectable fields, and GameObject fields ending in Btn or Button, get an
                        // Image; the GameObject ones also get a Button.
                        if (typeof(Selectable).IsAssignableFrom(ft) || ft == typeof(GameObject) && (f.Name.EndsWith("Btn") || f.Name.EndsWith("Button")))
                        {
                            go.AddComponent<Image>();
                            if (ft == typeof(GameObject))
                            {
                                go.AddComponent<Button>();
                            }
                        }
                        // GameObject and Transform fields take the object or its transform; every
                        // other field gets a new component of its type.
                        Component c = ft == typeof(GameObject) || typeof(Transform).IsAssignableFrom(ft) ? go.transform : go.AddComponent(ft);
                        f.SetValue(owner, ft == typeof(GameObject) ? (object)go : c);
                        // Components Fill makes are filled too, up to depth 2: a depth-0 script's
                        // new component is queued at 1, that one's at 2, and a depth-2 component's
                        // new children are not queued, which ends chains of types that keep
                        // referring to each other.
                        if (c.GetType().Namespace == null && depth < 2)
                        {
                            todo.Enqueue((c, depth + 1));
                        }
                    }
                }
            }
        }
    }

    // turns the scene's roots on, in the order they were made: Awake and OnEnable run as a scene load sends them
    static void Wake()
    {
        // The list is copied first because activating a root runs scripts' Awake and OnEnable;
        // only parentless roots that are switched off are turned on.
        foreach (GameObject root in _made.Where(g => g.transform.parent == null && !g.activeSelf).ToList())
        {
            root.SetActive(true);
        }
        // Emptied so that the next scene build starts with no roots left over.
        _made.Clear();
    }
}
