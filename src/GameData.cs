using UnityEngine;

/// <summary>
/// Snapshot of GameStatus for saving; the per-generation arrays hold 12 slots, indexed by
/// generation.
/// </summary>
[System.Serializable]
public class GameData
{
    //Everything within the Game Status to save:

    //Generation Info
    public int highestGeneration;

    //Currency
    public float currency;

    //Amount it costs to get one stat
    public float statUpCost;

    //Spawn upgrades
    public float spawnTimeUpgradeCost;
    /// <summary>
    /// Stored as given, so a load brings back the bought spawn speed and the upgrade cost.
    /// </summary>
    public float spawnTime;

    //Generator sprites (hold the index of which sprite the array it should be)
    public int[] generationSpriteIndex = new int[12];

    //The generator cost
    public float[] genCost = new float[12];

    //The generator beings in it
    public int[] beingsInGen = new int[12];

    //Generation Stats
    public int[] generationStrength = new int[12];
    public int[] generationSpeed = new int[12];
    public int[] generationLuck = new int[12];

    /// <summary>
    /// Refreshes the being counts first so that beingsInGen saves the current numbers rather than
    /// stale ones.
    /// </summary>
    public GameData(GameStatus gameStatus) 
    {
        gameStatus.UpdateBeingsInAllGens();

        //Sets the highest generation
        highestGeneration = gameStatus.highestGeneration;
        Debug.Log("Highest Gen set to " + highestGeneration + "/" + gameStatus.highestGeneration);

        //Sets the currency
        currency = gameStatus.currency;

        //Sets the stat upgrade cost
        statUpCost = gameStatus.statUpgradeCost;

        //Sets the spawn upgrades
        spawnTimeUpgradeCost = gameStatus.spawnTimeUpgradeCost;
        spawnTime = gameStatus.spawnTime;

        //Sets each of the arrays for generation
        for (int i = 0; i <= highestGeneration; i++) 
        {
            //Sets generator cost
            genCost[i] = gameStatus.generationCost[i];

            //Sets the sprite index
            generationSpriteIndex[i] = gameStatus.genSpriteIndex[i];

            //Sets generation stats
            generationStrength[i] = gameStatus.generationStat[i, 0];
            generationSpeed[i] = gameStatus.generationStat[i, 1];
            // Only generations up to highestGeneration are copied; higher slots keep their default
            // zeroes, and a highestGeneration of 12 or more would run past these arrays.
            generationLuck[i] = gameStatus.generationStat[i, 2];

            //Sets beings in gen
            beingsInGen[i] = gameStatus.beingsInGen[i];
        }
    }
}
