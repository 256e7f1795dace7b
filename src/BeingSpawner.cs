using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps at most maxDeployers spawn points alive, adding one every gameStatus.spawnTime seconds
/// while below the cap.
/// </summary>
public class BeingSpawner : MonoBehaviour
{
    private GameStatus gameStatus;

    //Spawn Paramater----------------------
    [Header("Spawn Parameters")]
    [SerializeField] private float xSpawnMin = -2f;
    [SerializeField] private float xSpawnMax = 2f;
    [SerializeField] private float ySpawnMin = -3f;
    [SerializeField] private float ySpawnMax = 3f;

    //OBJECTS
    [SerializeField] private BeingDeployment spawnDeployer;

    //Upgrade Texts
    [SerializeField] Text spawnDetailText, spawnUpgradeText;

    //The number of deployers on screen
    private int existingDeployers;

    //The maximum amount of deployers that can be on screen
    private int maxDeployers = 6;

    // Start is called before the first frame update
    void Start()
    {
        //Gets the gamestatus
        gameStatus = FindObjectOfType<GameStatus>();

        //Updates the spawn speed text
        UpdateSpawnText();

        //Starts the spawning beings coroutine
        StartCoroutine(Spawn());
    }

    /// <summary>
    /// Constant spawn loop
    /// </summary>
    /// <returns></returns>
    private IEnumerator Spawn() 
    {
        //Constantly loops
        while(true) 
        {
            //Spawns a being
            SpawnBeing();

            //Waits the spawn time in the gamestatus to do this again
            yield return new WaitForSeconds(gameStatus.spawnTime);
        }
    }

    /// <summary>
    /// Actually Spawns the deployer
    /// </summary>
    public void SpawnBeing() 
    {
        //If there isn't the max amount of deployers on screen
        if(existingDeployers < maxDeployers) {

            //Spawns a deployer
            Instantiate
            (
                spawnDeployer, 

                new Vector2 //Sets a random position
                (
                    UnityEngine.Random.Range(xSpawnMin, xSpawnMax),
                    UnityEngine.Random.Range(ySpawnMin, ySpawnMax)
                ), 
                Quaternion.identity, 

                gameObject.transform //Put the spawn deployer inside the object
            );

            //Adds to the existing deployers to keep track of them
            existingDeployers ++;
        }
    }

    /// <summary>
    /// Removes a deployer from the spawner
    /// </summary>
    public void RemoveDeployer() 
    {
        // Must be called exactly once per destroyed deployer, or the count drifts and the cap
        // either blocks spawning or lets extra deployers through.
        existingDeployers --;
    }

    /// <summary>
    /// Increases the spawn speed that lowers the spawnTime in GameStatus
    /// </summary>
    public void UpgradeSpawnSpeed() 
    {
        //If the currency is higher than the upgrade cost and 
        //the spawn time is higher than 0 (Don't want "minus" spawn speed)
        if(gameStatus.GetCurrency() > gameStatus.spawnTimeUpgradeCost && gameStatus.spawnTime > 0)
        {
            //Removes the cost from the currency
            gameStatus.ChangeCurrency(false, gameStatus.spawnTimeUpgradeCost);

            //Increases the spawn speed by lowering the spawn time
            gameStatus.spawnTime -= 0.5f;

            //Increases the cost by 10 times for next upgalde
            gameStatus.spawnTimeUpgradeCost *= 10;

            //Updates the texts
            UpdateSpawnText();
        }
    }

    /// <summary>
    /// Updates the spawn speed texts
    /// </summary>
    public void UpdateSpawnText() 
    {
        // Previews the next upgrade, e.g. 3s becomes "3s > 2.5s"; the 0.5 here must match the step
        // taken in UpgradeSpawnSpeed.
        spawnDetailText.text = gameStatus.spawnTime.ToString() + "s > " + (gameStatus.spawnTime - 0.5f).ToString() + "s";
        // Cost text goes through GameStatus formatting, so it follows the cost that was already
        // multiplied by 10 after a purchase.
        spawnUpgradeText.text = gameStatus.ConvertTextNumber(gameStatus.spawnTimeUpgradeCost);
    }
}
