using UnityEngine;

//Should be attached to all cars in the game.
//Counts how many rounds a car completed.
public class Racer : MonoBehaviour
{
    /// <summary>
    /// Tags must match the finish line and the other cars.
    /// </summary>
    [SerializeField]
    private string finishTag = "Finish";
    [SerializeField]
    private string carTag = "Car";
    private int currRound;
    public int currentRank;

    public int CurrentRound
    {
        get
        {
            return currRound;
        }
    }

    public int Rank
    {
        get
        {
            return currentRank;
        }
        set
        {
            currentRank = value;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        currRound = 0;
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == carTag)
        {
            AudioManager.GetInstance.Play("CarBounce", false);
        }
    }

    /// <summary>
    /// Every pass over the finish counts as a round, with no check on how the checkpoints were
    /// passed.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == finishTag)
        {
            ++currRound;
            // RaceManager compares CurrentRound after this increment.
            RaceManager.Instance.ReachedFinish(this.gameObject);
        }

    }
}
