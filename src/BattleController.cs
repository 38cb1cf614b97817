/*
 * Runs one battle through a single shared instance: it shows a timed READY then GO countdown,
 * fires StartBattle, then tracks open holes and water level until one of them ends the round.
 * Closing the last hole wins, and water reaching the maximum loses. EndBattle shows the matching
 * panel and reports the result once to GameManager.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BattleController : MonoBehaviour
{
    #region Params

    public static BattleController Instance;
    private int openHoles = 0;

    [Header("Level settings")]
    public float maxWaterLevel = 100;
    public float currentWaterLevel = 0;
    private bool ended = false;
    [Header("Fixed settings")]
    public Image waterLevelUI;
    public GameObject victoryPanel, losePanel, readyPanel;

    public UnityEvent StartBattle;

    

    #endregion

    #region Methods

    public void Awake()
    {
        // Set here so other scripts can reach this controller through Instance.
        Instance = this;
    }
    
    public void Start()
    {
        StartCoroutine(StartGame());
    }

    IEnumerator StartGame()
    {
        readyPanel.SetActive(true);
        TextMeshProUGUI readyText = readyPanel.GetComponentInChildren<TextMeshProUGUI>();
        readyText.text = "READY";
        yield return new WaitForSeconds(1);
        readyText.text = "GO!";
        yield return new WaitForSeconds(1);
        readyPanel.SetActive(false);
        StartBattle.Invoke();
    }

    public void OpenHole()
    {
        openHoles++;
        Debug.Log("Open Holes: " + openHoles);
    }

    public void CloseHole()
    {
        openHoles--;
        // A win fires whenever the count drops to zero or lower.
        if(openHoles <= 0)
            EndBattle(true);
        
        Debug.Log("Open Holes: " + openHoles);
    }

    public void IncreaseWaterLevel(float add)
    {
        currentWaterLevel += add;
        // Fill fraction, e.g. 25 of 100 fills a quarter of the bar.
        waterLevelUI.fillAmount = currentWaterLevel/maxWaterLevel;
        if (currentWaterLevel >= maxWaterLevel)
            EndBattle(false);
    }

    private void EndBattle(bool win)
    {
        // Later hole or water changes cannot show a second panel or report the result again.
        if(ended) return;
        ended = true;
        if (win)
        {
            victoryPanel.SetActive(true);
        }
        else
        {
            losePanel.SetActive(true);
        }
        GameManager.Instance.EndBattle(win);
    }

    #endregion
}
