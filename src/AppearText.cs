/*
 * Activates TextObj once 8.5 seconds have passed since this component's Start, and Update keeps
 * activating it every later frame.
 */
using UnityEngine;

public class AppearText : MonoBehaviour
{
    public GameObject TextObj;
    private float TmLen = 8.5f;
    private float TmStart;

    void Start()
    {
        TmStart = Time.time;
    }

    void Update()
    {
        if(Time.time > TmStart + TmLen)
        {
            TextObj.SetActive(true);
        }
    }
}
