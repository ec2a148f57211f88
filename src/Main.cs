/*
 * Runs the game as a three-state machine driven from Update: Initialized waits for a fresh touch
 * or Space, Run advances lava, score and two stacked terrain patterns while the hero lives, and
 * GameOver eases the lava away and reveals the buttons. The hero's Distance picks the speed tier
 * from parameters and the pattern mix, and it feeds the stored best score, total score and lives.
 * Start must run first, since it fills terrainModules and paternManager, which the Run state reads
 * each frame. Death handling runs once, because it switches the state to GameOver.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Main : MonoBehaviour
{
    /// <summary>
    /// Searched in order each running frame; the first entry whose open range strictly contains the
    /// distance wins, so a distance exactly on a bound matches nothing and the previous speeds
    /// stay.
    /// </summary>
    public GameParams[] parameters = null;
    public GameObject ScoreText = null;
    public GameObject StatusText = null;
    public GameObject buttonPlayAgain = null;
    public GameObject buttonMenu = null;
    public GameObject Image = null;
    public GameObject Hero = null;
    public GameObject Lava = null;

    //- - - - - - - - - - - - - - - - - - - - - - - - - -
    public GameObject[] terrain;        // Assets/prefab/terrain
    public GameObject PaternManager;    // Assets/prefab/PaternManager
    //- - - - - - - - - - - - - - - - - - - - - - - - - -
    private bool canRun = false;
    /// <summary>
    /// Terrain scroll speed in units per second, shared by the pattern modules and every
    /// MoveTerrain in terrain.
    /// </summary>
    private float speed = 0;
    
    private GameState gameState = GameState.Initialized;
    private Vector2 lavaPosition;
    /// <summary>
    /// The Lerp factor is 1 - lavaTime, so as this counts down from 1 the lava covers a growing
    /// fraction of the remaining gap to lavaPosition each frame.
    /// </summary>
    private float lavaTime;
    /// <summary>
    /// Two pattern instances stacked one PaternHeight apart; each is replaced below the other once
    /// it scrolls off the top.
    /// </summary>
    private GameObject[] terrainModules;
    private PaternManager paternManager;
    private System.Random rand = new System.Random();
        
    enum GameState {
        Initialized, Run, GameOver,
    }
    
    // Start is called before the first frame update
    void Start()
    {
        canRun = false;
        gameState = GameState.Initialized;
        terrainModules = new GameObject[2];
        // PaternManager here is the prefab field, not the class; its component supplies the
        // patterns and their height.
        paternManager = PaternManager.GetComponent<PaternManager>();
        terrainModules[0] = Instantiate(paternManager.GetRandomBasicPattern(), new Vector3(0, 0, 0), Quaternion.identity);
        // The second module starts directly below the first, so together they span 2 × 60 units.
        terrainModules[1] = Instantiate(paternManager.GetRandomBasicPattern(), new Vector3(0, -paternManager.PaternHeight, 0), Quaternion.identity);
        // Zero scale hides the buttons without deactivating them; GameOver restores full scale.
        buttonMenu.transform.localScale = Vector3.zero;
        buttonPlayAgain.transform.localScale = Vector3.zero;
    }

    public void PlayAgain() {
        // Reloading build index 0 rebuilds the scene, resetting every field and state.
        SceneManager.LoadScene(0);
    }
    
    public void CloseApp() {
        Application.Quit();
    }

    /// <summary>
    /// Shows the start prompt each frame; a touch or Space starts the run only after canRun is
    /// armed by a frame with no touch or a Space release, so an input still held from before cannot
    /// start it.
    /// </summary>
    void GameInitialized(MoveHero hero)
    {
        Image.gameObject.SetActive(true);
        StatusText.GetComponent<Text>().text = "Touch to start";

        if ((Input.touchCount > 0 && canRun) || (Input.GetKeyDown(KeyCode.Space) && canRun))
        {
            StatusText.SetActive(false);
            Image.gameObject.SetActive(false);
            gameState = GameState.Run;
            hero.Distance = 0f;
            // The lava target starts at y 7, and lavaTime 1 makes the first Lerp factor 0.
            lavaPosition = new Vector2(-0.2f, 7f);
            lavaTime = 1f;
            // Terrain starts at 4 until a parameters tier matches the distance.
            speed = 4;

            // set speed terrain
            foreach (GameObject go in terrain)
            {
                go.GetComponent<MoveTerrain>().speed = speed;
            }

            // set alive hero
            hero.SetAlive();
        }
        else if ((Input.touchCount == 0 && !canRun) || Input.GetKeyUp(KeyCode.Space))
        {
            // Arms the next press once input has been released.
            canRun = true;
        }
    }

    /// <summary>
    /// Each frame while the hero lives: applies the tier, eases the lava, shows the score, scrolls
    /// and replaces pattern modules, then pushes speed to the terrain objects.
    /// </summary>
    void GameRunWhenHeroIsLive(MoveHero hero) 
    {
        // calc param
        foreach (GameParams param in parameters) 
        {
            if (hero.Distance > param.distanceMin && hero.Distance < param.distanceMax)
            {
                hero.speed = param.heroSpeed;
                speed = param.speed;
                break;
            }
        }
        
        // move lava
        Lava.transform.position = Vector2.Lerp(Lava.transform.position, lavaPosition, 1f - lavaTime); 
        // Dividing by 4 takes lavaTime from 1 to 0 in about 4 seconds; Vector2.Lerp clamps its
        // factor, so a slightly negative lavaTime still lands on lavaPosition.
        if (lavaTime > 0) lavaTime -= Time.deltaTime / 4;

        // set score
        ScoreText.GetComponent<Text>().text = "" + (int)hero.Distance;

        // move terrain 
        for (int x = 0; x < terrainModules.Length; x++) 
        {
            // Modules rise by speed × deltaTime, e.g. 4 × 0.02 = 0.08 units in a 0.02 s frame.
            terrainModules[x].transform.localPosition += new Vector3(0, Time.deltaTime * speed, 0);
            float Ypos = terrainModules[x].transform.localPosition.y;
            // Past PaternHeight + 10 = 70 the module is replaced at Ypos − 120, e.g. 70.1 becomes
            // −49.9, exactly 60 below the other module near 10.1, so the pair stays contiguous.
            if (Ypos > paternManager.PaternHeight + 10)
            {
                Destroy(terrainModules[x]);
                // Below 1000 only basic patterns are used, between 1000 and 3000 a mix, above that
                // only advanced; a distance of exactly 1000 fails both tests and gets an advanced
                // pattern.
                if (hero.Distance < 1000) 
                {
                    terrainModules[x] = Instantiate(paternManager.GetRandomBasicPattern(), new Vector3(0, Ypos - 2 * paternManager.PaternHeight, 0), Quaternion.identity);
                }
                else if (hero.Distance > 1000 && hero.Distance < 3000)
                {
                    // rand.Next(100) yields 0 to 99, so values under 50 give even odds.
                    if (rand.Next(100) < 50)
                        terrainModules[x] = Instantiate(paternManager.GetRandomBasicPattern(), new Vector3(0, Ypos - 2 * paternManager.PaternHeight, 0), Quaternion.identity);
                    else 
                        terrainModules[x] = Instantiate(paternManager.GetRandomAdvancePattern(), new Vector3(0, Ypos - 2 * paternManager.PaternHeight, 0), Quaternion.identity);
                } 
                else 
                {
                    terrainModules[x] = Instantiate(paternManager.GetRandomAdvancePattern(), new Vector3(0, Ypos - 2 * paternManager.PaternHeight, 0), Quaternion.identity);
                }
            }
        }
        
        // set speed terrain
        foreach (GameObject go in terrain)
        {
            // Pushes the tier speed, which may have just changed, to the background MoveTerrain
            // objects.
            go.GetComponent<MoveTerrain>().speed = speed;
        }
    }

    /// <summary>
    /// Called on the first Run frame the hero is dead; switching to GameOver stops it repeating, so
    /// scores are stored once per run.
    /// </summary>
    void GameRunWhenHeroDeath(MoveHero hero)
    {
        // move lava
        lavaPosition = new Vector2(-0.2f, -10f);
        // Resetting lavaTime makes GameOver ease the lava from its current spot toward the lower
        // target.
        lavaTime = 1f;

        // Set Best Score
        int BestScore = PlayerPrefs.GetInt("BestScore");
        int TotalScore = PlayerPrefs.GetInt("TotalScore");
        int Lives = PlayerPrefs.GetInt("Lives");

        if (hero.Distance > BestScore)
            BestScore = (int)hero.Distance;

        // calc Lives 
        TotalScore += (int)hero.Distance;
        // Every full 1000 accumulated points grants a life, e.g. a total of 2350 gives lifeCalc
        // 2.35, adds 2 lives and carries 350 over.
        float lifeCalc = TotalScore / 1000f;

        if (lifeCalc >= 1) 
        {
            Lives += (int)lifeCalc;
            TotalScore %= 1000; // sisa
        }

        PlayerPrefs.SetInt("BestScore", BestScore);
        PlayerPrefs.SetInt("TotalScore", TotalScore);
        PlayerPrefs.SetInt("Lives", Lives);
        StatusText.GetComponent<Text>().text = "Game Over\r\nScore : " + (int)hero.Distance + "\r\nBest Score : " + BestScore;
        // Writes the three keys to storage now instead of waiting for application exit.
        PlayerPrefs.Save();

        gameState = GameState.GameOver;

        foreach (GameObject go in terrain)
        {
            // Stops the background terrain; the pattern modules also stop because
            // GameRunWhenHeroIsLive no longer runs.
            go.GetComponent<MoveTerrain>().speed = 0;
        }

        StatusText.SetActive(true);
    }

    void GameOver() 
    {
        // move lava
        Lava.transform.position = Vector2.Lerp(Lava.transform.position, lavaPosition, 1f - lavaTime); 
        // Dividing by 16 slows this descent, so lavaTime reaches 0 after about 16 seconds.
        if (lavaTime > 0) lavaTime -= Time.deltaTime / 16;

        // move button
        buttonMenu.transform.localScale = Vector3.one;
        buttonPlayAgain.transform.localScale = Vector3.one;
    }

    // Update is called once per frame
    void Update()
    {
        // Looked up every frame and passed to whichever state handler runs.
        MoveHero hero = Hero.GetComponent<MoveHero>();

        // close / minimize with back button
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }

        switch (gameState)
        {
            case GameState.Initialized:
                GameInitialized(hero);
                break;
            case GameState.Run:
                // Death is detected by MoveHero's trigger handling and seen here on the next Run
                // frame.
                if (hero.IsAlive()) {
                    GameRunWhenHeroIsLive(hero);
                } else {
                    GameRunWhenHeroDeath(hero);
                }
                break;
            case GameState.GameOver:
                GameOver();
                break;
        }
    }
}
