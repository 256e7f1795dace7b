/*
 * Plays each player job from the Start scene through console commands, then checks what the game
 * holds and shows. xUnit builds a new instance for each test, so Play's constructor boots a fresh
 * Start scene with the save in its own temporary folder. Most tests begin with NewGame, so a save
 * exists and a GameStatus is live. Status, Beings, Find and Show query the scene afresh at each
 * use, so a value read after a "wait" reflects the frames that ran. Screen checks match lines of
 * the "show" output, which carry an object's name, its position and its text or button state.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>One test a job of ../shared/jobs.md, played from the start.</summary>
public class JobTests : Play
{
    [Fact]
    public void StartWithoutSaveResetsThenLoadRestoresTheSave()
    {
        // With no save file yet, the start leaves no GameStatus but a SceneLoader again, and it
        // has written a save file; NewGame relies on this reset.
        Run("press SceneLoader.StartGame", "wait 2.1");
        Assert.Null(Status);
        Assert.NotNull(Find<SceneLoader>());
        Assert.True(File.Exists(SaveFile));

        // The second start loads the fresh save. The values set next differ from the defaults, so
        // their return after the third start can only come from the save written by
        // GameStatus.Save.
        Run("press SceneLoader.StartGame", "wait 2.1");
        Status.currency = 500;
        Status.spawnTime = 6;
        Spawn(0, 2);
        Status.highestGeneration = 5;
        Status.genSpriteIndex[5] = 4;
        Status.SetGenStat(2, 0, 3);
        // One second into the third start the defaults still hold: a spawn time of 8 and no
        // beings. The saved values therefore arrive only between 1 and 2.1 seconds in.
        Run("press GameStatus.Save", "press SceneLoader.StartGame", "wait 1");
        Assert.Equal(8, Status.spawnTime);
        Assert.Empty(Beings);

        Run("wait 1.1");
        // The check is at least 500, not exactly 500, because the two restored beings may already
        // have dropped currency.
        Assert.True(Status.currency >= 500);
        Assert.Equal(6, Status.spawnTime);
        Assert.Equal(4, Status.genSpriteIndex[5]);
        Assert.Equal(3, Status.GetGenStat(2, 0));
        Assert.Equal(2, Beings.Length);
        string screen = Show();
        // For a highest generation of 5 the shop offers the first two buy buttons and no third.
        Assert.Contains("BuyButton0", screen);
        Assert.Contains("BuyButton1", screen);
        Assert.DoesNotContain("BuyButton2", screen);
        // The loading screen still covers the scene at 2.1 seconds and is gone 4 seconds later.
        Assert.Contains("LoadingScreen", screen);
        Run("wait 4");
        Assert.DoesNotContain("LoadingScreen", Show());
    }

    [Fact]
    public void DeployersAppearUpToSixAndAClickReleasesAGenerationZeroBeing()
    {
        NewGame();
        // Far more than six spawn intervals of 0.5 s fit into 12 s, so finding exactly six shows
        // that the count stops there.
        Status.spawnTime = 0.5f;
        Run("wait 12");
        BeingDeployment[] deployers = Object.FindObjectsOfType<BeingDeployment>();
        Assert.Equal(6, deployers.Length);

        Vector3 spot = deployers[0].transform.position;
        // Clicking a deployer removes it and releases one generation-0 being no farther than 0.7
        // from where the deployer stood.
        Run("click " + At(deployers[0]));
        Assert.Equal(5, Object.FindObjectsOfType<BeingDeployment>().Length);
        Evolver being = Assert.Single(Beings);
        Assert.Equal(0, being.generation);
        Assert.True(Vector2.Distance(being.transform.position, spot) < 0.7f);

        // After 0.6 s, a little over one 0.5 s spawn interval, the freed place is filled again.
        Run("wait 0.6");
        Assert.Equal(6, Object.FindObjectsOfType<BeingDeployment>().Length);
    }

    [Fact]
    public void BeingsDropCoinsAndCurrencyOnTheirOwnAndWhenPressed()
    {
        NewGame();
        // With no deployers in the way, the click below lands on the being.
        ClearDeployers();
        Evolver being = Assert.Single(Spawn(0, 1));
        float spawned = Status.currency;
        // Spawning a generation-0 being already yields at least 1 currency and leaves a coin in
        // the scene.
        Assert.True(spawned >= 1);
        Assert.NotEmpty(Object.FindObjectsOfType<CurrencyDrop>());

        Run("click " + At(being));
        float pressed = Status.currency;
        Assert.True(pressed > spawned);

        // After 4.1 s with no input the being has produced more on its own. The currency text at
        // the top shows the new amount in the game's own number format.
        Run("wait 4.1");
        Assert.True(Status.currency > pressed);
        Assert.Contains("CurrencyText (0.00, 4.50) \"" + Status.ConvertTextNumber(Status.currency) + "\"", Show());
        Vector3 position = being.transform.position;
        // The being has moved but stays within page 0: x from -2.25 to 2.25 and y from -4.5 to 3.
        Assert.InRange(position.x, -2.25f, 2.25f);
        Assert.InRange(position.y, -4.5f, 3f);

        // A being of generation 4 first walks to page 1, then drops a coin there every 4 s, from one Produce.
        int coins = Object.FindObjectsOfType<CurrencyDrop>().Length;
        Spawn(4, 1);
        // Unlike generation 0, a generation-4 being brings no coin when it is spawned.
        Assert.Equal(coins, Object.FindObjectsOfType<CurrencyDrop>().Length);
        // Three seconds let it walk across before counting starts.
        Run("wait 3");
        HashSet<CurrencyDrop> dropped = new HashSet<CurrencyDrop>();
        // 800 steps of 0.02 s watch 16 s, and the set counts a coin found in several frames only
        // once. At one coin per 4 s that gives 4; the range up to 6 leaves room for timing at both
        // ends.
        for (int frame = 0; frame < 800; frame++)
        {
            Run("wait 0.02");
            dropped.UnionWith(Object.FindObjectsOfType<CurrencyDrop>().Where(c => c.transform.position.x > 3));
        }
        Assert.InRange(dropped.Count, 4, 6);
    }

    [Fact]
    public void TwoGenerationZeroBeingsMergeIntoOneOfGenerationOneAndTheGameGoesOn()
    {
        NewGame();
        ClearDeployers();
        // Dragging the first being onto the second merges them.
        Merge(Spawn(0, 2));

        Evolver merged = Assert.Single(Beings);
        Assert.Equal(1, merged.generation);
        Assert.Equal(1, Status.highestGeneration);
        // The merge reached a new highest generation, so the upgrade menu asks for a stat.
        Assert.Contains("UpgradeMenu", Show());

        // Choosing strength and then running two minutes shows that the game carries on: it does
        // not quit, no further generation appears, and the generation-1 sprite is named Gen1_1.
        Run("press Upgrade.UpgradeStrength", "wait 120");
        Assert.False(Application.quitRequested);
        Assert.Equal(1, Status.highestGeneration);
        Assert.Equal("Gen1_1", merged.GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void ANewHighestGenerationTakesTheChosenStatAndUnlocksItsPageAndShopButton()
    {
        NewGame();
        ClearDeployers();
        // Two generation-3 beings merge into generation 4, above the previous highest.
        Merge(Spawn(3, 2));
        Assert.Equal(4, Status.highestGeneration);
        Assert.Contains("UpgradeMenu", Show());
        Assert.Contains("BuyButton0", Show());

        // Choosing speed sets stat 1 of generation 4 to 1. The sprite index becomes 3, and the
        // being's sprite name Gen4_3 carries that index.
        Run("press Upgrade.UpgradeSpeed", "wait 3");
        Evolver being = Assert.Single(Beings);
        Assert.Equal(1, Status.GetGenStat(4, 1));
        Assert.Equal(3, Status.genSpriteIndex[4]);
        Assert.Equal("Gen4_3", being.GetComponent<SpriteRenderer>().sprite.name);
        Assert.DoesNotContain("UpgradeMenu", Show());
        Assert.Contains("GenNumber4 (0.00, -10.60) \"Gen #4\"", Show());
        // The being now lives on page 1, whose centre lies 6 to the right: 6 - 2.25 = 3.75 and 6 +
        // 2.25 = 8.25. The camera has moved there as well.
        Assert.InRange(being.transform.position.x, 3.75f, 8.25f);
        Assert.Equal(6, Find<Camera>().transform.position.x);
    }

    [Fact]
    public void TheShopSlidesInAndOutAndABoughtBeingDoublesItsCost()
    {
        NewGame();
        // The shop slides from y -10 up to 0 and back, each move within one second.
        Run("press SpawnShopUI.ToggleUI", "wait 1");
        Assert.Equal(0, Find<SpawnShopUI>().transform.position.y);
        Run("press SpawnShopUI.ToggleUI", "wait 1");
        Assert.Equal(-10, Find<SpawnShopUI>().transform.position.y);

        Status.setHighestGen(4);
        // Generation 0 costs 10 here, so 11 is the least that buys it. About 1 is left afterwards,
        // plus whatever the new being drops, hence the range.
        Status.currency = 11;
        Run("press SpawnShopUI.BuyBeing 0");
        Assert.True(Status.currency >= 1 && Status.currency < 11);
        Assert.Equal(0, Assert.Single(Beings).generation);
        // The cost doubles from 10 to 20, and the cost text shows the new value.
        Assert.Equal(20, Status.generationCost[0]);
        Assert.Contains("CostText0 (0.00, -10.00) \"20\"", Show());
    }

    [Fact]
    public void SpawnSpeedUpgradeShortensTheSpawnTimeAndMultipliesItsCost()
    {
        NewGame();
        // The first spawn-speed upgrade costs 100, so 101 leaves 1. The spawn time drops by 0.5,
        // from 8 to 7.5, and the next upgrade costs ten times as much.
        Status.currency = 101;
        Run("press BeingSpawner.UpgradeSpawnSpeed");
        Assert.Equal(1, Status.currency);
        Assert.Equal(7.5f, Status.spawnTime);
        Assert.Equal(1000, Status.spawnTimeUpgradeCost);
        string screen = Show();
        // The detail text shows the current spawn time and the one the next upgrade would give.
        Assert.Contains("SpawnDetailText (-2.00, -13.00) \"7.5s > 7s\"", screen);
        Assert.Contains("SpawnUpgradeText (2.00, -13.00) \"" + Status.ConvertTextNumber(1000) + "\"", screen);
    }

    [Fact]
    public void AStatUpgradeRaisesTheHighestGenerationAndRebuildsItsBeings()
    {
        NewGame();
        // The stat upgrades apply to the highest generation, here 4 as set by Spawn.
        Evolver being = Assert.Single(Spawn(4, 1));
        Status.currency = 101;
        Run("press GameStatus.UpgradeGenStrength");
        Assert.Equal(1, Status.GetGenStat(4, 0));
        Assert.Equal(10000, Status.statUpgradeCost);
        // With strength 1, a generation-4 being now produces 4 per drop, as its info line also
        // shows.
        Assert.Equal(4, being.GetProducePower());
        string screen = Show();
        // The value text pairs the current strength level with the next one.
        Assert.Contains("StrengthValue (-2.00, -11.00) \"1 > 2\"", screen);
        Assert.Contains("Strength4 (0.00, -10.60) \"4 per drop\"", screen);

        // On page 1 the upgrades panel slides in at that page's x of 6 rather than at 0.
        Run("press ChangeArea.NextPage", "press UpgradesUI.ToggleUpgrades", "wait 1");
        Assert.Equal(new Vector2(6, 0), (Vector2)Find<UpgradesUI>().transform.position);
    }

    [Fact]
    public void PagesSlideBetweenTheFirstAndTheHighestUnlockedWithTheButtonsToMatch()
    {
        NewGame();
        // With only page 0 unlocked, both page buttons are off.
        Assert.Contains("NextButton (2.00, -5.00) button off", Show());
        Assert.Contains("PreviousButton (-2.00, -5.00) button off", Show());

        // A generation-4 being unlocks page 1 and turns the Next button on.
        Spawn(4, 1);
        Assert.Contains("NextButton (2.00, -5.00) button on", Show());
        Run("press ChangeArea.NextPage", "wait 1");
        Assert.Equal(6, Find<Camera>().transform.position.x);
        Assert.Contains("NextButton (2.00, -5.00) button off", Show());
        Assert.Contains("PreviousButton (-2.00, -5.00) button on", Show());

        Run("press ChangeArea.PreviousPage", "wait 1");
        Assert.Equal(0, Find<Camera>().transform.position.x);
        Assert.Contains("NextButton (2.00, -5.00) button on", Show());
        Assert.Contains("PreviousButton (-2.00, -5.00) button off", Show());
        // DisableButton 1 turns the Next button off directly.
        Run("press ChangeArea.DisableButton 1");
        Assert.Contains("NextButton (2.00, -5.00) button off", Show());
    }

    [Fact]
    public void GenerationInfoSlidesDragsWithinItsLimitsAndShowsEachGeneration()
    {
        NewGame();
        ClearDeployers();
        // The generation info panel slides from -10.6 up to 0, and a drag then moves it by the
        // drag's own distance.
        Run("press GenInfoUI.ToggleGenInfo", "wait 1");
        Assert.Equal(0, Find<GenInfoUI>().transform.position.y);
        Run("drag 0 0 0 5");
        Assert.Equal(5, Find<GenInfoUI>().transform.position.y);
        // A further drag of 25 would take the panel to 30, but it stops at 22.
        Run("drag 0 5 0 30");
        Assert.Equal(22, Find<GenInfoUI>().transform.position.y);
        Run("press GenInfoUI.ToggleGenInfo", "wait 1");
        Assert.Equal(-10.6f, Find<GenInfoUI>().transform.position.y);

        // Generation 0's info lines now show its base stats.
        Spawn(0, 1);
        string screen = Show();
        Assert.Contains("GenNumber0 (0.00, -10.60) \"Gen #0\"", screen);
        Assert.Contains("Strength0 (0.00, -10.60) \"1 per drop\"", screen);
        Assert.Contains("Speed0 (0.00, -10.60) \"" + Status.ConvertTextNumber(0.25f) + " drops per second\"", screen);
        Assert.Contains("Luck0 (0.00, -10.60) \"5% chance for 8x multiplier\"", screen);
    }

    [Fact]
    public void TheGameSavesEveryThirtySecondsDeletesAndSavesOnEscapeBeforeQuitting()
    {
        NewGame();
        Status.currency = 50;
        // The 30 s autosave writes the currency without any press of Save.
        Run("wait 30");
        Assert.Equal(50, SaveSystem.LoadData(Status).currency);

        Run("press GameStatus.Delete");
        Assert.False(File.Exists(SaveFile));

        Status.currency = 77;
        // Escape saves the current currency before it requests the quit.
        Run("key Escape");
        Assert.True(Application.quitRequested);
        Assert.Equal(77, SaveSystem.LoadData(Status).currency);
    }

    [Fact]
    public void AMergeIntoGenerationTenEndsTheGame()
    {
        NewGame();
        // Fire and Flash are found now, while the game scene still holds them, so they can be read
        // after the scene changes.
        Transform[] scene = Object.FindObjectsOfType<Transform>();
        Transform fire = scene.First(t => t.gameObject.name == "Fire");
        SpriteRenderer flash = scene.First(t => t.gameObject.name == "Flash").GetComponent<SpriteRenderer>();
        Evolver[] beings = Spawn(9, 2);
        // Three seconds let the two generation-9 beings settle before their positions are read for
        // the drag.
        Run("wait 3");
        Merge(beings);
        Assert.Equal(10, Status.highestGeneration);

        // Twenty seconds in, the fire has grown part way and the flash is still fully transparent.
        Run("wait 20");
        Assert.InRange(fire.localScale.x, 1.2f, 4.9f);
        Assert.Equal(0, flash.color.a);
        Assert.False(Application.quitRequested);

        // By 45 s the fire has reached scale 5 and the flash is opaque. The game has asked to
        // quit, gone back to the Start scene and saved a reset game with no generation and no
        // currency.
        Run("wait 25");
        Assert.True(fire.localScale.x >= 5 && flash.color.a >= 1);
        Assert.True(Application.quitRequested);
        Assert.Null(Status);
        Assert.NotNull(Find<SceneLoader>());
        GameData saved = SaveSystem.LoadData(null);
        Assert.Equal(0, saved.highestGeneration);
        Assert.Equal(0, saved.currency);
    }
}
