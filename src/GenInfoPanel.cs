/*
 * Shows one generation's stats converted into gameplay figures. On Awake, and whenever
 * GenInfoUI.RespawnPanels calls CollectPanelInfo, the panel reads the stats for its inspector-set
 * index from GameStatus. It then formats them with ConvertTextNumber.
 */
using UnityEngine;
using UnityEngine.UI;

public class GenInfoPanel : MonoBehaviour
{
    private GenInfoUI genInfoUI;
    private GameStatus gameStatus;
    [SerializeField]
    private Text GenNumber;
    [SerializeField]
    private Text strengthValue;
    [SerializeField]
    private Text speedValue;
    [SerializeField]
    private Text luckValue;
    [SerializeField]
    private int index;

    private float[] stats = new float[3];

    private void Awake(){
        CollectPanelInfo();
    }

    /// <summary>
    /// Looks up GameStatus itself, so it works for panels activated later by SpawnPanel, whose
    /// Awake runs then.
    /// </summary>
    public void CollectPanelInfo(){
        genInfoUI = FindObjectOfType<GenInfoUI>();
        gameStatus = FindObjectOfType<GameStatus>();
        GenNumber.text = "Gen #" + index.ToString();

        
        stats[0] = gameStatus.generationStat[index, 0];
        stats[1] = gameStatus.generationStat[index, 1];
        stats[2] = gameStatus.generationStat[index, 2];

        ApplyStats();
    }

    /// <summary>
    /// With all stats at 2: strength is 4^2 = 16 per drop, speed is 16 / 4 = 4 drops per second,
    /// and luck is a 5 + 2 × 2.5 = 10% chance for an 8^3 = 512x multiplier.
    /// </summary>
    private void ApplyStats(){
        float strength = Mathf.Pow(4f, stats[0]);
        float speed = Mathf.Pow(4f, stats[1]) / 4;
        float luckMultChance = 5f + stats[2] * 2.5f;
        float luckMultAmount = Mathf.Pow(8f, stats[2] + 1f);

        strengthValue.text = gameStatus.ConvertTextNumber(strength) + " per drop";
        speedValue.text = gameStatus.ConvertTextNumber(speed) + " drops per second";
        luckValue.text = gameStatus.ConvertTextNumber(luckMultChance) + "% chance for " + gameStatus.ConvertTextNumber(luckMultAmount) + "x multiplier";
    }
}
