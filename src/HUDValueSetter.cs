/*
 * Shows one player's rank and lap count on HUD texts each frame. Start first fetches the racer for
 * playerIndex and the round total from RaceManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDValueSetter : MonoBehaviour
{
    [SerializeField]
    private Text rankText;
    [SerializeField]
    private Text roundText;
    [SerializeField]
    private int playerIndex;

    private int totalRounds;
    
    public Racer playerRacer;

    void Start()
    {
        totalRounds = RaceManager.Instance.NumberOfRounds;
        playerRacer = RaceManager.Instance.GetPlayerByIndex(playerIndex).GetComponent<Racer>();
    }

    void Update()
    {
        if(playerRacer)
        {
            SetRank();
            SetCurrentRound();
        }
    }

    private void SetRank() {
        rankText.text = (playerRacer.Rank + 1).ToString() + ".";
    }

    private void SetCurrentRound() {
        // CurrentRound is shown minus one and clamped at zero, so CurrentRound 3 of 5 shows "2 /
        // 5".
        int round = playerRacer.CurrentRound - 1 < 0 ? 0 : playerRacer.CurrentRound - 1;
        roundText.text = round.ToString() + " / " + totalRounds.ToString();
    }
}
