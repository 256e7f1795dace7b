/*
 * Registers the Start and Game builders, which the engine runs when it loads a scene, and creates
 * each scene's objects, components and wiring in code. The Game builder first makes three prefabs
 * outside the scene, then the scene objects that refer to them; Set fills fields by reflection,
 * private ones included. The engine raises its loading flag while a builder runs, so no Awake
 * fires mid-build and the wiring order cannot affect Awake.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the Start and Game scenes in code, as Unity's scene files would: the objects, their components and
/// the fields a scene sets (private [SerializeField] fields by reflection), with blank art and sound.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("Start", BuildStart);
        Engine.RegisterScene("Game", BuildGame);
    }

    static void BuildStart()
    {
        Add("Main Camera", 0, 0, -10).AddComponent<Camera>();
        Add("SceneLoader").AddComponent<SceneLoader>();
        Add("StartButton").AddComponent<Button>();
    }

    static void BuildGame()
    {
        // Prefabs, outside the scene
        GameObject coin = Engine.Prefab("Coin");
        // Prefabs are not in the scene list, so FindObjectsOfType, Update and the mouse ignore
        // them until Instantiate clones them. A clone copies only public and [SerializeField]
        // fields, so references set here come across still pointing at the prefab components.
        coin.AddComponent<Animator>();
        CurrencyDrop currencyDrop = coin.AddComponent<CurrencyDrop>();

        GameObject beingPrefab = Engine.Prefab("Being");
        beingPrefab.AddComponent<SpriteRenderer>();
        beingPrefab.AddComponent<Animator>();
        beingPrefab.AddComponent<Collider2D>().radius = 0.4f;
        Evolver being = beingPrefab.AddComponent<Evolver>();
        Set(being, "currencyDrop", currencyDrop);
        // Fills slots 0 to 10 of the generation array and slots 0 to 6 of each sprites array.
        // Evolver's arrays must be at least that long, or the assignment throws during the build.
        for (int gen = 0; gen < 11; gen++)
        {
            being.generationSpritesArray[gen] = new Evolver.array();
            for (int i = 0; i < 7; i++)
            {
                being.generationSpritesArray[gen].sprites[i] = new Sprite { name = "Gen" + gen + "_" + i };
            }
        }
        Set(being, "genUpgradeAudio", Enumerable.Range(0, 11).Select(gen => new AudioClip()).ToArray());

        GameObject deployerPrefab = Engine.Prefab("Deployer");
        deployerPrefab.AddComponent<Collider2D>().radius = 0.3f;
        BeingDeployment deployer = deployerPrefab.AddComponent<BeingDeployment>();
        Set(deployer, "being", being);
        Set(deployer, "clip", new AudioClip());

        // The scene
        GameObject camera = Add("Main Camera", 0, 0, -10);
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>();
        ChangeArea changeArea = camera.AddComponent<ChangeArea>();
        Set(changeArea, "nextButton", Add("NextButton", 2, -5).AddComponent<Button>());
        Set(changeArea, "prevButton", Add("PreviousButton", -2, -5).AddComponent<Button>());

        GameStatus gameStatus = Add("GameStatus").AddComponent<GameStatus>();
        Set(gameStatus, "statValueText", new[] { Label("StrengthValue", -2, -11), Label("SpeedValue", 0, -11), Label("LuckValue", 2, -11) });
        Set(gameStatus, "currencyText", Label("CurrencyText", 0, 4.5f));
        Set(gameStatus, "statCostText", Label("StatCostText", 0, -12));
        GameObject loadingScreen = Add("LoadingScreen", 0, 0, -8);
        Slider loadingBar = loadingScreen.AddComponent<Slider>();
        loadingBar.maxValue = 10;
        Set(loadingScreen.AddComponent<Loading>(), "loadingBar", loadingBar);
        Set(gameStatus, "LoadingScreen", loadingScreen);
        GameObject fire = Add("Fire");
        fire.AddComponent<SpriteRenderer>();
        Set(gameStatus, "fire", fire);
        GameObject flash = Add("Flash", 0, 0, -9);
        // Alpha 0 makes Flash start invisible, and show reports "alpha 0.00" for it until its
        // colour changes.
        flash.AddComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        Set(gameStatus, "flash", flash);

        Add("SceneLoader").AddComponent<SceneLoader>();

        BeingSpawner beingSpawner = Add("BeingSpawner").AddComponent<BeingSpawner>();
        Set(beingSpawner, "spawnDeployer", deployer);
        Set(beingSpawner, "spawnDetailText", Label("SpawnDetailText", -2, -13));
        Set(beingSpawner, "spawnUpgradeText", Label("SpawnUpgradeText", 2, -13));

        GameObject shop = Add("SpawnShopUI", 0, -10);
        SpawnShopUI spawnShopUI = shop.AddComponent<SpawnShopUI>();
        Set(spawnShopUI, "being", being);
        GameObject[] buyButtons = new GameObject[10];
        Text[] costTexts = new Text[10];
        // Ten buy buttons, for generations 0 to 9, are each a child of the shop, with their cost
        // label as a child of the button. They carry no Collider2D, so a click never selects them.
        for (int gen = 0; gen < 10; gen++)
        {
            buyButtons[gen] = Add("BuyButton" + gen, 0, -10, 0, shop);
            buyButtons[gen].AddComponent<Button>();
            costTexts[gen] = Label("CostText" + gen, 0, -10, buyButtons[gen]);
        }
        Set(spawnShopUI, "spawnGenButton", buyButtons);
        Set(spawnShopUI, "genCostText", costTexts);

        GameObject info = Add("GenInfoUI", 0, -10.6f);
        // A click within 2 units of (0, -10.6) selects this object and reaches GenInfoUI's mouse
        // handlers.
        info.AddComponent<Collider2D>().radius = 2;
        GenInfoUI genInfoUI = info.AddComponent<GenInfoUI>();
        Set(genInfoUI, "genInfoCanvas", info.AddComponent<Canvas>());
        GenInfoPanel[] panels = new GenInfoPanel[11];
        for (int gen = 0; gen < 11; gen++)
        {
            GameObject panel = Add("GenInfoPanel" + gen, 0, -10.6f, 0, info);
            // The panel is deactivated before its component is added, so the engine's wake-up
            // after the build skips it. Its Awake and Start wait for the first SetActive(true),
            // and its child labels stay out of FindObjectsOfType and show until then.
            panel.SetActive(false);
            panels[gen] = panel.AddComponent<GenInfoPanel>();
            Set(panels[gen], "index", gen);
            Set(panels[gen], "GenNumber", Label("GenNumber" + gen, 0, -10.6f, panel));
            Set(panels[gen], "strengthValue", Label("Strength" + gen, 0, -10.6f, panel));
            Set(panels[gen], "speedValue", Label("Speed" + gen, 0, -10.6f, panel));
            Set(panels[gen], "luckValue", Label("Luck" + gen, 0, -10.6f, panel));
        }
        Set(genInfoUI, "genInfoPanel", panels);

        Set(Add("Upgrade").AddComponent<Upgrade>(), "canvas", Add("UpgradeMenu", 0, 0, -5).AddComponent<Canvas>());
        Add("UpgradesUI", 0, -10).AddComponent<UpgradesUI>();
    }

    /// <summary>
    /// The object joins the loaded scene at once. Its position is in world space and the parent
    /// link does not offset it, so children are given their parent's coordinates explicitly.
    /// </summary>
    static GameObject Add(string name, float x = 0, float y = 0, float z = 0, GameObject parent = null)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.position = new Vector3(x, y, z);
        gameObject.transform.parent = parent?.transform;
        return gameObject;
    }

    static Text Label(string name, float x, float y, GameObject parent = null) => Add(name, x, y, 0, parent).AddComponent<Text>();

    /// <summary>
    /// GetField finds public and private fields of the runtime type, but not private fields
    /// declared on a base class. A misspelt name gives null, so SetValue throws and the exception
    /// leaves the scene load uncaught; a value of the wrong type throws ArgumentException.
    /// </summary>
    static void Set(object target, string field, object value)
        => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
}
