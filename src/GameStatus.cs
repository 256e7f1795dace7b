/*
 * Holds the game's progress and pushes it to the UI components it looks up in Start. The progress
 * is currency, the stat upgrade cost, the spawn-time values, and per-generation stats, sprite
 * choices, costs and being counts in parallel 11-slot arrays. After Start, it loads the save two
 * seconds later and then saves every 30 seconds. Load copies saved values in, advances the loading
 * bar after each step, destroys every Evolver and respawns them from beingsInGen. Stat upgrades
 * spend currency, raise one stat of the highest generation, and refresh the beings and text. Save
 * refreshes the UI before writing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameStatus : MonoBehaviour
{
    private GenInfoUI genInfoUI;
    private SpawnShopUI spawnShopUI;
    private BeingSpawner beingSpawner;
    private Loading loading;
    private ChangeArea changeArea;
    private SceneLoader sceneLoader;

    [Header("Generation")]
    [SerializeField]
    public int highestGeneration = 0;
    [SerializeField]
    public int[] genSpriteIndex = new int[11];
    [SerializeField]
    public int[] beingsInGen = new int[11];
    [SerializeField]
    public float statUpgradeCost = 100;
    [SerializeField]
    public float[] generationCost = new float[11];
    [SerializeField]
    private Text[] statValueText = new Text[3];
    [SerializeField]
    public float spawnTimeUpgradeCost = 100;
    [SerializeField]
    public float spawnTime = 8;

    /// <summary>
    /// Indexed [generation, stat], where stat 0 is strength, 1 speed and 2 luck, as the upgrade
    /// methods and the sprite choice use them.
    /// </summary>
    public int[,] generationStat = new int[11, 3];

    [Header("Shop Components")]
    [SerializeField]
    public float currency;
    [SerializeField]
    private Text currencyText;
    [SerializeField]
    private Text statCostText;

    [Header("Loading")]
    [SerializeField]
    private GameObject LoadingScreen;

    [Header("Other")]
    [SerializeField]
    private GameObject fire;
    [SerializeField]
    private GameObject flash;

    void Start()
    {
        Debug.Log("Starting GameStatus");
        genInfoUI = FindObjectOfType<GenInfoUI>();
        spawnShopUI = FindObjectOfType<SpawnShopUI>();
        beingSpawner = FindObjectOfType<BeingSpawner>();
        loading = FindObjectOfType<Loading>();
        changeArea = FindObjectOfType<ChangeArea>();
        sceneLoader = FindObjectOfType<SceneLoader>();
        setGenSpriteIndex();

        // Load runs two seconds after Start rather than inside it. By then SpawnShopUI.Start has
        // already written default generation costs, so the saved costs copied in by Load are the
        // ones that remain.
        StartCoroutine(TestLoad());
        
        // Saves every 30 seconds for as long as this object's coroutines run.
        StartCoroutine(AutoSave());
    }

    IEnumerator TestLoad(){
        yield return new WaitForSeconds(2);
        Load();
    }

    IEnumerator AutoSave(){
        while(true){
            yield return new WaitForSeconds(30);
            Save();
        }
    }
    
    private void setGenSpriteIndex()
    {
        for (int i = 0; i < genSpriteIndex.Length; i++)
        {
            genSpriteIndex[i] = -1;
        }
    }

    public void setHighestGen(int gen)
    {
        highestGeneration = gen;
        // Generation 11 ends the application; the spawn buttons are still updated below.
        if (highestGeneration == 11)
        {
            Application.Quit();
        }
        SetCurrentSpawnButtons();
    }

    public int getHighestGen(){
        return highestGeneration;
    }

    private void SetCurrentSpawnButtons(){
        if(highestGeneration > 2){
            // Buttons are offset by three generations: with highestGeneration 5, i runs 3 and 4
            // and activates buttons 0 and 1. At 2 or below none are activated.
            for(int i = 3; i < highestGeneration; i++){
                spawnShopUI.ActivateGenButton(i-3);
            }
        }
    }

    /// <summary>
    /// No bounds check: gen must be 0 to 10 and stat 0 to 2, or the array access throws.
    /// </summary>
    public void SetGenStat(int gen, int stat, int value)
    {
        generationStat[gen, stat] = value;
    }

    public int GetGenStat(int gen, int stat)
    {
        return generationStat[gen, stat];
    }

    /// <summary>
    /// Picks one of seven sprites from which stats dominate and caches the choice. It copies the
    /// three stats, sorts them ascending with their names, and then compares the largest with the
    /// middle one.
    /// </summary>
    public int getGenSpriteIndex(int gen)
    {
        int spriteIndex = 0;

        if(genSpriteIndex[gen] >= 0){
            return genSpriteIndex[gen];
        }

        int i = 0;
        int j = 0;
        float temp;
        string temps;

        float[] statValue = new float[3];
        string[] statTitle = { "Strength", "Speed", "Luck" };
        for (int v = 0; v < 3; v++)
        {
            statValue[v] = generationStat[gen, v];
        }

        // Two passes of a three-element bubble sort. The strict comparison keeps tied stats in
        // their starting order of Strength, Speed, Luck.
        for (i = 0; i < 2; i++)
        {
            for (j = 0; j < (2 - i); j++)
            {
                if (statValue[j] > statValue[j + 1])
                {
                    //bubble sort
                    temp = statValue[j];
                    temps = statTitle[j];
                    statValue[j] = statValue[j + 1];
                    statTitle[j] = statTitle[j + 1];
                    statValue[j + 1] = temp;
                    statTitle[j + 1] = temps;
                }
            }
        }

        // A single stat more than double the next wins alone. For example, Strength 5, Speed 2,
        // Luck 0 sorts to 0, 2, 5; since 5 > 4, the sprite is 1.
        if (statValue[2] > statValue[1] * 2)
        {
            if (statTitle[2] == "Strength")
            {
                spriteIndex = 1;
            }
            if (statTitle[2] == "Speed")
            {
                spriteIndex = 3;
            }
            if (statTitle[2] == "Luck")
            {
                spriteIndex = 5;
            }
        }
        else if (statValue[2] <= statValue[1] * 2 && statValue[1] > statValue[0])
        {
            if ((statTitle[2] == "Strength" && statTitle[1] == "Speed") || (statTitle[1] == "Strength" && statTitle[2] == "Speed"))
            {
                spriteIndex = 2;
            }
            if ((statTitle[2] == "Speed" && statTitle[1] == "Luck") || (statTitle[1] == "Speed" && statTitle[2] == "Luck"))
            {
                spriteIndex = 4;
            }
            if ((statTitle[2] == "Luck" && statTitle[1] == "Strength") || (statTitle[1] == "Luck" && statTitle[2] == "Strength"))
            {
                spriteIndex = 6;
            }
        }
        else if (statValue[2] <= statValue[1] * 2 && statValue[1] == statValue[0])
        {
            spriteIndex = 0;
        }

        // The choice is cached and saved at once, so later stat changes no longer alter this
        // generation's sprite.
        genSpriteIndex[gen] = spriteIndex;
        Debug.Log("Sprite = " + spriteIndex);
        Save();
        return spriteIndex;
    }

    /// <summary>
    /// Applies the value as given and refreshes the currency text; callers check affordability
    /// before subtracting.
    /// </summary>
    public void ChangeCurrency(bool add, float value)
    {
        if (add)
        {
            currency += value;
        }
        else if (!add)
        {
            currency -= value;
        }
        UpdateCurrencyText();
    }

    private void UpdateCurrencyText(){
        currencyText.text = ConvertTextNumber(currency);
    }

    /// <summary>
    /// Values from a million up are divided and shown with two decimals plus a suffix; for example,
    /// 2,500,000 shows "2.50 M". Smaller values are rounded to whole numbers with group separators.
    /// Q is the largest suffix, so 1e18 shows "1,000.00 Q". The separators follow the current
    /// culture.
    /// </summary>
    public string ConvertTextNumber(float textNum){
        string valueText = "";
        if(textNum >= 1000000000000000f){      //Quadrillion
            valueText = (textNum/1000000000000000).ToString("n") + " Q";
        }else if(textNum >= 1000000000000){    //Trillion
            valueText = (textNum/1000000000000).ToString("n") + " T";
        }else if(textNum >= 1000000000){       //Billion
            valueText = (textNum/1000000000).ToString("n") + " B";
        }else if(textNum >= 1000000){          //Million
            valueText = (textNum/1000000).ToString("n") + " M";
        }else{
            valueText = (textNum).ToString("n0");
        }
        return valueText;
    }

    public float GetCurrency()
    {
        return currency;
    }

    public void UpgradeGenStrength()
    {
        // Currency must be strictly greater than the cost; an exact match does not buy. Starting
        // at 100, the cost goes to 10,000 and then 1,000,000 after each upgrade.
        if (currency > statUpgradeCost)
        {
            ChangeCurrency(false, statUpgradeCost);
            SetGenStat(highestGeneration, 0, GetGenStat(highestGeneration, 0) + 1);
            statUpgradeCost *= 100;
            UpdateHighestGenBeings();
            UpdateAllText();
        }
    }

    private void UpdateStrengthText()
    {
        // Shows the current and next value, such as "2 > 3". All three stat texts write the same
        // shared cost text.
        statValueText[0].text = GetGenStat(highestGeneration, 0).ToString() + " > " + (GetGenStat(highestGeneration, 0) + 1).ToString();
        statCostText.text = ConvertTextNumber(statUpgradeCost);
    }

    public void UpgradeGenSpeed()
    {
        if (currency > statUpgradeCost)
        {
            ChangeCurrency(false, statUpgradeCost);
            SetGenStat(highestGeneration, 1, GetGenStat(highestGeneration, 1) + 1);
            statUpgradeCost *= 100;
            UpdateHighestGenBeings();
            UpdateAllText();
        }
    }

    private void UpdateSpeedText()
    {
        statValueText[1].text = GetGenStat(highestGeneration, 1).ToString() + " > " + (GetGenStat(highestGeneration, 1) + 1).ToString();
        statCostText.text = ConvertTextNumber(statUpgradeCost);
    }

    public void UpgradeGenLuck()
    {
        if (currency > statUpgradeCost)
        {
            ChangeCurrency(false, statUpgradeCost);
            SetGenStat(highestGeneration, 2, GetGenStat(highestGeneration, 2) + 1);
            statUpgradeCost *= 100;
            UpdateHighestGenBeings();
            UpdateAllText();
        }
    }

    private void UpdateLuckText()
    {
        statValueText[2].text = GetGenStat(highestGeneration, 2).ToString() + " > " + (GetGenStat(highestGeneration, 2) + 1).ToString();
        statCostText.text = ConvertTextNumber(statUpgradeCost);
    }
    
    /// <summary>
    /// Re-applies SetBeing to each being of the highest generation so it picks up the new stats.
    /// The info panels are refreshed once for each such being.
    /// </summary>
    private void UpdateHighestGenBeings(){
        Evolver[] beings = FindObjectsOfType<Evolver>();
        foreach(Evolver being in beings){
            if (being.GetGen() == highestGeneration)
            {
                being.SetBeing(highestGeneration);
                genInfoUI.RespawnPanels();
            }
        }
    }

    public void UpdateAllText(){
        UpdateStrengthText();
        UpdateSpeedText();
        UpdateLuckText();
        UpdateCurrencyText();
    }
    

    public void Save()
    {
        // Refreshes the UI first, then GameData is built from this object's current fields.
        UpdateAll();
        SaveSystem.SaveData(this);
    }

    public void Load()
    {
        Debug.Log("SaveSystem Count: " + FindObjectsOfType<GameStatus>().Length);

        GameData saveData = SaveSystem.LoadData(this);
        // A missing file makes LoadData call Reset, which itself saves and switches to the Start
        // scene; nothing is loaded here in that case.
        if (saveData == null)
        {
            return;
        }
        loading.SetLoadingValue(1);

        // Set before the loop below so that the loop bound uses the loaded generation; it also
        // activates the spawn buttons for that generation.
        setHighestGen(saveData.highestGeneration);
        loading.SetLoadingValue(2);
        Debug.Log("Highest Gen set to " + saveData.highestGeneration + "/" + highestGeneration);

        currency = saveData.currency;
        loading.SetLoadingValue(3);
        statUpgradeCost = saveData.statUpCost;
        loading.SetLoadingValue(4);
        spawnTimeUpgradeCost = saveData.spawnTimeUpgradeCost;
        loading.SetLoadingValue(5);
        spawnTime = saveData.spawnTime;
        loading.SetLoadingValue(6);

        // Only slots 0 to highestGeneration are copied from the save; higher slots keep their
        // current values.
        for (int i = 0; i <= highestGeneration; i++)
        {
            generationCost[i] = saveData.genCost[i];
            genSpriteIndex[i] = saveData.generationSpriteIndex[i];
            generationStat[i, 0] = saveData.generationStrength[i];
            generationStat[i, 1] = saveData.generationSpeed[i];
            generationStat[i, 2] = saveData.generationLuck[i];
            beingsInGen[i] = saveData.beingsInGen[i];
        }
        loading.SetLoadingValue(7);
        // Existing beings are destroyed first so that respawning from the saved counts does not
        // double them.
        DeleteAllBeings();
        loading.SetLoadingValue(8);

        SpawnAllBeings();
        loading.SetLoadingValue(9);
        UpdateAll();
        loading.SetLoadingValue(10);
    }

    /// <summary>
    /// Restores the starting values, saves them over the old file and then loads the Start scene.
    /// </summary>
    public void Reset()
    {
        Debug.Log("Ressetting Data");

        highestGeneration = 0;
        Debug.Log("Reset 1");
        currency = 0;
        Debug.Log("Reset 2");
        statUpgradeCost = 100;
        Debug.Log("Reset 3");
        spawnTimeUpgradeCost = 100;
        Debug.Log("Reset 4");
        spawnTime = 8;
        Debug.Log("Reset 5");

        for (int i = 0; i < 11; i++)
        {
            genSpriteIndex[i] = -1;
            generationStat[i, 0] = 0;
            generationStat[i, 1] = 0;
            generationStat[i, 2] = 0;
            beingsInGen[i] = 0;
            if(i < 10){
                // Costs go 10, 100, 1,000 and so on for slots 0 to 9; slot 10 is left as it was.
                generationCost[i] = Mathf.Pow(10, i) * 10;
            }
            Debug.Log("Reset 5." + i);
        }
        Debug.Log("Reset 6");
        Debug.Log("Saving Reset Data");
        Save();
        Debug.Log("Loadiong Start Scene");
        sceneLoader.LoadStart();
    }

    /// <summary>
    /// Removes the save file but leaves the in-memory state, which the next autosave writes again.
    /// </summary>
    public void Delete()
    {
        SaveSystem.DeleteData();
        UpdateAll();
    }

    private void DeleteAllBeings()
    {
        Evolver[] beings = FindObjectsOfType<Evolver>();
        foreach (Evolver being in beings)
        {
            Destroy(being.gameObject);
        }
    }

    /// <summary>
    /// Spawns through SpawnShopUI.SpawnBeing, which charges no currency, unlike BuyBeing.
    /// </summary>
    private void SpawnAllBeings()
    {
        for (int i = 0; i <= highestGeneration; i++)
        {
            for (int j = 0; j < beingsInGen[i]; j++)
            {
                Debug.Log("Spawning");
                spawnShopUI.SpawnBeing(i);
            }
        }
    }

    private void UpdateAll()
    {
        Debug.Log("Updating All Text");
        UpdateAllText();
        Debug.Log("Update All Check");

        // Shows panels and cost text only for generations below the highest; with
        // highestGeneration 3, that means slots 0, 1 and 2.
        for(int i = 0; i < highestGeneration; i++){
            genInfoUI.SpawnPanel(i);
            spawnShopUI.UpdateCostText(i);
        }
        beingSpawner.UpdateSpawnText();
        Debug.Log("Done Updating All");
    }

    /// <summary>
    /// Recounts beingsInGen from the live Evolvers. Counts for 0 to highestGeneration are zeroed
    /// first, and beings of any higher generation are not counted.
    /// </summary>
    public void UpdateBeingsInAllGens(){
        for (int i = 0; i <= highestGeneration; i++)
        {
            beingsInGen[i] = 0;
        }
        for (int i = 0; i <= highestGeneration; i++){
            Evolver[] beings = FindObjectsOfType<Evolver>();

            foreach(Evolver b in beings){
                if(b.generation == i){
                    beingsInGen[i]++;
                }
            }
        }
    }

    public void EndGame(){
        StartCoroutine(EndGameC());
    }

    /// <summary>
    /// Grows the fire by 0.1 per second on x and y until x reaches 5, then fades the flash in at
    /// one alpha unit per second. After one more second it runs Reset, which saves and loads the
    /// Start scene, then quits.
    /// </summary>
    public IEnumerator EndGameC(){
        Debug.Log("Ending Game_");
        float increase = .1f;
        while(fire.transform.localScale.x < 5){
            fire.transform.localScale += new Vector3(increase, increase, 0) * Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        while(flash.GetComponent<SpriteRenderer>().color.a < 1){
            flash.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, flash.GetComponent<SpriteRenderer>().color.a + (1f * Time.deltaTime));
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForSeconds(1);
        Reset();
        Application.Quit();
    }
}
