/*
 * Checks, each from a fresh Start scene, the smaller rules that the job tests depend on: number
 * bands, a generation's sprite against its stats, costs that need strictly more currency, refusal
 * of a save of another type, and a drag out of bounds. Most tests read values straight from
 * GameStatus and SaveSystem rather than from the screen.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

/// <summary>The rules that the jobs rest on.</summary>
public class RuleTests : Play
{
    /// <summary>
    /// A serializable class with a currency field of its own, written to the save path as a file of
    /// the wrong type.
    /// </summary>
    [Serializable]
    public class OtherData
    {
        public float currency = 999;
    }

    [Theory]
    [InlineData(999999f, "999,999")]
    [InlineData(2500000f, "2.50 M")]
    [InlineData(3e9f, "3.00 B")]
    [InlineData(4e12f, "4.00 T")]
    [InlineData(5e15f, "5.00 Q")]
    public void NumbersShowInBands(float value, string text)
    {
        // The invariant culture fixes the thousands separator as a comma. 999999 still shows in
        // full, while 2500000 becomes "2.50 M".
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Run("press SceneLoader.StartGame", "wait 0.1");
        Assert.Equal(text, Status.ConvertTextNumber(value));
    }

    [Theory]
    [InlineData(5, 2, 1, 1)]
    [InlineData(0, 3, 2, 4)]
    [InlineData(1, 1, 1, 0)]
    public void TheSpriteFollowsTheRatioOfTheStats(int strength, int speed, int luck, int sprite)
    {
        // For generation 2, strength, speed and luck are stats 0, 1 and 2.
        Run("press SceneLoader.StartGame", "wait 0.1");
        Status.SetGenStat(2, 0, strength);
        Status.SetGenStat(2, 1, speed);
        Status.SetGenStat(2, 2, luck);
        Assert.Equal(sprite, Status.getGenSpriteIndex(2));
    }

    [Fact]
    public void AChosenSpriteStaysAndIsSaved()
    {
        Run("press SceneLoader.StartGame", "wait 0.1");
        // Setting luck picks sprite 5 and writes it to the save at once. Raising strength
        // afterwards keeps the sprite already chosen.
        Status.SetGenStat(0, 2, 1);
        Assert.Equal(5, Status.getGenSpriteIndex(0));
        Assert.Equal(5, SaveSystem.LoadData(Status).generationSpriteIndex[0]);
        Status.SetGenStat(0, 0, 9);
        Assert.Equal(5, Status.getGenSpriteIndex(0));
    }

    [Fact]
    public void HavingExactlyTheCostBuysNothing()
    {
        NewGame();
        // Generation 0 costs 10 and each upgrade costs 100. Holding exactly that amount buys
        // nothing and leaves currency, spawn time and stats untouched.
        Status.currency = 10;
        Run("press SpawnShopUI.BuyBeing 0");
        Assert.Empty(Beings);
        Status.currency = 100;
        Run("press BeingSpawner.UpgradeSpawnSpeed", "press GameStatus.UpgradeGenStrength", "press GameStatus.UpgradeGenSpeed", "press GameStatus.UpgradeGenLuck");
        Assert.Equal(100, Status.currency);
        Assert.Equal(8, Status.spawnTime);
        Assert.Equal(new[] { 0, 0, 0 }, new[] { Status.GetGenStat(0, 0), Status.GetGenStat(0, 1), Status.GetGenStat(0, 2) });
    }

    [Fact]
    public void ASaveFileHoldingAnotherTypeIsRefused()
    {
        // The file is written before the start, so the start finds a save it cannot read as game
        // data and begins with zero currency.
        using (FileStream stream = File.Create(SaveFile))
        {
            new BinaryFormatter().Serialize(stream, new OtherData());
        }
        Run("press SceneLoader.StartGame", "wait 2.1");
        Assert.Equal(0, Status.currency);
        Assert.Throws<System.Runtime.Serialization.SerializationException>(() => SaveSystem.LoadData(Status));
    }

    [Fact]
    public void ABeingDraggedOutOfBoundsWalksBackWithoutAMerge()
    {
        NewGame();
        ClearDeployers();
        Evolver[] beings = Spawn(0, 2);
        // Dragging a being to x 5 takes it outside page 0's bounds. Within 3 s it walks back,
        // nothing merges, and the beings keep producing.
        Run("drag " + At(beings[0]) + " 5 0");
        float dropped = Status.currency;
        Run("wait 3");
        Assert.Equal(new[] { 0, 0 }, Array.ConvertAll(Beings, b => b.generation));
        Assert.All(Beings, b => Assert.InRange(b.transform.position.x, -2.25f, 2.25f));
        Assert.True(Status.currency > dropped);
    }
}
