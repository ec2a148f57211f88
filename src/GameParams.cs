/*
 * Holds one distance range and the terrain and hero speeds Main applies within it.
 */
using UnityEngine;

public class GameParams : MonoBehaviour {

    public float distanceMin;
    public float distanceMax;
    public float speed;
    public float heroSpeed;
}
