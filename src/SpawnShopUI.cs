/*
 * Runs the spawn shop, a panel that slides between y -10 and 0 and buys beings by generation. On
 * Start it hides all ten spawn buttons and sets costs 0 to 9 to 10 × 10^i. GameStatus reveals the
 * buttons later through ActivateGenButton and also spawns through SpawnBeing when loading.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpawnShopUI : MonoBehaviour
{
    [SerializeField]
    private Evolver being;

    [SerializeField]
    private GameObject[] spawnGenButton = new GameObject[10];
    [SerializeField]
    private Text[] genCostText = new Text[10];

    [Header("Spawn Parameters")]
    [SerializeField]
    private float xSpawnMin = -2f;
    [SerializeField]
    private float xSpawnMax = 2f;
    [SerializeField]
    private float ySpawnMin = -3f;
    [SerializeField]
    private float ySpawnMax = 3f;

    private SpawnShopUI spawnShopUI;
    private GameStatus gameStatus;

    private float[] yPosition = new float[2];
    private int posIndex;

    void Start()
    {
        gameStatus = FindObjectOfType<GameStatus>();
        spawnShopUI = FindObjectOfType<SpawnShopUI>();

        yPosition[0] = -10f;
        yPosition[1] = 0f;
        transform.position = new Vector2(transform.position.x, yPosition[0]);

        for (int i = 0; i < 10; i++)
        {
            spawnGenButton[i].SetActive(false);
        }

        for(int i = 0; i < 10; i++){
            gameStatus.generationCost[i] = Mathf.Pow(10, i) * 10;
            UpdateCostText(i);
        }
    }

    public void ToggleUI()
    {
        // Stops a slide still running, so that two never pull the panel toward opposite ends.
        StopAllCoroutines();
        StartCoroutine(ToggleMenu());
    }
    IEnumerator ToggleMenu()
    {
        if (posIndex == 0)
        {
            posIndex = 1;
        }
        else
        {
            posIndex = 0;
        }

        Vector3 targetPos = new Vector2(transform.position.x, yPosition[posIndex]);
        float distance = Vector2.Distance(transform.position, targetPos);
        float speed = Mathf.Pow(distance, 2) + 0.1f;

        while (transform.position != targetPos)
        {
            transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime * speed);
            yield return new WaitForSeconds(0.01f);
        }
    }

    public void BuyBeing(int gen)
    {
        // Requires strictly more currency than the cost. After a purchase the cost doubles;
        // generation 1 goes 100, 200, 400.
        if(gameStatus.GetCurrency() > gameStatus.generationCost[gen]){
            gameStatus.ChangeCurrency(false, gameStatus.generationCost[gen]);
            SpawnBeing(gen);
            IncreaseCost(gen);
            UpdateCostText(gen);
        }
    }

    public void SpawnBeing(int gen){
        // Uses the prefab held by the SpawnShopUI found in Start and places it at a random point
        // inside the spawn rectangle before calling its SpawnBeing.
        Instantiate(spawnShopUI.being, new Vector2(Random.Range(xSpawnMin, xSpawnMax), Random.Range(ySpawnMin, ySpawnMax)), Quaternion.identity).SpawnBeing(gen);
    }

    private void IncreaseCost(int gen){
        gameStatus.generationCost[gen] *= 2;
    }

    public void UpdateCostText(int gen){
        genCostText[gen].text = gameStatus.ConvertTextNumber(gameStatus.generationCost[gen]);
    }

    /// <summary>
    /// Button indexes are generation minus three, as GameStatus passes them.
    /// </summary>
    public void ActivateGenButton(int gen){
        spawnGenButton[gen].SetActive(true);
    }
}
