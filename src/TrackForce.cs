/*
 * Keeps a car heading along the track. Each time it is told which trigger it reached, it finds the
 * next trigger in RaceManager's list, stores the segment direction and target, and counts the
 * pass. Every frame it steers toward the target once the heading strays past the allowed angle.
 * RaceManager ranks cars using PassedTrackTriggers and GetDistance.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

//Should be attached to all cars in the game.
//Manages steering; i.e counteracts angle offsets. Counts the passed track triggers.
public class TrackForce : MonoBehaviour
{
    private Vector3 currDirection;
    private Vector3 currTarget;
    /// <summary>
    /// Angle limit in degrees for CorrectSteering; it can be changed at runtime, and
    /// ResetRotationOffset restores the serialized value.
    /// </summary>
    private float currRotationOffset;

    [SerializeField]
    private float rotationOffset = 60f;

    private LinkedList<GameObject> trackTriggers;
    private LinkedListNode<GameObject> nextNode;

    private int trackTriggersPassed;

    public float RotationOffset
    {
        get
        {
            return currRotationOffset;
        }
        set
        {
            currRotationOffset = value;
        }
    }

    public int PassedTrackTriggers
    {
        get
        {
            return trackTriggersPassed;
        }
    }

    void Start()
    {
        // Relies on RaceManager.Awake having built the list.
        trackTriggers = RaceManager.Instance.GetTrackTriggers();
        ResetRotationOffset();
    }

    void Update()
    {
        CorrectSteering();
    }

    public void SetCurrentTrigger(GameObject currTrigger)
    {
        // Find returns the first node holding the trigger, so with A,B,C,A passing A gives next B,
        // and passing C gives the final node, A.
        LinkedListNode<GameObject> currNode = trackTriggers.Find(currTrigger);

        if (currNode == trackTriggers.Last)
        {
            nextNode = trackTriggers.First;
        }
        else
        {
            nextNode = currNode.Next;
        }

        // The segment direction steers; the next trigger's position is what GetDistance measures to.
        currDirection = nextNode.Value.transform.position - currTrigger.transform.position;
        currTarget = nextNode.Value.transform.position;
        // Counts every call, and RaceManager ranks cars by this count.
        ++trackTriggersPassed;
    }

    public GameObject GetNextTrigger()
    {
        return nextNode.Value;
    }

    private void CorrectSteering()
    {
        // With offset 60, a car 75 degrees off the segment direction is steered, and at 40 degrees
        // steering is reset.
        if( Vector3.Angle(transform.forward,currDirection) > currRotationOffset)
        {
            ///0 = vector collinear, +1 dependend parallel, -1 if anti parallel
            float sign = Vector3.Dot(Vector3.Cross(currTarget - transform.position, transform.forward), Vector3.up);
            // The sign shows which side of the car the target lies on; exactly zero leaves
            // steering unchanged.
            if (sign > 0)
            {
                GetComponent<PlayerMovement>().SetSteering(false);
            }
            else if (sign < 0)
            {
                GetComponent<PlayerMovement>().SetSteering(true);
            }
        }
        else
        {
            GetComponent<PlayerMovement>().ResetSteering();
        }
    }

    public float GetDistance()
    {
        // Straight-line distance to the next trigger; before the first SetCurrentTrigger,
        // currTarget is the zero vector.
        return Vector3.Magnitude(currTarget - transform.position);
    }

    public void ResetRotationOffset()
    {
        currRotationOffset = rotationOffset;
    }
}
