/*
 * Builds each scene in code and registers each builder with Engine under the scene's name. Build
 * clears the shared lists, then runs the scene method. That method creates roots inactive through
 * Root and their children through Child, which records each child by name in named, and sets every
 * reference. Build then activates the roots in creation order, so components such as
 * CameraController see their fields set when they wake, as Unity defers Awake on inactive objects.
 * Templates for obstacles, fragments and the shell are made with Prefab and Engine.MakePrefab
 * instead of as roots. UIManager's groups are filled by reflection through Wire, matching field
 * names to child names.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using EZCameraShake;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the Splash and Game scenes as Unity would load them, with blank placeholder art: plain
/// objects with renderers, colliders and rigidbodies. Each scene is built inactive, wired, then
/// activated root by root.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The roots of the scene currently being built, which Build activates at the end.
    /// </summary>
    private static readonly List<GameObject> roots = new List<GameObject>();
    /// <summary>
    /// Every child made by Child, keyed by name; a repeated name keeps the last object. Roots are
    /// not recorded here.
    /// </summary>
    private static readonly Dictionary<string, GameObject> named = new Dictionary<string, GameObject>();

    public static void Register()
    {
        // Engine runs these builders by name; Program launches "Splash" first.
        Engine.RegisterScene("Splash", () => Build(Splash));
        Engine.RegisterScene("Game", () => Build(Game));
    }

    private static void Build(Action build)
    {
        // Clearing first keeps lookups in the new scene from resolving to objects of the previous
        // one.
        roots.Clear();
        named.Clear();
        build();
        foreach (GameObject root in roots) root.SetActive(true);
    }

    private static GameObject Root(string name, float x = 0, float y = 0, float z = 0)
    {
        var o = new GameObject(name);
        // Roots stay inactive so that components added during building do not start before wiring.
        o.SetActive(false);
        o.transform.position = new Vector3(x, y, z);
        roots.Add(o);
        return o;
    }

    private static GameObject Child(string name, GameObject parent, float x = 0, float y = 0, float z = 0, float scale = 1)
    {
        var o = new GameObject(name);
        // Passing false keeps the transform relative to the parent, so the local position and
        // scale set below apply inside it.
        o.transform.SetParent(parent.transform, false);
        o.transform.localPosition = new Vector3(x, y, z);
        o.transform.localScale = Vector3.one * scale;
        named[name] = o;
        return o;
    }

    private static Material Mat(string name) => new Material { name = name };

    // ---------------------------------------------------------------------------------- UI

    private static T Graphic<T>(GameObject o, bool shown) where T : Graphic
    {
        // A hidden graphic is both disabled and fully transparent, while a shown one is opaque
        // white. Screen's filters rely on both properties.
        T g = o.AddComponent<T>();
        g.enabled = shown;
        g.color = new Color(1, 1, 1, shown ? 1 : 0);
        return g;
    }

    private static GameObject Panel(string name, GameObject parent, bool shown)
    {
        GameObject o = Child(name, parent);
        Graphic<Image>(o, shown);
        return o;
    }

    private static Text Label(string name, GameObject parent, bool shown, string text = "")
    {
        Text t = Graphic<Text>(Child(name, parent), shown);
        t.text = text;
        return t;
    }

    private static Button Btn(string name, GameObject parent, bool shown, Action onClick = null)
    {
        GameObject o = Child(name, parent);
        Button b = o.AddComponent<Button>();
        b.image = Graphic<Image>(o, shown);
        // Only shown buttons start interactable, so a hidden button refuses taps until something
        // sets interactable.
        b.interactable = shown;
        // A listener is added only when an action is given; btn_noAds and btn_restorePurchase get
        // none.
        if (onClick != null) b.onClick.AddListener(() => onClick());
        return b;
    }

    private static Slider Sld(string name, GameObject parent, float value, Action<Slider> onChange)
    {
        GameObject o = Child(name, parent);
        Slider s = o.AddComponent<Slider>();
        s.image = Graphic<Image>(o, false);
        s.interactable = false;
        s.value = value;
        // The new value is ignored, and the slider itself is passed, so the handler reads
        // slider.value.
        s.onValueChanged.AddListener(_ => onChange(s));
        return s;
    }

    /// <summary>Fills each field of UIManager's groups with the object of the same name.</summary>
    private static void Wire(object group)
    {
        // Every public field of the group needs a child with the same name, or the lookup in named
        // throws and the scene build fails. A GameObject field gets the object itself; any other
        // field gets the object's first component of the field's type.
        foreach (FieldInfo f in group.GetType().GetFields())
        {
            GameObject o = named[f.Name];
            f.SetValue(group, f.FieldType == typeof(GameObject) ? o : o.GetComponent(f.FieldType));
        }
    }

    /// <summary>
    /// Takes the first component of the given type. An object without one throws instead of giving
    /// null.
    /// </summary>
    private static Component GetComponent(this GameObject o, Type type) => o.GetComponents(type)[0];

    // ---------------------------------------------------------------------------------- Splash

    private static void Splash()
    {
        GameObject root = Root("SceneTransmission");
        SceneTransmission transmission = root.AddComponent<SceneTransmission>();
        GameObject canvas = Root("Canvas");
        // Both buttons call SceneTransmission, the only other component in this scene.
        Btn("btn_threeTap", canvas, true, transmission.OnThreeTapButton);
        Btn("btn_oneTap", canvas, true, transmission.OnOneTapButton);
        transmission.adminIndicator = Child("adminIndicator", canvas);
        transmission.adminIndicator.AddComponent<SpriteRenderer>();
        // The admin indicator starts hidden.
        transmission.adminIndicator.SetActive(false);
    }

    // ---------------------------------------------------------------------------------- Game

    private static void Game()
    {
        // These roots come first, so they are activated before the managers and the camera.
        Root("FirebaseManager").AddComponent<FirebaseManager>();
        Root("QualityController").AddComponent<QualityController>();
        Root("FacebookSDK").AddComponent<FacebookSDK>();
        Root("AdManager").AddComponent<AdManager>();
        GameManager game = Root("GameManager").AddComponent<GameManager>();
        UIManager ui = Root("UIManager").AddComponent<UIManager>();
        LevelGenerator level = Root("LevelGenerator").AddComponent<LevelGenerator>();

        // The camera starts at (0, 5, -10); resetCamera returns it to this position.
        GameObject cam = Root("Main Camera", 0, 5, -10);
        CameraController cameraController = cam.AddComponent<CameraController>();
        cameraController.mainCam = cam.AddComponent<Camera>();
        // This half-height is read by CameraController.Awake as mostTop. Multiplied by the aspect,
        // it also gives the walls' half-width below.
        cameraController.mainCam.orthographicSize = 7.82f;
        // The camera moves through this rigidbody's velocity, which setSpeed sets.
        cameraController.rigid = cam.AddComponent<Rigidbody>();
        cam.AddComponent<CameraShaker>();

        // The player: the ball sits on the floor plane at z 3.5, with its sounds, stars and managers.
        GameObject playerRoot = Root("PlayerRoot", 0, 0, 3.5f);
        GameObject ball = Child("Player", playerRoot, scale: 0.8f);
        ball.tag = "Player";
        ball.SetLayer("Player");
        ball.AddComponent<MeshRenderer>().material = Mat("ball");
        ball.AddComponent<SphereCollider>();
        Rigidbody ballBody = ball.AddComponent<Rigidbody>();
        // Heavy and fully frozen, the ball cannot move until its constraints are cleared.
        ballBody.mass = 1000;
        ballBody.constraints = RigidbodyConstraints.FreezeAll;
        TouchController touch = ball.AddComponent<TouchController>();
        touch.rb = ballBody;
        PlayerController player = ball.AddComponent<PlayerController>();
        player.touchController = touch;
        player.soundManager = Child("Sounds", playerRoot).AddComponent<SoundManager>();
        // Both sources start muted. The win clip is the clip of the "others" source, while
        // colorSwap and death are bare clips without a source of their own.
        player.soundManager.collision = Sound("collisionSound", playerRoot, "collision");
        player.soundManager.others = Sound("otherSounds", playerRoot, "win");
        player.soundManager.win = player.soundManager.others.clip;
        player.soundManager.colorSwap = new AudioClip { name = "colorSwap" };
        player.soundManager.death = new AudioClip { name = "death" };
        // A template that fractureAnimation instantiates at the ball's position.
        player.shell = Shell();
        game.endLevelStar0 = Child("endLevelStar0", playerRoot).AddComponent<ParticleSystem>();
        game.endLevelStar1 = Child("endLevelStar1", playerRoot).AddComponent<ParticleSystem>();
        RateManager rate = Child("RateManager", playerRoot).AddComponent<RateManager>();
        BuildManager build = Child("BuildManager", playerRoot).AddComponent<BuildManager>();

        GameObject finish = Root("FinishLine");
        finish.transform.localScale = new Vector3(10, 0.5f, 10);
        // The finish line is a trigger, so the ball passes through it instead of colliding.
        finish.AddComponent<BoxCollider>().isTrigger = true;
        finish.AddComponent<MeshRenderer>();
        finish.AddComponent<EndLevelTrigger>();

        // The track's side walls, their inner faces at the edges of the camera's view, from below the
        // start to beyond any finish line.
        float halfWidth = cameraController.mainCam.orthographicSize * cameraController.mainCam.aspect;
        // Walls are 1 unit wide, so placing their centres at ±(halfWidth + 0.5) puts the inner
        // faces at ±halfWidth. With an aspect of 0.5, halfWidth is 3.91 and the centres are at
        // ±4.41.
        foreach (int side in new[] { -1, 1 })
        {
            GameObject wall = Root(side < 0 ? "LeftWall" : "RightWall", side * (halfWidth + 0.5f), 0, 3.5f);
            // 4000 units tall and centred at y 0, each wall spans from −2000 to 2000.
            wall.transform.localScale = new Vector3(1, 4000, 10);
            wall.AddComponent<BoxCollider>();
        }

        game.levelGenerator = level;
        game.uiManager = ui;
        game.cameraController = cameraController;
        game.rateManager = rate;

        level.playerController = player;
        level.finishLine = finish;
        // Six distinct materials; ColorSwap indexes this array with its colour value.
        level.materials = new Material[6];
        for (int i = 0; i < 6; i++) level.materials[i] = Mat("material" + i);
        level.floorMaterial = Mat("floor");
        level.holeMaterial = Mat("hole");
        level.physMats = new[] { new PhysicMaterial { name = "slippery" }, new PhysicMaterial { name = "rough" } };
        // Order: the seventeen shapes, then the gate at 17 and the hole at 18.
        level.obstacles = Obstacles(level.holeMaterial);
        GameObject fragments = Fragments(level.materials[4]);
        level.fracturedObstacles = new GameObject[17];
        // All seventeen fractured slots share one fragments template, made of materials[4].
        Array.Fill(level.fracturedObstacles, fragments);

        BuildUI(ui, game, rate, build, level);
    }

    private static AudioSource Sound(string name, GameObject parent, string clip)
    {
        AudioSource source = Child(name, parent).AddComponent<AudioSource>();
        source.clip = new AudioClip { name = clip };
        // Sound starts off, as the settings do.
        source.mute = true;
        return source;
    }

    /// <summary>
    /// The position of a name here is its index among the obstacles.
    /// </summary>
    private static readonly string[] shapes =
    {
        "cube", "ball", "tri", "tri_l", "tri_side", "tri_side_l", "tri_side_u", "tri_y", "tri_y_l", "tri_y_side",
        "tri_y_side_l", "triangle", "triangle_side", "arbitrary_cube", "triangle_u", "triangle_y", "triangle_y_side",
    };

    /// <summary>The seventeen shapes, then the colour-swap gate (17) and the hole (18).</summary>
    private static GameObject[] Obstacles(Material holeMaterial)
    {
        var obstacles = new List<GameObject>();
        foreach (string shape in shapes)
        {
            GameObject o = Prefab(shape);
            // Only "ball" gets a sphere collider; every other shape gets a box.
            if (shape == "ball") o.AddComponent<SphereCollider>();
            else o.AddComponent<BoxCollider>();
            o.AddComponent<Rigidbody>();
            o.AddComponent<MeshRenderer>();
            obstacles.Add(Engine.MakePrefab(o));
        }

        GameObject gate = Prefab("colorSwap");
        gate.transform.localScale = new Vector3(8.8f, 0.3f, 1);
        // A trigger, so the ball passes through it and ColorSwap's OnTriggerEnter fires.
        gate.AddComponent<BoxCollider>().isTrigger = true;
        gate.AddComponent<MeshRenderer>();
        gate.AddComponent<ColorSwap>();
        obstacles.Add(Engine.MakePrefab(gate));

        GameObject hole = Prefab("hole");
        // The hole's rigidbody is kinematic.
        hole.AddComponent<Rigidbody>().isKinematic = true;
        Hole parts = hole.AddComponent<Hole>();
        // The side walls are untagged and start inactive. The two half circles and the bridge are
        // tagged "Hole".
        parts.leftWall = HolePart("leftWall", hole, holeMaterial, "Untagged");
        parts.rightWall = HolePart("rightWall", hole, holeMaterial, "Untagged");
        parts.leftWall.gameObject.SetActive(false);
        parts.rightWall.gameObject.SetActive(false);
        parts.leftHalfCircle = HolePart("leftHalfCircle", hole, holeMaterial, "Hole");
        parts.rightHalfCircle = HolePart("rightHalfCircle", hole, holeMaterial, "Hole");
        parts.bridge = HolePart("bridge", hole, holeMaterial, "Hole");
        parts.layerChanger = Child("layerChanger", hole).transform;
        // The layer changer is a trigger handled by HoleTrigger.
        parts.layerChanger.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        parts.layerChanger.gameObject.AddComponent<HoleTrigger>();
        obstacles.Add(Engine.MakePrefab(hole));
        return obstacles.ToArray();
    }

    private static GameObject Prefab(string name)
    {
        var o = new GameObject(name);
        // Templates stay inactive, so their components do not run as scene objects.
        o.SetActive(false);
        return o;
    }

    private static Transform HolePart(string name, GameObject hole, Material material, string tag)
    {
        GameObject o = Child(name, hole);
        o.tag = tag;
        o.AddComponent<BoxCollider>();
        o.AddComponent<MeshRenderer>().material = material;
        return o.transform;
    }

    /// <summary>Four glass fragments, each removed once it leaves the screen.</summary>
    private static GameObject Fragments(Material glass)
    {
        GameObject o = Prefab("fragments");
        for (int i = 0; i < 4; i++)
        {
            // Integer division lays the four parts out in a 2×2 grid: (−0.5, −0.5), (0.5, −0.5),
            // (−0.5, 0.5), (0.5, 0.5), each at half scale.
            GameObject part = Child("fragment" + i, o, i % 2 - 0.5f, i / 2 - 0.5f, 0, 0.5f);
            part.AddComponent<Rigidbody>();
            part.AddComponent<MeshRenderer>().material = glass;
            part.AddComponent<VisibilityTracker>();
        }
        return Engine.MakePrefab(o);
    }

    /// <summary>The ball's shell: parts that fly apart while ShellFadeOut fades them.</summary>
    private static GameObject Shell()
    {
        GameObject o = Prefab("shell");
        ShellFadeOut fade = o.AddComponent<ShellFadeOut>();
        fade.fractureMat = Mat("fracture");
        fade.shellParts = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            // Six points every 60° on a circle of radius 0.2: part 0 is at (0.2, 0) and part 1 at
            // about (0.1, 0.17). fractureAnimation sends each part outward along this direction.
            Vector3 side = Quaternion.Euler(0, 0, i * 60) * Vector3.right * 0.2f;
            fade.shellParts[i] = Child("shellPart" + i, o, side.x, side.y, 0, 0.3f);
            fade.shellParts[i].AddComponent<Rigidbody>();
            fade.shellParts[i].AddComponent<MeshRenderer>().material = fade.fractureMat;
        }
        return Engine.MakePrefab(o);
    }

    // ---------------------------------------------------------------------------------- Game UI

    private static void BuildUI(UIManager ui, GameManager game, RateManager rate, BuildManager build, LevelGenerator level)
    {
        // This Canvas belongs to the Game scene, separate from Splash's Canvas.
        GameObject canvas = Root("Canvas");

        GameObject inGame = Panel("pnl_inGame", canvas, true);
        Label("txt_score", Child("scoreHolder", inGame), true);
        // The progress bar starts empty.
        Graphic<Image>(Child("img_bar", inGame), true).fillAmount = 0;
        Label("txt_lvlStart", inGame, true);
        Label("txt_lvlEnd", inGame, true);

        GameObject menu = Panel("pnl_menu", canvas, true);
        // At half alpha the text still appears in Screen, which lists any text above 0.
        Label("txt_csvCode", menu, true).color = new Color(1, 1, 1, 0.5f);
        Btn("btn_settings", menu, true, ui.openSettingsPanel);
        Btn("btn_noAds", menu, true);
        ui.handAnimation = Child("handAnimation", menu);

        // Shown, and therefore interactable, but with a transparent image: Screen never lists it
        // as a panel, yet a tap on pnl_touch starts the game.
        Btn("pnl_touch", canvas, true, game.startGame).image.color = new Color(1, 1, 1, 0);

        // The restart panel is itself a button, so tapping it closes the panel once it is
        // interactable.
        GameObject restart = Btn("pnl_restart", canvas, false, ui.closeRestartPanel).gameObject;
        Label("txt_restartStage", restart, false);
        Label("txt_tapToRestart", restart, false);
        Label("txt_allTimeBest0", restart, false);
        Btn("btn_openContinue", restart, false, ui.openContinuePanel);

        GameObject cont = Panel("pnl_continue", canvas, false);
        Label("txt_continueStage", cont, false);
        Label("txt_continueQ", cont, false);
        Label("txt_timer", cont, false);
        Label("txt_allTimeBest1", cont, false);
        Graphic<Image>(Child("img_continueCountDownBar", cont), false);
        Btn("btn_continue", cont, false, game.OnContinueButtonClick);
        // The "No thanks" label is a child of its button and closes the continue panel with false.
        Label("txt_noThanks", Btn("btn_noThanks", cont, false, () => ui.closeContinuePanel(false)).gameObject, false, "No thanks");

        GameObject ratePanel = Panel("pnl_rate", canvas, false);
        rate.starHolder = Child("starHolder", ratePanel).transform;
        rate.filledStar = new Sprite { name = "filledStar" };
        rate.emptyStar = new Sprite { name = "emptyStar" };
        for (int i = 0; i < 5; i++)
        {
            Button star = null;
            // star is declared inside the loop, so each lambda captures its own button. It is
            // assigned after the lambda is made, and the lambda reads it only when clicked.
            star = Btn("Star_btn" + i, rate.starHolder.gameObject, false, () => rate.OnClickStarButton(star));
        }
        Btn("btn_rate", ratePanel, false, rate.OnClickRateButton);
        // The submit button is also deactivated, beyond being hidden.
        Btn("btn_submit", ratePanel, false, rate.OnClickSubmitButton).gameObject.SetActive(false);
        GameObject review = Child("inp_review", ratePanel);
        InputField input = review.AddComponent<InputField>();
        // Both handlers receive the field itself rather than the text argument.
        input.onValueChanged.AddListener(_ => rate.OnInputChangeReview(input));
        input.onEndEdit.AddListener(_ => rate.OnInputEndReview(input));
        review.SetActive(false);
        Label("txt_rate", ratePanel, false);
        // Built shown but with its object inactive.
        Label("txt_review", ratePanel, true).gameObject.SetActive(false);
        Btn("btn_closeRate", ratePanel, false, rate.CloseAndroidPopup);

        GameObject gameEnd = Panel("pnl_gameEnd", canvas, false);
        Btn("btn_closeEndGame", gameEnd, false, ui.closeEndGamePanel);

        GameObject settings = Panel("pnl_settings", canvas, false);
        Btn("btn_closeSettings", settings, false, ui.closeSettingsPanel);
        // Vibration starts at 1 and sound at 0, matching the muted sources.
        Sld("sld_vibration", settings, 1, ui.toggleVibration);
        Graphic<Image>(Child("img_vibrationLine", settings), false).gameObject.SetActive(false);
        Sld("sld_sound", settings, 0, ui.toggleSound);
        Graphic<Image>(Child("img_soundWaves", settings), false).gameObject.SetActive(false);
        Btn("btn_vibration", settings, false, ui.toggleVibrationWithButton);
        Btn("btn_sound", settings, false, ui.toggleSoundWithButton);
        Btn("btn_privacy", settings, false, () => ui.OpenLink("https://studio.example/privacy"));
        Btn("btn_restorePurchase", settings, false);

        GameObject levelComp = Panel("pnl_levelComp", canvas, false);
        Label("txt_levelCompleted", levelComp, false);

        // The flash image starts hidden.
        Graphic<Image>(Child("img_flash", canvas), false);

        // Admin only: UIManager shows them.
        ui.fpsIndicator = Child("fpsIndicator", canvas);
        ui.fpsIndicator.AddComponent<FPSIndicator>();
        ui.buildButton = Btn("btn_buildMode", canvas, true, build.OnBuildButtonClick).gameObject;
        // inp_csv and btn_level are children of the build button, so they go inactive along with
        // it.
        build.inp_csv = Child("inp_csv", ui.buildButton).AddComponent<InputField>();
        Btn("btn_level", ui.buildButton, true, level.OnLevelButtonClick);
        ui.restartButton = Btn("restartButton", canvas, true, game.RestartButtonOnClick).gameObject;
        ui.fpsIndicator.SetActive(false);
        ui.buildButton.SetActive(false);
        // The admin objects are hidden only after all their children and references are in place.
        ui.restartButton.SetActive(false);

        // Texts in the world, above the field.
        GameObject world = Root("WorldTexts");
        foreach (string name in new[] { "txt_welcome", "line25", "line50", "line75", "bestLine", "successRate", "swipeText" })
        {
            // The names line25, line50 and line75 read "25%", "50%" and "75%"; every other world
            // text starts empty.
            Child(name, world).AddComponent<TextMesh>().text = name.StartsWith("line") ? name.Substring(4) + "%" : "";
        }
        named["bestLine"].SetActive(false);
        named["successRate"].SetActive(false);

        // Fresh groups are made here, and Wire fills them below.
        ui.txts = new UIManager.Texts();
        ui.btns = new UIManager.Buttons();
        ui.imgs = new UIManager.Images();
        ui.inps = new UIManager.InputFields();
        ui.slds = new UIManager.Sliders();
        ui.panels = new UIManager.Panels();
        // This runs last, because every field name must already be among the children created
        // above.
        foreach (object group in new object[] { ui.txts, ui.btns, ui.imgs, ui.inps, ui.slds, ui.panels }) Wire(group);
    }
}
