/*
 * Each test loads scene 0, feeds it keys, touches and waits, then checks the hero, the texts,
 * PlayerPrefs and the live objects. The timings assume 60 frames a second and Build's layout:
 * walls at x = ±3.5, the hero starting at (0, 3), patterns 60 high and three speed bands. Tests
 * that depend on PlayerPrefs or Application.hasQuit set those values first, because both are
 * static.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Each test drives scene 0 through the example's commands. The engine's state is static, and the
// tests of one class run one at a time.
public class GameTests
{
    /// <summary>
    /// Both read Scene.Main again on each use, because every Load clears Engine.objects and builds
    /// a new hero, so a stored reference would still point at the old scene.
    /// </summary>
    static MoveHero Hero => Scene.Main.Hero.GetComponent<MoveHero>();
    static Vector3 HeroAt => Scene.Main.Hero.transform.position;

    static GameObject[] Tagged(string tag) => Engine.objects.Where(o => o.tag == tag).ToArray();

    /// <summary>
    /// Only pattern roots end in (Clone): Instantiate adds the suffix to the root copy, and Copy
    /// keeps the children's names. The lowest comes first, so [0] is the module furthest down.
    /// </summary>
    static GameObject[] Modules() => Engine.objects.Where(o => o.name.EndsWith("(Clone)")).OrderBy(o => o.transform.position.y).ToArray();

    static void StartRun()
    {
        Scene.Load();
        Scene.Command("space");
    }

    [Fact]
    public void Start_screen_waits_for_a_frame_with_no_touch()
    {
        // A touch is already down when the scene loads. The test expects that holding a touch for
        // 20 frames and lifting it still leaves Touch to start, and that only space starts the
        // run.
        Input.touches = new[] { new Touch() };
        Scene.Load();
        Assert.EndsWith("Touch to start | hero (0, 3)", Scene.Command("touch 0.3 20"));
        Assert.True(Scene.Main.Image.activeSelf);
        Assert.Equal("0 | hero (0, 3)", Scene.Command("space"));
        Assert.False(Scene.Main.Image.activeSelf);
        Assert.True(Hero.IsAlive());
    }

    [Fact]
    public void Run_climbs_the_score_at_band_speeds_and_recycles_the_modules()
    {
        StartRun();
        Scene.Command("wait 60");
        Assert.True(int.Parse(Scene.Main.ScoreText.GetComponent<Text>().text) > 0);
        // Build gives MoveHero a speed of 5, but the first band (0 to 1000) sets the hero's speed
        // to 10 and the terrain's to 5.
        Assert.Equal(10, Hero.speed);
        Assert.Equal(5, Scene.Main.terrain[0].GetComponent<MoveTerrain>().speed);
        Assert.True(Scene.Main.Lava.transform.position.y < 12);

        Scene.Command("wait 800");
        GameObject[] modules = Modules();
        Assert.All(modules, m => Assert.Equal("basic(Clone)", m.name));
        // Clones of the 60-high pattern sit 60 apart in y, compared to three decimals.
        Assert.Equal(modules[1].transform.position.y - 60, modules[0].transform.position.y, 3);
        Assert.InRange(Scene.Main.terrain[0].transform.position.y, -25, 20);
    }

    [Fact]
    public void Steering_flips_the_sprite_stays_within_the_walls_and_jumps_on_release()
    {
        StartRun();
        SpriteRenderer sprite = Scene.Main.Hero.GetComponent<SpriteRenderer>();
        // 0.25 of the 1080-wide screen is x = 270, left of the middle at 540. The touch lasts one
        // frame and is lifted the next.
        Scene.Command("touch 0.25");
        Assert.True(HeroAt.x < 0 && sprite.flipX);
        float x = HeroAt.x;
        Scene.Command("wait 10");
        Assert.True(Scene.Main.Hero.transform.localScale.x > 1.5f);
        Assert.Equal(x, HeroAt.x);
        Scene.Command("wait 60");
        Assert.Equal(-3.5f, HeroAt.x);
        Assert.InRange(Scene.Main.Hero.transform.localScale.x, 1.5f, 1.65f);
        Scene.Command("right");
        Assert.False(sprite.flipX);
        Scene.Command("wait 80");
        Assert.Equal(3.5f, HeroAt.x);
    }

    [Fact]
    public void An_item_adds_ten_and_an_obstacle_ends_the_run()
    {
        StartRun();
        Scene.Command("right");
        float distance = Hero.Distance;
        Scene.Command("wait 90");
        // 90 frames are 1.5 s at a hero speed of 10, which gives 15, plus 10 for the Item at (3.5,
        // -5).
        Assert.Equal(distance + 15 + 10, Hero.Distance, 2);
        Assert.Single(Tagged("Item"));
        Scene.Command("left");
        Scene.Command("wait 300");
        Assert.False(Hero.IsAlive());
    }

    static void Die()
    {
        StartRun();
        Scene.Command("left");
        Scene.Command("wait 300");
    }

    [Fact]
    public void Game_over_saves_the_scores_and_lives_and_shows_the_buttons()
    {
        PlayerPrefs.SetInt("BestScore", 0);
        PlayerPrefs.SetInt("TotalScore", 2312);
        PlayerPrefs.SetInt("Lives", 3);
        Die();
        int score = (int)Hero.Distance;
        Assert.StartsWith($"{score} | Game Over / Score : {score} / Best Score : {score} | hero", Scene.Command("wait 1"));
        Assert.Equal(score, PlayerPrefs.GetInt("BestScore"));
        // With 2312 stored and Lives at 3, the test expects TotalScore to gain the score minus
        // 2000, and the saved file to show Lives at 5.
        Assert.Equal(2312 + score - 2000, PlayerPrefs.GetInt("TotalScore"));
        Assert.Contains("Lives=5", File.ReadAllText("PlayerPrefs.txt"));
        Assert.Equal(Vector3.one, Scene.Main.buttonMenu.transform.localScale);
        Assert.Equal(Vector3.one, Scene.Main.buttonPlayAgain.transform.localScale);
        Assert.Equal(0, Scene.Main.terrain[0].GetComponent<MoveTerrain>().speed);
        float lava = Scene.Main.Lava.transform.position.y;
        Scene.Command("wait 60");
        Assert.True(Scene.Main.Lava.transform.position.y < lava);
    }

    [Fact]
    public void Play_again_reloads_the_scene_and_the_menu_button_and_escape_quit()
    {
        // hasQuit is cleared before the menu command and again after it, so the test can tell the
        // menu quit from the escape quit.
        Application.hasQuit = false;
        Die();
        Scene.Command("menu");
        Assert.True(Application.hasQuit);
        Application.hasQuit = false;
        Assert.Equal("0 | Touch to start | hero (0, 3)", Scene.Command("again"));
        Assert.False(Hero.IsAlive());
        Assert.Equal("the menu button is hidden", Scene.Command("menu"));
        Scene.Command("esc");
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void Bands_keep_the_speeds_on_a_bound_and_recycling_follows_the_distance()
    {
        StartRun();
        // 1000 is both the first band's max and the second band's min. The test expects neither
        // band to reset the zeroed speed, so Distance stays at 1000 for all 860 frames.
        Hero.Distance = 1000;
        Hero.speed = 0;
        Scene.Command("wait 860");
        Assert.Equal(1000, Hero.Distance);
        Assert.Equal(0, Hero.speed);
        Assert.Equal("advanced(Clone)", Modules()[0].name);

        Hero.Distance = 5000;
        Scene.Command("wait 480");
        Assert.All(Modules(), m => Assert.Equal("advanced(Clone)", m.name));
    }

    [Fact]
    public void A_jump_obstacle_kills_only_a_hero_that_is_not_jumping()
    {
        StartRun();
        Scene.Command("right");
        Scene.Command("wait 235");
        // After 235 frames the hero nears the JumpObstacle at (3.5, -20); jumping lets it pass.
        // The second run, without space, dies on it.
        Scene.Command("space");
        Scene.Command("wait 60");
        Assert.True(Hero.IsAlive());

        StartRun();
        Scene.Command("right");
        Scene.Command("wait 300");
        Assert.False(Hero.IsAlive());
    }

    [Fact]
    public void The_speed_power_up_moves_the_row_to_one()
    {
        StartRun();
        Scene.Command("left");
        Scene.Command("wait 90");
        // The SpeedPowerUp at (-3.5, -5) moves the hero's row from y = 3 to y = 1.
        Assert.Equal(1, HeroAt.y);
        Assert.Single(Tagged("SpeedPowerUp"));
    }

    [Fact]
    public void A_touch_at_the_middle_steers_neither_way()
    {
        StartRun();
        // 0.5 gives x = 540, exactly half of Screen.width.
        Scene.Command("touch 0.5");
        Assert.Equal(0, HeroAt.x);
        Assert.Equal(Vector2.zero, Scene.Main.Hero.GetComponent<Rigidbody2D>().velocity);
    }
}
