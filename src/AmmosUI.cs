/*
 * Shows a player's remaining ammo as one "i" per round. Start finds the player by tag, and the
 * text is redrawn only when that player's AmmoUsed event fires.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class AmmosUI : MonoBehaviour {

    public int playerIndex;
    public TextMeshProUGUI text;

    private FlexBoyController player;

    void Start() {
        player = GameObject.FindGameObjectWithTag("Player" + playerIndex).GetComponent<FlexBoyController>();
        player.AmmoUsed.AddListener(ResetUI);
    }

    private void ResetUI() {
        string s = "";
        for (int i = 0; i < player.CurrentAmmos; i++)
            s += "i";
        text.text = s;
    }
}
