/*
 * Opens an upgrade menu for a chosen Evolver, applies one stat increase, closes the menu and then
 * has GameStatus recount beings per generation. UpgradeGeneration sets the target Evolver; until
 * it runs, the target is whichever Evolver Start found.
 */
using UnityEngine;

public class Upgrade : MonoBehaviour
{
    private Evolver evolver;
    private GameStatus gameStatus;
    [SerializeField]
    private Canvas canvas;

    void Start()
    {
        evolver = FindObjectOfType<Evolver>();
        gameStatus = FindObjectOfType<GameStatus>();
        canvas.gameObject.SetActive(false);
    }

    public void UpgradeGeneration(GameObject evolverGameObject){
        evolver = evolverGameObject.GetComponent<Evolver>();
        canvas.gameObject.SetActive(true);
    }

    /// <summary>
    /// The menu closes before the increase, so it is hidden even if IncreaseStat fails.
    /// </summary>
    public void UpgradeStrength()
    {
        CloseMenu();
        evolver.IncreaseStat(true, false, false);
        Finish();
    }
    public void UpgradeSpeed()
    {
        CloseMenu();
        evolver.IncreaseStat(false, true, false);
        Finish();
    }
    public void UpgradeLuck()
    {
        CloseMenu();
        evolver.IncreaseStat(false, false, true);
        Finish();
    }

    public void CloseMenu(){
        canvas.gameObject.SetActive(false);
    }

    private void Finish(){
        gameStatus.UpdateBeingsInAllGens();
    }
}
