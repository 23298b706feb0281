/*
 * Builds the parking game's content in code, with empty placeholder meshes and sprites, so only
 * names, links and numbers carry meaning. The constructor makes the shared materials and silent
 * clips, then passes BuildPrefabs to EngineHost.Build to make the car, road, obstacle, effect and
 * environment prefabs. Those prefabs are kept in this object's fields. Build is the scene that
 * Host registers: it makes the camera, GameLogic with GameResources, World, Player and
 * AssetPreloader, and links them to those fields. BuildUI then lays out the canvas screens and
 * binds each button to the method it calls.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEditor.Events;
using Rennotra.UI;

/// <summary>
/// The game's scene and prefabs as their scene and prefab files would hold them, with blank placeholder art. The prefabs are
/// assets, made once a session; Build makes the scene's objects and is what SceneManager.LoadScene runs.
/// </summary>
public class ParkingScene
{
    readonly Shader shader = Shader.Find("Standard");
    readonly Material palette, roadMaterial, crackMaterial, parkingLineMaterial;
    /// <summary>
    /// These two empty meshes serve as the crack meshes of both environments.
    /// </summary>
    readonly Mesh[] crackMeshes = { new Mesh { name = "Crack A" }, new Mesh { name = "Crack B" } };
    /// <summary>
    /// This is filled with clips in the constructor and assigned to GameResources in Build.
    /// </summary>
    readonly GameResources.Sounds sounds = new GameResources.Sounds();
    readonly AudioClip carLoop, crash;
    /// <summary>
    /// These sprites and the prefab fields below stay null until BuildPrefabs runs; Build and
    /// BuildUI read them.
    /// </summary>
    Sprite buttonGreen, buttonLocked, starFull, starEmpty;
    Sprite[] raritySprites;

    VehicleSkin[] cars;
    ParkingSpot parkingSpotPrefab;
    RoadsideVehicle roadsidePrefab;
    Transform arrowPrefab;
    RoadPiece roadPrefab, crossRoadPrefab;
    IllegalParkingSpot hydrantPrefab, treePrefab;
    GameObject copModel;
    GameEffect crashSmoke, hydrantPieces;
    Environment[] environments;

    public ParkingScene()
    {
        palette = new Material(shader) { name = "Palette" };
        roadMaterial = new Material(shader) { name = "Road" };
        crackMaterial = new Material(shader) { name = "Crack" };
        parkingLineMaterial = new Material(shader) { name = "Parking lines" };
        sounds.click = Clip("click", 0.1f);
        sounds.counterFill = Clip("counterFill", 0.05f);
        sounds.getStar = Clip("getStar", 0.3f);
        sounds.parkPerfect = Clip("parkPerfect", 0.5f);
        sounds.missParking = Clip("missParking", 0.5f);
        sounds.countdownTick = Clip("countdownTick", 0.1f);
        sounds.skid = Clip("skid", 0.4f);
        sounds.getCarPrize = Clip("getCarPrize", 1);
        sounds.rankUp = Clip("rankUp", 0.8f);
        carLoop = Clip("carLoop", 2);
        // crash must be set before BuildPrefabs is passed on, because Car puts it into the crash
        // feedback.
        crash = Clip("crash", 0.5f);
        EngineHost.Build(BuildPrefabs);
    }

    static AudioClip Clip(string name, float seconds)
    {
        // Makes a silent mono clip at 44100 Hz whose sample count is seconds × 44100; for example,
        // 0.1 s gives 4410 samples. The cast drops any fraction.
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    static Sprite Blank(string name)
    {
        // The sprite covers the whole 4×4 texture, with its pivot at the centre.
        Sprite sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    static GameObject Make(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        // worldPositionStays false keeps the local transform as it is. A null parent leaves the
        // object at the scene root, which is how every prefab root here is made.
        if (parent) go.transform.SetParent(parent, false);
        return go;
    }

    static T Make<T>(string name, Transform parent) where T : Component
    {
        return Make(name, parent, typeof(T)).GetComponent<T>();
    }

    static GameObject Shape(string name, Transform parent, Material material)
    {
        GameObject go = Make(name, parent, typeof(MeshFilter), typeof(MeshRenderer));
        // sharedMaterial sets the given material without making a copy for each object. No mesh is
        // put in the MeshFilter.
        go.GetComponent<MeshRenderer>().sharedMaterial = material;
        return go;
    }

    static BoxCollider Box(GameObject go, Vector3 size, bool withBody)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        // The centre is raised by half the height so the box sits on the object's origin: a 3-high
        // tree box spans y 0 to 3.
        box.center = new Vector3(0, size.y / 2, 0);
        // A kinematic body is moved only through its transform, never by forces.
        if (withBody) go.AddComponent<Rigidbody>().isKinematic = true;
        return box;
    }

    void BuildPrefabs()
    {
        buttonGreen = Blank("buttonGreen");
        buttonLocked = Blank("buttonLocked");
        starFull = Blank("starFull");
        starEmpty = Blank("starEmpty");
        // Rarity index 0 reuses the green button sprite; indices 1 to 3 are blank rare, epic and
        // legendary sprites.
        raritySprites = new[] { buttonGreen, Blank("rare"), Blank("epic"), Blank("legendary") };

        // The effects are built first because Car puts crashSmoke into its feedback and the
        // hydrant prop links hydrantPieces. Built later, those fields would still be null at that
        // point.
        crashSmoke = Make<GameEffect>("CrashSmoke", null);
        crashSmoke.particleSystems = new[] { Make<ParticleSystem>("Smoke", crashSmoke.transform) };
        EngineHost.Prefab(crashSmoke);

        hydrantPieces = Make<GameEffect>("HydrantPieces", null);
        for (int i = 0; i < 3; i++)
            Shape("Piece", hydrantPieces.transform, palette).AddComponent<Rigidbody>();
        EngineHost.Prefab(hydrantPieces);

        // The arguments are name, parking bonus, speed, home location, colour and whether crash
        // feedback is added. Build takes cars[0] and cars[1], TAXI and SEDAN, as the starting
        // cars, so their order matters.
        cars = new[]
        {
            Car("TAXI", 10, 4, Location.None, new Color(1, 0.8f, 0), true),
            Car("SEDAN", 12, 4, Location.None, new Color(0.2f, 0.3f, 0.8f), false),
            Car("PICKUP", 15, 5, Location.None, new Color(0.6f, 0.1f, 0.1f), true),
            Car("VAN", 20, 3, Location.None, Color.white, false),
            Car("SPORTS", 60, 8, Location.None, new Color(0.9f, 0, 0), true),
            Car("YELLOW CAB", 25, 5, Location.NewYork, new Color(1, 0.9f, 0.1f), false),
            Car("KEI CAR", 30, 4, Location.Tokyo, new Color(0.5f, 0.8f, 0.6f), false),
        };

        roadsidePrefab = Make<RoadsideVehicle>("RoadsideVehicle", null);
        roadsidePrefab.state = Vehicle.State.Parked;
        EngineHost.Prefab(roadsidePrefab);

        parkingSpotPrefab = Make<ParkingSpot>("ParkingSpot", null);
        parkingSpotPrefab.parkingLines = Make("Lines", parkingSpotPrefab.transform);
        parkingSpotPrefab.parkingLineFront = Shape("Front", parkingSpotPrefab.parkingLines.transform, parkingLineMaterial);
        parkingSpotPrefab.parkingLineBack = Shape("Back", parkingSpotPrefab.parkingLines.transform, parkingLineMaterial);
        parkingSpotPrefab.anim = Make<Animator>("MissAnimation", parkingSpotPrefab.transform);
        EngineHost.Prefab(parkingSpotPrefab);

        arrowPrefab = EngineHost.Prefab(Shape("TutorialArrow", null, palette).transform);
        copModel = EngineHost.Prefab(Shape("CopCar", null, palette));

        roadPrefab = Road("Road", ChunkType.Middle, false);
        // Only the cross road sets its obstacle flags, which gives it the no-parking stretch from
        // 2 to 8.
        crossRoadPrefab = Road("CrossRoad", ChunkType.Cross, true);

        hydrantPrefab = Make<IllegalParkingSpot>("Hydrant", null);
        GameObject hydrant = Shape("HydrantProp", hydrantPrefab.transform, palette);
        // The hydrant's box is 0.6 wide and deep and 1 high, with a kinematic body, and its Prop
        // links a break sound group of one clip plus the hydrant pieces.
        Box(hydrant, new Vector3(0.6f, 1, 0.6f), true);
        Prop hydrantProp = hydrant.AddComponent<Prop>();
        hydrantProp.breakSound = ScriptableObject.CreateInstance<AudioGroup>();
        hydrantProp.breakSound.clips = new[] { Clip("break", 0.4f) };
        hydrantProp.brokenEffect = hydrantPieces;
        EngineHost.Prefab(hydrantPrefab);

        treePrefab = Make<IllegalParkingSpot>("Tree", null);
        // Trees are set as small spots; the hydrant keeps whatever size the field holds by
        // default.
        treePrefab.parkingSpotSize = ParkingSpotSize.Small;
        Box(Make("TreeProp", treePrefab.transform, typeof(Tree)), new Vector3(0.6f, 3, 0.6f), true);
        EngineHost.Prefab(treePrefab);

        // Both environments share the same materials and crack meshes and differ in name, location
        // and background colour.
        environments = new[]
        {
            Environment("New York", Location.NewYork, new Color(0.2f, 0.3f, 0.5f)),
            Environment("Tokyo", Location.Tokyo, new Color(0.5f, 0.2f, 0.3f))
        };
    }

    VehicleSkin Car(string carName, int parkingBonus, float speed, Location home, Color color, bool feedback)
    {
        VehicleSkin skin = Make<VehicleSkin>(carName, null);
        skin.color = color;
        skin.carName = carName;
        skin.parkingBonus = parkingBonus;
        skin.speed = speed;
        skin.homeLocation = home;
        skin.model = Shape("Model", skin.transform, palette);
        // The box is 1 × 1 × 1.3, longer along z, with a kinematic body; body then holds that same
        // Rigidbody.
        skin.boxCollider = Box(skin.gameObject, new Vector3(1, 1, 1.3f), true);
        skin.body = skin.GetComponent<Rigidbody>();
        if (feedback)
        {
            // Only TAXI, PICKUP and SPORTS get this one collision set, which plays the crash clip
            // and spawns crash smoke.
            AdvancedRigidbody advanced = skin.gameObject.AddComponent<AdvancedRigidbody>();
            advanced.collisionSets = new[]
            {
                new AdvancedRigidbody.CollisionFeedback { Name = "Crash", minImpact = 0.5f, maxImpact = 50, sounds = new[] { crash }, effects = new[] { crashSmoke } }
            };
        }
        // The field keeps whatever EngineHost.Prefab returns for the skin.
        return EngineHost.Prefab(skin);
    }

    RoadPiece Road(string name, ChunkType type, bool crossing)
    {
        RoadPiece road = Make<RoadPiece>(name, null);
        road.type = type;
        road.roadMeshRends = new[] { Shape("Surface", road.transform, roadMaterial).GetComponent<MeshRenderer>() };
        road.crackTemplate = Shape("Crack", road.transform, crackMaterial).GetComponent<MeshFilter>();
        Transform volume = Make("CrackVolume", road.transform).transform;
        volume.localPosition = new Vector3(0, 0, 5);
        // The crack volume is placed 5 along the piece and scaled 3 wide, 10 long and 0 high.
        volume.localScale = new Vector3(3, 0, 10);
        road.crackVolumes = new[] { volume };
        // A cross street: no parking on either side between 2 and 8.
        road.obstacleLeft = road.obstacleRight = crossing;
        road.obstacleStart = 2;
        road.obstacleEnd = 8;
        return EngineHost.Prefab(road);
    }

    Environment Environment(string levelName, Location location, Color background)
    {
        Environment env = ScriptableObject.CreateInstance<Environment>();
        env.name = levelName;
        env.levelName = levelName;
        env.locationType = location;
        // Base chunks get houses and lamps; cross chunks get neither.
        env.baseChunks = new[] { Chunk("Block", ChunkType.Middle, true) };
        env.crossChunks = new[] { Chunk("Crossing", ChunkType.Cross, false) };
        env.roadMaterial = roadMaterial;
        env.crackMaterial = crackMaterial;
        env.crackMeshes = crackMeshes;
        env.palette = palette;
        env.backgroundColor = background;
        return env;
    }

    WorldChunk Chunk(string name, ChunkType type, bool houses)
    {
        WorldChunk chunk = Make<WorldChunk>(name, null);
        chunk.type = type;
        chunk.leftBackground = Shape("LeftBackground", chunk.transform, palette);
        chunk.rightBackground = Shape("RightBackground", chunk.transform, palette);
        if (houses)
        {
            // The decoration is a root prefab of its own, not a child of the chunk, which only
            // keeps a reference to it. Its Building holds windows and a balcony that can be
            // toggled.
            ChunkDecorations decoration = Make<ChunkDecorations>("Houses", null);
            decoration.toggleableGOs = new[] { Shape("Fence", decoration.transform, palette), Shape("Bench", decoration.transform, palette) };
            Building building = Make<Building>("Building", decoration.transform);
            building.toggleableObjects = new[] { Shape("Windows", building.transform, palette), Shape("Balcony", building.transform, palette) };
            chunk.decorations = new[] { EngineHost.Prefab(decoration) };

            // The spawner is a child of the chunk, but its Lamp prefab is a separate root object,
            // registered on its own.
            PrefabSpawner lamps = Make<PrefabSpawner>("LampSpawner", chunk.transform);
            lamps.prefabs = new[] { Shape("Lamp", null, palette) };
            EngineHost.Prefab(lamps.prefabs[0]);
        }
        return EngineHost.Prefab(chunk);
    }

    /// <summary>
    /// The scene's objects.
    /// </summary>
    public void Build()
    {
        GameObject cameraObject = Make("Main Camera", null, typeof(Camera), typeof(GameCamera));
        // This matches GameCamera's default offset, so the view starts where following a car at z
        // 0 would put it.
        cameraObject.transform.position = new Vector3(0, 8, -6);

        GameLogic logic = Make<GameLogic>("GameLogic", null);
        logic.cars = cars;
        // The starting cars are the first two in the cars array.
        logic.startingCars = new[] { cars[0], cars[1] };

        // GameResources goes on the same object as GameLogic and takes the sprites, sound set and
        // prefabs built in BuildPrefabs.
        GameResources resources = logic.gameObject.AddComponent<GameResources>();
        resources.sprites.buttonGreen = buttonGreen;
        resources.sprites.buttonLocked = buttonLocked;
        resources.textures.lockedVehicles = new Texture2D(4, 4);
        resources.sounds = sounds;
        resources.prefabs.parkingSpot = parkingSpotPrefab;
        resources.prefabs.roadsideVehicle = roadsidePrefab;
        resources.prefabs.parkingTutorialArrow = arrowPrefab;

        World world = Make<World>("World", null);
        world.environments = environments;
        world.sunLight = Make<Light>("Sun", null);
        world.parkingLineMat = parkingLineMaterial;
        world.defaultRoadPiece = roadPrefab;
        world.specialRoadPieces = new[] { crossRoadPrefab };
        // Hydrants are the default no-parking obstacles; trees are set as space fillers instead.
        world.defaultIllegalParkingSpots = new[] { hydrantPrefab };
        world.spaceFillers = new[] { treePrefab };

        Make<Player>("Player", null);

        AssetPreloader preloader = Make<AssetPreloader>("AssetPreloader", null);
        // Only the two effects are listed for preloading; the dispose type is set to Disable.
        preloader.prefabs = new[] { crashSmoke.gameObject, hydrantPieces.gameObject };
        preloader.disposeType = AssetPreloader.DisposeType.Disable;

        // The UI comes last, after the camera, logic, world and player exist.
        BuildUI();
    }

    static GameObject Ui(string name, Transform parent, Vector2 position = default(Vector2))
    {
        GameObject go = Make(name, parent, typeof(RectTransform));
        // The position defaults to zero, which puts the element on its anchor.
        go.GetComponent<RectTransform>().anchoredPosition = position;
        return go;
    }

    static Text Label(Transform parent, string name, string text = "")
    {
        Text label = Ui(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Button ButtonTo(Transform parent, string name, string label, UnityAction click)
    {
        GameObject go = Ui(name, parent);
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        if (click != null) button.onClick.AddListener(click);
        // The child Text named "Label" holds the caption; Host.Click and Host.Screen read it.
        Label(go.transform, "Label", label);
        return button;
    }

    LuckyWheelButton WheelButton(Transform parent, GameUI ui)
    {
        // This is used both on the main menu and on the game-over screen, and both open the lucky
        // wheel through the same GameUI.
        LuckyWheelButton wheel = ButtonTo(parent, "LuckyWheel", "LUCKY WHEEL", ui.OpenLuckyWheel).gameObject.AddComponent<LuckyWheelButton>();
        // The star image sits 40 above the button's anchor.
        wheel.star = Ui("Star", wheel.transform, new Vector2(0, 40)).AddComponent<Image>();
        wheel.countText = Label(wheel.transform, "Count");
        wheel.textShadow = wheel.gameObject.AddComponent<Shadow>();
        wheel.countShadow = wheel.countText.gameObject.AddComponent<Shadow>();
        return wheel;
    }

    void BuildUI()
    {
        GameUI ui = Ui("Canvas", null).AddComponent<GameUI>();
        Transform canvas = ui.transform;
        ui.watchAdSprite = Blank("watchAd");
        ui.starActiveSprite = starFull;
        ui.starInactiveLuckyWheelSprite = starEmpty;
        ui.raritySprites = raritySprites;

        // The debug menu is made before the main menu so that its Enable method can be bound to
        // the DEBUG button. Its own panel is filled at the end of BuildUI.
        DebugMenu debug = Ui("DebugMenu", canvas).AddComponent<DebugMenu>();

        ui.mainMenu = Ui("MainMenu", canvas);
        Transform menu = ui.mainMenu.transform;
        Label(menu, "Title", "PARK IT");
        ui.levelText = Label(menu, "Level");
        Label(menu, "Hint", "TAP TO PLAY");
        ui.luckyWheelButton = WheelButton(menu, ui);
        ButtonTo(menu, "Garage", "GARAGE", ui.OpenGarage);
        ButtonTo(menu, "Options", "OPTIONS", ui.OpenOptions);
        ButtonTo(menu, "Debug", "DEBUG", debug.Enable);

        ui.inGameUI = Ui("InGame", canvas);
        ui.scoreText = Label(ui.inGameUI.transform, "Score");
        ui.goalText = Label(ui.inGameUI.transform, "Goal");

        BuildGameOver(canvas, ui);
        BuildRevive(canvas);
        BuildLuckyWheel(canvas);
        BuildGarage(canvas);
        BuildOptions(canvas, ui);

        debug.menu = Ui("Menu", debug.transform);
        Transform panel = debug.menu.transform;
        debug.controlTypeText = Label(panel, "ControlType");
        debug.directionText = Label(panel, "Direction");
        ButtonTo(panel, "ToggleControl", "CONTROL", debug.ToggleControl);
        ButtonTo(panel, "ToggleDirection", "DIRECTION", debug.ToggleDirection);
        ButtonTo(panel, "GiveStars", "GIVE STARS", debug.GiveStars);
        ButtonTo(panel, "SkipLevel", "SKIP LEVEL", debug.SkipLevel);
        ButtonTo(panel, "ClearSave", "CLEAR SAVE", debug.ClearSave);
        ButtonTo(panel, "Close", "CLOSE", debug.Disable);
    }

    void BuildGameOver(Transform canvas, GameUI ui)
    {
        GameOver screen = Ui("GameOver", canvas).AddComponent<GameOver>();
        Transform t = screen.transform;
        screen.gameOverHeader = Label(t, "GameOverHeader", "GAME OVER").gameObject;
        screen.reviveHeader = Label(t, "ReviveHeader", "CONTINUE?").gameObject;
        screen.levelText = Label(t, "Environment");
        screen.dayText = Label(t, "Day");
        screen.levelCompleteObj = Label(t, "LevelComplete", "LEVEL COMPLETE!").gameObject;
        screen.goalTextComplete = Label(screen.levelCompleteObj.transform, "GoalComplete").gameObject.AddComponent<LocalizedText>();
        screen.levelCompleteCheck = Ui("Check", screen.levelCompleteObj.transform);
        screen.scoreInfoText = Label(t, "ScoreInfo", "SCORE").gameObject;
        screen.scoreNumberText = Label(t, "ScoreNumber");
        screen.goalText = Label(t, "Goal");
        screen.scoreBar = Ui("ScoreBar", t).AddComponent<FillBar>();
        screen.scoreBar.fill = Ui("Fill", screen.scoreBar.transform).AddComponent<Image>();
        screen.starEmpty = starEmpty;
        screen.starFull = starFull;
        screen.stars = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // The slots sit at x −100, 0 and 100 for i = 0, 1 and 2, all at y 200. Each one gets a
            // "Filled" child, which the stars array holds.
            Image slot = Ui("Star" + (i + 1), t, new Vector2(-100 + 100 * i, 200)).AddComponent<Image>();
            screen.stars[i] = Ui("Filled", slot.transform);
        }
        screen.counterAudioSource = screen.gameObject.AddComponent<AudioSource>();
        // The counter source is set to play the counterFill clip.
        screen.counterAudioSource.clip = sounds.counterFill;

        screen.gameOverButtons = Ui("GameOverButtons", t);
        // CONTINUE and NO THANKS both call RestartGame.
        screen.continueButton = ButtonTo(screen.gameOverButtons.transform, "Continue", "CONTINUE", ui.RestartGame).gameObject;
        screen.noThanksWinCarButton = ButtonTo(screen.gameOverButtons.transform, "NoThanks", "NO THANKS", ui.RestartGame).gameObject;
        screen.luckyWheelButton = WheelButton(screen.gameOverButtons.transform, ui);
        // The game-over copy of the wheel button is moved 400 below its parent's origin.
        screen.luckyWheelButton.transform.localPosition = new Vector3(0, -400, 0);

        screen.reviveButtons = Ui("ReviveButtons", t);
        screen.reviveAdBtn = ButtonTo(screen.reviveButtons.transform, "Revive", "REVIVE", screen.ReviveBtn);
        screen.reviveNoThanksBtn = ButtonTo(screen.reviveButtons.transform, "NoThanks", "NO THANKS", screen.CancelRevive);
    }

    void BuildRevive(Transform canvas)
    {
        Revive screen = Ui("Revive", canvas).AddComponent<Revive>();
        screen.copModel = copModel;
        screen.carParent = Ui("CarParent", screen.transform).transform;
        screen.topText = Label(screen.transform, "Title").gameObject.AddComponent<LocalizedText>();
        screen.countdownText = Label(screen.transform, "Countdown");
        screen.countdownAnimator = screen.countdownText.gameObject.AddComponent<Animator>();
        // These buttons are not kept in fields. They share their names with the game-over buttons,
        // so a click by name finds whichever is found first.
        ButtonTo(screen.transform, "Revive", "REVIVE", screen.ReviveBtn);
        ButtonTo(screen.transform, "NoThanks", "NO THANKS", screen.CancelRevive);
    }

    void BuildLuckyWheel(Transform canvas)
    {
        LuckyWheel wheel = Ui("LuckyWheel", canvas).AddComponent<LuckyWheel>();
        Transform t = wheel.transform;
        wheel.screenTitle = Label(t, "Title");
        wheel.carHolder = Ui("CarHolder", t).GetComponent<RectTransform>();
        wheel.carWheelHolder = Ui("CarWheel", wheel.carHolder).GetComponent<RectTransform>();
        // The car wheel holder is 600 wide and 1200 high; the powerup wheel keeps the default
        // size.
        wheel.carWheelHolder.sizeDelta = new Vector2(600, 1200);
        wheel.powerupWheelHolder = Ui("PowerupWheel", wheel.carHolder).GetComponent<RectTransform>();

        wheel.carTemplate = Ui("CarTemplate", wheel.carWheelHolder).AddComponent<UIVehicle>();
        wheel.carTemplate.parkingCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        wheel.carTemplate.slowParkingCurve = AnimationCurve.Linear(0, 0, 1, 1);
        wheel.carZoomCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        wheel.darkFade = Ui("DarkFade", t).AddComponent<Image>();

        wheel.carSounds = Ui("CarSounds", t).AddComponent<GameSound>();
        wheel.carSounds.source = wheel.carSounds.gameObject.AddComponent<AudioSource>();
        wheel.carSounds.source.clip = carLoop;
        wheel.carSounds.source.loop = true;
        // The car loop is set to loop at volume zero, so it plays silently until something raises
        // its volume.
        wheel.carSounds.source.volume = 0;

        wheel.spinUIHolder = Ui("SpinUI", t);
        ButtonTo(wheel.spinUIHolder.transform, "Stop", "STOP", wheel.StopWheel);

        wheel.doneUIHolder = Ui("DoneUI", t);
        Transform done = wheel.doneUIHolder.transform;
        wheel.topImage = Ui("TopImage", done).AddComponent<Image>();
        wheel.topNameText = Label(done, "Name");
        wheel.topLocationText = Label(done, "Location");
        wheel.bottomImage = Ui("BottomImage", done).AddComponent<Image>();
        wheel.bottomEarningsText = Label(done, "Earnings");
        wheel.bottomSpeedText = Label(done, "Speed");
        wheel.bottomRarityText = Label(done, "Rarity");
        wheel.newCarSprite = Blank("newCar");
        wheel.upgradeCarSprite = Blank("upgradeCar");
        ButtonTo(done, "TakePrize", "TAKE IT", wheel.TakePrize);
        wheel.spinAgainButton = ButtonTo(done, "SpinAgain", "SPIN AGAIN (AD)", wheel.StartAgainAd);
    }

    void BuildGarage(Transform canvas)
    {
        Garage garage = Ui("Garage", canvas).AddComponent<Garage>();
        Transform t = garage.transform;
        Label(t, "Title", "GARAGE");
        ButtonTo(t, "Close", "CLOSE", garage.CloseGarage);
        garage.content = Ui("Content", t).GetComponent<RectTransform>();

        // There are six titles, with index 0 for everywhere, and both arrays are sized from this
        // list, so each title and its list parent share an index.
        string[] cities = { "EVERYWHERE", "NEW YORK", "TOKYO", "LONDON", "CAIRO", "BERLIN" };
        garage.carListTitles = new GameObject[cities.Length];
        garage.carListParents = new Transform[cities.Length];
        for (int i = 0; i < cities.Length; i++)
        {
            garage.carListTitles[i] = Label(garage.content, "Title" + i, cities[i]).gameObject;
            // Each title sits 300 below the one before: index 2 is at y −600.
            garage.carListTitles[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -300 * i);
            garage.carListParents[i] = Ui("List" + i, garage.content).transform;
        }

        CarListObject entry = Ui("CarEntry", t).AddComponent<CarListObject>();
        Button button = entry.gameObject.AddComponent<Button>();
        // A persistent listener is stored with the button's serialized data, so copies made from
        // this template keep the Click call. A listener added with AddListener would not be copied
        // with them.
        UnityEventTools.AddPersistentListener(button.onClick, entry.Click);
        entry.backgroundImages = new[] { entry.gameObject.AddComponent<Image>() };
        entry.contents = Ui("Contents", entry.transform).GetComponent<RectTransform>();
        entry.carNameText = Label(entry.contents, "Name");
        entry.lockedText = Label(entry.contents, "Locked", "LOCKED");
        entry.closedContents = Ui("Closed", entry.contents);
        entry.parkingBonusText = Label(entry.closedContents.transform, "Earnings");
        entry.openContents = Ui("Open", entry.contents);
        entry.speedBonusText = Label(entry.openContents.transform, "Speed");
        entry.stars = Ui("NewStars", entry.transform);
        entry.carParent = Ui("CarParent", entry.transform).transform;
        // The entry stays under the Garage object and serves as the template for car entries.
        garage.carObjectTemplate = entry;
    }

    void BuildOptions(Transform canvas, GameUI ui)
    {
        OptionsMenu options = Ui("Options", canvas).AddComponent<OptionsMenu>();
        Transform t = options.transform;
        Label(t, "Title", "OPTIONS");
        options.soundButton = ButtonTo(t, "Sound", "SOUND", options.ToggleSound);
        // The checkmark is a child Text of the button, so Host.Screen shows it inside the button's
        // caption rather than as a loose label.
        options.soundCheckmark = Label(options.soundButton.transform, "Checkmark", "[on]").gameObject;
        options.vibrationButton = ButtonTo(t, "Vibration", "VIBRATION", options.ToggleVibration);
        options.vibrationCheckmark = Label(options.vibrationButton.transform, "Checkmark", "[on]").gameObject;
        options.removeAdsButton = ButtonTo(t, "RemoveAds", "REMOVE ADS", options.NoAdsButton);
        ButtonTo(t, "Restore", "RESTORE PURCHASES", options.RestorePurchasesButton);
        ButtonTo(t, "Privacy", "PRIVACY", options.PrivacyButton);
        // Closing the options returns to the main menu through GameUI.
        ButtonTo(t, "Close", "CLOSE", ui.OpenMainMenu);
    }
}
