/*
 * Scrolls a background piece up at the speed Main sets, moving it down 45 units once it rises
 * above y 20.
 */
using UnityEngine;

public class MoveTerrain : MonoBehaviour
{
    public float speed = 0f;

    // Update is called once per frame
    void Update()
    {
        gameObject.transform.localPosition += new Vector3(0, speed * Time.deltaTime, 0);

        if (gameObject.transform.localPosition.y > 20) 
            gameObject.transform.localPosition -= new Vector3(0, 45, 0);
    }
}
