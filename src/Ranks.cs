/*
 * On Awake, copies the finishing order from the persisted RaceManager, flags and destroys that
 * manager, and writes one "n. place => name" line per car into the Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class Ranks : MonoBehaviour
{
    public Text ranks;
    private string[] ranksArray;

    void Awake()
    {
        GetRanks();
        SetText();
    }

    void GetRanks()
    {
        ranksArray = RaceManager.Instance.GetRankings();
        // Halts RaceManager's Update, since Destroy removes the object only at the end of the
        // frame.
        RaceManager.Instance.MarkedForDelete = true;
        Destroy(RaceManager.Instance.gameObject);
    }

    void SetText()
    {
        string myText = "Ranks: \n";

        for(int i = 0; i < ranksArray.Length; ++i)
        {
            myText = myText+(i+1).ToString()+ ". place => "+ranksArray[i] + "\n";
        }

        ranks.text = myText;
    }
}
