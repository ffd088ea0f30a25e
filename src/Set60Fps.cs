/*
 * Requests a target frame rate of 60 frames per second when its object starts.
 */
using UnityEngine;

public class Set60Fps : MonoBehaviour
{
    void Start()
    {
        Application.targetFrameRate = 60;
    }
}
