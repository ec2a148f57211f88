/*
 * Controls the player sprite: while alive it adds to Distance from speed, steers left or right
 * from screen-half touches or arrow keys, and when input is released it performs a timed jump that
 * scales the sprite up and then down. Its y is forced to yPos and its x clamped every frame, so
 * only horizontal physics velocity moves it. Trigger contacts add score, kill it, or lower yPos.
 * Main resets Distance and calls SetAlive to start, then reads Distance and IsAlive; nothing here
 * sets isAlive back to true after death.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoveHero : MonoBehaviour
{
    private Rigidbody2D rb;
    private SpriteRenderer sr;
    /// <summary>
    /// Score and progress counter; it grows by speed per second while alive plus 10 per item.
    /// </summary>
    private float distance;
    private bool isAlive = false;
    /// <summary>
    /// Written by Main from the active tier and used for both distance gain and horizontal
    /// velocity.
    /// </summary>
    public float speed;
    /// <summary>
    /// Armed while input is held and no jump is running; the jump fires on the first frame the
    /// input is gone.
    /// </summary>
    private bool canJump = false;
    private bool isJump = false;
    private float jumpTime;
    /// <summary>
    /// True during the first 0.25 s of a jump, while the sprite grows, and false during the second,
    /// while it shrinks.
    /// </summary>
    private bool jumpAnimationIsOne = false;
    private float jumpAnimationTime;

    //----------------------------------
    private float yPos = 3;

    // Start is called before the first frame update
    void Start()
    {
        // Jangan sleep ....
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        rb = gameObject.GetComponent<Rigidbody2D>();
        sr = gameObject.GetComponent<SpriteRenderer>();
        distance = 0f;
    }

    public float Distance
    {
        get 
        {
            return distance;
        }
        set
        {
            distance = value;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isAlive)
        {
            // E.g. speed 5 over a 0.02 s frame adds 0.1.
            distance += Time.deltaTime * speed;

            if (Input.touchCount > 0 || Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.RightArrow))
            {
                if (!isJump)
                {
                    canJump = true;

                    // Steering needs a single touch or an arrow key; two or more touches still arm
                    // a jump but do not steer.
                    if (Input.touchCount == 1 || Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.RightArrow)) 
                    {
                        Vector2 pos = Vector2.zero;
                        if (Input.touchCount == 1)
                        {
                            Touch touch = Input.GetTouch(0);
                            // Normalized to 0 to 1 of the screen, so the left half steers left and
                            // the right half right; exactly 0.5 does neither.
                            pos = new Vector2(touch.position.x / Screen.width, touch.position.y / Screen.height);
                        }

                        Debug.Log(pos);

                        if ((Input.touchCount == 1 && pos.x > 0 && pos.x < 0.5f) || Input.GetKeyDown(KeyCode.LeftArrow))
                        {
                            rb.velocity = Vector2.left * speed;
                            sr.flipX = true;
                        }
                        else if ((Input.touchCount == 1 && pos.x > 0.5f && pos.x < 1f) || Input.GetKeyDown(KeyCode.RightArrow))
                        {
                            rb.velocity = Vector2.right * speed;
                            sr.flipX = false;
                        }
                        
                    }

                }
            }
            else 
            {
                // Releasing input after a press triggers the jump; Space triggers one directly.
                if (canJump || Input.GetKeyDown(KeyCode.Space)) 
                {
                    canJump = false;
                    isJump = true;
                    // The jump lasts 0.5 s, split into two 0.25 s scale phases.
                    jumpTime = 0.5f;
                    jumpAnimationTime = 0.25f;
                    jumpAnimationIsOne = true;
                }
            }

            if (isJump)
            {
                jumpTime -= Time.deltaTime;
                jumpAnimationTime -= Time.deltaTime;

                // Horizontal motion is held at zero for the whole jump.
                rb.velocity = Vector2.zero;

                if (jumpAnimationTime < 0 && jumpAnimationIsOne) {
                    jumpAnimationTime = 0.25f;
                    jumpAnimationIsOne = false;
                }

                if (jumpAnimationIsOne)
                {
                    // The factor 1 − 4 × jumpAnimationTime goes from 0 to 1 over 0.25 s, e.g. with
                    // 0.125 s left it is 0.5, giving scale (2.25, 3).
                    transform.localScale = Vector2.Lerp(new Vector2(1.5f, 2), new Vector2(3, 4), 1f - jumpAnimationTime * 4f);
                }
                else
                {
                    transform.localScale = Vector2.Lerp(new Vector2(3, 4), new Vector2(1.5f, 2), 1f - jumpAnimationTime * 4f);
                }

                if (jumpTime < 0) 
                {
                    isJump = false;

                    // Resumes movement in the facing direction, since velocity was zeroed during
                    // the jump.
                    if (sr.flipX) rb.velocity = Vector2.left * speed;
                    if (!sr.flipX) rb.velocity = Vector2.right * speed;
                }
            }

            // X comes from the rigidbody clamped to ±3.5 and y is forced to yPos, overriding any
            // vertical physics motion.
            gameObject.transform.localPosition = new Vector2 (Mathf.Clamp(gameObject.GetComponent<Rigidbody2D>().position.x, -3.5f, 3.5f), yPos);
        }
    }

    public bool IsAlive() {
        return isAlive;
    }
    
    public void SetAlive()
    {
        isAlive = true;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Tags are compared in lowercase, so their capitalization does not matter; unknown tags
        // are ignored.
        string colTag = other.tag.ToLower();

        switch (colTag)
        {
            case "item":
                distance += 10;
                Destroy(other.gameObject);
                break;
            case "jumpobstacle":
                // Jump obstacles kill only when the hero is not mid-jump.
                if (!isJump) {
                    isAlive = false;
                }
                break;
            case "obstacle":
                isAlive = false;
                break;
            case "speedpowerup":
                // Lowers the hero's fixed y from 3 to 1 for the rest of the run.
                yPos = 1;
                Destroy(other.gameObject);
                break;
        }
    }
}
