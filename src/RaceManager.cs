/*
 * Runs one race. Awake builds a closed loop of track triggers, and Start finds the cars tagged
 * Player, spawns one HUD per car, records each car's particle color and starts the race music.
 * Until it is flagged for deletion, Update does three things each frame: it reranks the cars by
 * triggers passed and then by distance to their next trigger, boosts the last car on one timer,
 * and rotates every car's PlayerIndex and particle colors on another. Racer reports each finish
 * crossing through ReachedFinish. Once every car has finished the required round, the names are
 * stored in finishing order and the next scene loads, and this object survives the load so that
 * scene can read them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.VFX;
using System.Linq;
using System;
using System.Diagnostics;

public class RaceManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first RaceManager to wake; any later copy destroys its own GameObject.
    /// </summary>
    private static RaceManager instance = null;

    private GameObject[] trackTriggersArray;
    /// <summary>
    /// Triggers in sorted order with the first appended again; TrackForce looks up each car's next
    /// trigger in this list.
    /// </summary>
    private LinkedList<GameObject> trackTriggers;
    private GameObject[] players; // ALL players in the level
    private GameObject[] playerParticles;
    private Vector4[] playerColor;
    private Vector4[] playerColorStart;
    /// <summary>
    /// Cars ordered best first, rebuilt every frame by ComputeRanks.
    /// </summary>
    public GameObject[] playersRanked;
    /// <summary>
    /// Cars in the order they completed the final round, filled by ReachedFinish.
    /// </summary>
    private GameObject[] playersFinishRanks;
    private string[] playersRankNames;
    private int rankCounter;
    private Stopwatch lastBoostTimer;
    [SerializeField]
    private float lastBoostTime = 10f;
    /// <summary>
    /// Start adds one to this, so a serialized 0 ends the race at the first finish crossing that
    /// makes CurrentRound 1.
    /// </summary>
    [SerializeField]
    private int rounds = 0;
    [SerializeField]
    private float switchTime = 15f;
    private Stopwatch switchTimer;
    [SerializeField]
    private string trackTriggerTag = "TrackTrigger";
    [SerializeField]
    private GameObject[] huds4Player;
    [SerializeField]
    private GameObject[] huds2Player;
    [SerializeField]
    private GameObject[] huds1Player;
    private GameObject[] hudsInGame;

    private AudioManager audioManager = AudioManager.GetInstance;

    private bool markedForDelete = false;

    //Singelton-Pattern
    public static RaceManager Instance
    {
        get
        {
            return instance;
        }
    }

    //Dont include last track
    public int NumberOfRounds
    {
        // Start has already added one, so this returns the serialized value: 3 stays 3 while the
        // finish check compares against 4.
        get
        {
            return rounds - 1;
        }
    }

    /// <summary>
    /// Ranks sets this before destroying the object, so Update does no more work in the frame that
    /// remains.
    /// </summary>
    public bool MarkedForDelete { set => markedForDelete = value; }

    void Awake()
    {
        // Done in Awake so the instance and trigger list exist before TrackForce.Start calls
        // GetTrackTriggers.
        CreateSingleton();
        rankCounter = 0;
        CreateTrackTrigger();

        lastBoostTimer = new Stopwatch();
        lastBoostTimer.Start();

        switchTimer = new Stopwatch();
        switchTimer.Start();
    }

    public GameObject GetPlayerByIndex(int index)
    {
        return players[index];
    }

    void Start()
    {
        ///Initialize
        players = GameObject.FindGameObjectsWithTag("Player");
        playerParticles = new GameObject[players.Length];
        playerColor = new Vector4[players.Length];
        playersRanked = new GameObject[players.Length];
        playerColorStart = new Vector4[players.Length];
        playersRankNames = new string[players.Length];

        int numberPlayer = players.Length;
        // Three cars fall into the default case and use the four-player HUD set; each set needs at
        // least as many prefabs as there are cars.
        switch (numberPlayer)
        {
            case 1:
                hudsInGame = huds1Player;
                break;
            case 2:
                hudsInGame = huds2Player;
                break;
            default:
                hudsInGame = huds4Player;
                break;
        }
        for (int i = 0; i < players.Length; ++i)
        {
            Instantiate(hudsInGame[i]);
        }

        //Save all player particles
        for (int i = 0; i < players.Length; ++i)
        {
            // GetComponentInChildren<Transform> returns the car's own Transform, so this loops
            // over its direct children and keeps the first one tagged Particle; every car needs
            // one because the color loop reads them all.
            foreach (Transform child in players[i].GetComponentInChildren<Transform>())
            {
                if (child.tag == "Particle")
                {
                    playerParticles[i] = child.gameObject;
                    break;
                }
            }
        }
        audioManager.Stop("MenuMusic", true);
        audioManager.Play("RacingMusic", false);

        //Save current start color
        for (int i = 0; i < playerParticles.Length; ++i)
        {
            VisualEffect visualEffect = playerParticles[i].GetComponent<VisualEffect>();
            playerColor[i] = visualEffect.GetVector4("Color");
        }
        // Both names now refer to one array; playerColor is not written after this loop, so
        // GetPlayerColors returns the start colors.
        playerColorStart = playerColor;

        playersFinishRanks = new GameObject[players.Length];
        // The finish check compares CurrentRound against this raised value.
        rounds++;

        lastBoostTimer = new Stopwatch();
        lastBoostTimer.Start();

        // Keeps the manager through the scene load in ReachedFinish so the next scene can call
        // GetRankings.
        DontDestroyOnLoad(this.gameObject);
    }

    //Do not call updates in callback functions (eg rank)
    // - otherwise may miss fast moving players 
    void Update()
    {
        if (markedForDelete)
        {
            return;
        }

        ComputeRanks();
        LastBoostRepeater();
        Switch();
    }

    //Boost player that is ranked last repeat.
    void LastBoostRepeater()
    {
        // With lastBoostTime 10, the last-ranked car is boosted about every 10 seconds; Reset
        // stops and zeroes the stopwatch, and BoostLast starts it again.
        if (lastBoostTimer.Elapsed.TotalSeconds > lastBoostTime)
        {
            lastBoostTimer.Reset();
            BoostLast();
        }
    }

    //Switch the colors and controls visually.
    void Switch()
    {
        if (switchTimer.Elapsed.TotalSeconds > switchTime)
        {
            audioManager.Play("Switch", true);
            switchTimer.Reset();
            
            foreach (GameObject player in players)
            {
                // Every PlayerIndex advances by one and wraps, so with three cars 0,1,2 become
                // 1,2,0.
                player.GetComponent<PlayerMovement>().PlayerIndex = player.GetComponent<PlayerMovement>().PlayerIndex+1;
                if (player.GetComponent<PlayerMovement>().PlayerIndex >= players.Length)
                {
                    player.GetComponent<PlayerMovement>().PlayerIndex = 0;
                }
            }

            for (int i = 0; i < players.Length; ++i)
            {
                //index contains player index of which player is where
                int index = players[i].GetComponent<PlayerMovement>().PlayerIndex;
                // Car i shows the start color of the index it now holds: car 0 holding index 1
                // takes car 1's original color.
                playerParticles[i].GetComponent<VisualEffect>().SetVector4("Color", playerColor[index]);
            }

            // Reset also stopped the timer, so without this restart the switch would happen only
            // once.
            switchTimer.Start();
        }
    }

    /// <summary>
    /// Needs at least one tagged trigger; with none, reading element zero throws
    /// IndexOutOfRangeException.
    /// </summary>
    void CreateTrackTrigger()
    {
        GameObjectNameComparer comparer = new GameObjectNameComparer();
        trackTriggers = new LinkedList<GameObject>();
        trackTriggersArray = GameObject.FindGameObjectsWithTag(trackTriggerTag);
        // The comparer fixes the list order, and TrackForce treats that order as the driving
        // order.
        Array.Sort(trackTriggersArray, comparer);
        
        // The first trigger is added again at the end to close the loop. With triggers A,B,C the
        // list is A,B,C,A.
        for (int i = 0; i < trackTriggersArray.Length; ++i)
        {
            trackTriggers.AddLast(trackTriggersArray[i]);
        }
        trackTriggers.AddLast(trackTriggersArray[0]);
    }

    void CreateSingleton()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Racer calls this on each finish crossing after raising CurrentRound. Only the crossing that
    /// makes CurrentRound equal rounds ranks the car, while "RoundFinished" plays on every call.
    /// </summary>
    public void ReachedFinish(GameObject callingPlayer)
    {
        if (callingPlayer.GetComponent<Racer>().CurrentRound == rounds)
        {
            callingPlayer.GetComponent<Racer>().Rank = rankCounter;
            // rankCounter is both the zero-based finishing position and the slot index; a later
            // crossing has a higher round and no longer matches, so a car is not counted twice.
            playersFinishRanks[rankCounter] = callingPlayer;
            rankCounter++;
            audioManager.Play("Finish", true);
            //All players have reached the finish line
            if (rankCounter == players.Length)
            {
                for (int i = 0; i < players.Length; ++i)
                {
                    // Turns zero-based finishing positions into 1-based ones; the names are stored
                    // in finishing order for GetRankings.
                    playersFinishRanks[i].GetComponent<Racer>().Rank += 1;
                    playersRankNames[i] = playersFinishRanks[i].name;
                }

                audioManager.Stop("RacingMusic", true);
                // Loads whatever scene follows this one in the build order.
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
            }
        }
        audioManager.Play("RoundFinished", false);
    }

    public LinkedList<GameObject> GetTrackTriggers()
    {
        return trackTriggers;
    }

    public string[] GetRankings()
    {
        return playersRankNames;
    }

    public Vector4[] GetPlayerColors()
    {
        return playerColorStart;
    }

    //Compare most passed triggers and then distance to next trigger if tie.
    private void ComputeRanks()
    {
        // Ranks a copy, so players keeps the order that the particles and HUDs are indexed by.
        Array.Copy(players, playersRanked, players.Length);
        // Comparing y to x sorts by PassedTrackTriggers in descending order, so the cars with most
        // triggers come first.
        Array.Sort(playersRanked, delegate (GameObject x, GameObject y) {
        return y.GetComponent<TrackForce>().PassedTrackTriggers.CompareTo(x.GetComponent<TrackForce>().PassedTrackTriggers); });

        //resolve ties
        int counter = 0;
        int tieSize = 0;
        while (counter < playersRanked.Length)
        {
            // Counts the cars sharing this car's trigger count; because the array is sorted by
            // that count, they form one run starting here.
            tieSize = playersRanked.Where(p => p.GetComponent<TrackForce>().PassedTrackTriggers == playersRanked[counter].GetComponent<TrackForce>().PassedTrackTriggers).Count();
            if (tieSize > 1)
            {
                GameObject[] temp = new GameObject[tieSize];
                // IndexOf finds this same car, so the copy takes the run starting at counter. With
                // counts 5,3,3,1 and counter 1, tieSize is 2, those two are sorted by distance,
                // and counter jumps to 3.
                Array.Copy(playersRanked, Array.IndexOf(playersRanked, playersRanked[counter]), temp, 0, tieSize);
                Array.Sort(temp, delegate (GameObject x, GameObject y) {
                // Within a tie, the car nearer to its next trigger ranks higher.
                return x.GetComponent<TrackForce>().GetDistance().CompareTo(y.GetComponent<TrackForce>().GetDistance()); });
                Array.Copy(temp, 0, playersRanked, counter, tieSize);
                counter += tieSize;
            }
            else
            {
                ++counter;
            }
        }

        for(int i = 0; i < playersRanked.Length; ++i)
        {
            // Zero-based running rank; ReachedFinish later overwrites it with the finishing rank.
            playersRanked[i].GetComponent<Racer>().Rank = i;
        }
    }

    //Give boost to player with last rank
    private void BoostLast()
    {
        //boost last player
        playersRanked[playersRanked.Length-1].GetComponent<PlayerMovement>().Boost(false);

        //restart timer
        lastBoostTimer.Start();
    }
}
