/*
 * Picks random basic or advanced pattern prefabs and reports the fixed 60-unit pattern height that
 * Main uses to stack and replace terrain modules.
 */
using System;
using UnityEngine;

public class PaternManager : MonoBehaviour
{
    public GameObject[] basicPaterns;
    public GameObject[] advancePaterns;
    public GameObject[] powerups;

    private System.Random random;
    private const int paternHeight = 60;

    public PaternManager() {
        random = new System.Random();
    }

    public GameObject GetRandomBasicPattern() {
        // Next(Length) gives 0 to Length − 1, so each prefab is equally likely.
        return basicPaterns[random.Next(basicPaterns.Length)];
    }

    public GameObject GetRandomAdvancePattern() {
        return advancePaterns[random.Next(advancePaterns.Length)];
    }

    public int PaternHeight {
        get { return paternHeight; }
    }
}
