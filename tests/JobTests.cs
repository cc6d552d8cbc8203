// One short test for each job of the game, played through the example host's Game scene.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Plays the Game scene through the example host. Each test begins with Start, drives play with
/// host commands such as go, tap and swipe, and moves time on with Host.Frames or Engine.Frame. It
/// then checks the console text gathered in Log, the UI under Host.ui and the positions of the
/// character and of prefabs set down with Place. Assert.False on a destroyed object passes because
/// a destroyed engine object tests false.
/// </summary>
public class JobTests : Play
{
    [Fact]
    public void TitleScreenWaitsForGo()
    {
        Start();
        Assert.Equal("0", Host.Digits(Host.ui.pos1));
        Assert.Contains("Music: bg (looping)", Log);
        Assert.True(Social.localUser.authenticated);
        Assert.False(Host.ui.scorePanle.activeSelf);
        Assert.True(Host.ui.goBtn.gameObject.activeSelf);
        Assert.Equal(180, Man.transform.localEulerAngles.y);
        Assert.Equal("idle_lookaround", Man.GetComponent<Animator>().state);
        // Before go, the title screen ignores the tap, so the character stays at (4, 0, 0).
        Host.Command("tap");
        AssertAt(4, 0, 0);
    }

    [Fact]
    public void GoSlidesTheLogoAwayAndStartsPlay()
    {
        Start();
        Host.Command("go");
        Assert.Contains("Sound: click", Log);
        Assert.True(Host.ui.scorePanle.activeSelf);
        Assert.False(Host.ui.goBtn.gameObject.activeSelf);
        // After 0.6 seconds the logo has slid to x 800 and been switched off.
        Host.Frames(0.6f);
        Assert.Equal(800, Host.ui.logoImg.transform.position.x);
        Assert.False(Host.ui.logoImg.gameObject.activeSelf);
        Host.Command("tap");
        AssertAt(4, 0, 4);
    }

    static GameObject[] Sections()
    {
        // Road sections are the untagged objects carrying MoveRoad, and ordering by z puts the
        // nearest first.
        return GameObject.FindGameObjectsWithTag("Untagged").Where(g => g.GetComponent<MoveRoad>()).OrderBy(g => g.transform.position.z).ToArray();
    }

    [Fact]
    public void RoadChainsFiveSectionsOnTheirMeasuredDepths()
    {
        Start();
        // Depth in z of each section kind, by prefab name: the start section at z 16 with depth 28
        // puts the next one at z 44.
        Dictionary<string, float> depth = new Dictionary<string, float> { { "start", 28 }, { "road", 20 }, { "river", 4 }, { "grass", 12 } };
        GameObject[] s = Sections();
        Assert.Equal(5, s.Length);
        Assert.Equal("start(Clone)", s[0].name);
        Assert.Equal(16, s[0].transform.position.z);
        for (int i = 1; i < 5; i++) Assert.Equal(s[i - 1].transform.position.z + depth[s[i - 1].name.Replace("(Clone)", "")], s[i].transform.position.z);
        // A car parented under the first section must go with it, and with the character at z 66
        // that section is dropped within 0.1 seconds. A new section is then chained after the old
        // last one, so the count stays five.
        GameObject car = Place(Game.carList[0], 40, 0, 16);
        car.transform.SetParent(s[0].transform);
        Man.transform.position = new Vector3(4, 0, 66);
        Host.Frames(0.1f);
        Assert.Equal(5, Sections().Length);
        Assert.False(s[0]);
        Assert.False(car);
        Assert.Equal(s[4].transform.position.z + depth[s[4].name.Replace("(Clone)", "")], Sections()[4].transform.position.z);
    }

    [Fact]
    public void CarsDriveLoopAndHornNearThePlayer()
    {
        Start();
        // addRandomWithBoth fills the road placed at z 100 with cars, and the test takes one whose
        // soundType is above zero for the horn check.
        Man.SendMessage("addRandomWithBoth", Place(Game.roads[1], 0, 0, 100));
        CarNpc car = GameObject.FindGameObjectsWithTag("Car").Select(c => c.GetComponent<CarNpc>()).First(c => c.soundType > 0);
        car.transform.position = new Vector3(0, 0, 8);
        Host.Frames(0.5f);
        Assert.Contains("----playSound--------------->" + car.soundType, Log);
        // In 0.5 seconds a car moves half its speed from x 0, toward negative x when dir is 2:
        // speed 10 gives x -5.
        Assert.Equal((car.dir == 2 ? -0.5 : 0.5) * car.speed, car.transform.position.x, 1);
        car.transform.position = new Vector3(car.end_x, 0, 100);
        Engine.Frame();
        Assert.Equal(car.init_x, car.transform.position.x);
    }

    [Fact]
    public void TapHopsForwardAndScores()
    {
        Start();
        Host.Command("go");
        Host.Command("tap");
        AssertAt(4, 0, 4);
        Assert.Contains("Sound: jumpClip", Log);
        Assert.Equal("1", Host.Digits(Host.ui.pos1));
        Assert.Equal("x:4,z:4", Host.ui.dtxt.text);
    }

    [Fact]
    public void SwipeTurnsAndHopsThatWay()
    {
        Start();
        Host.Command("go");
        // Each swipe turns the character and hops it 4 units that way: right gives yaw 90 and x 8,
        // left gives yaw 270 and x back to 4.
        Host.Command("swipe right");
        AssertAt(8, 0, 0);
        Assert.Equal(90, Man.transform.localEulerAngles.y);
        Host.Command("swipe left");
        AssertAt(4, 0, 0);
        Assert.Equal(270, Man.transform.localEulerAngles.y);
        Host.Command("swipe up");
        AssertAt(4, 0, 4);
        Assert.Equal("1", Host.Digits(Host.ui.pos1));
    }

    [Fact]
    public void CarHitEndsTheGame()
    {
        Start();
        // The car GameOver(1) returns sits at y 5 after the hit, a blood decal is in the scene,
        // and the best score kept is 1.
        GameObject car = GameOver(1);
        Assert.Contains("Sound: pzClip", Log);
        Assert.Contains("Sound: dieClip", Log);
        Assert.Contains(GameObject.FindGameObjectsWithTag("Untagged"), g => g.name == "blood_floor_Prefab(Clone)");
        Assert.Equal(5, car.transform.position.y);
        Assert.Equal(1, PlayerPrefs.GetInt("bestScore"));
        Assert.Equal(1, Global.score);
        Assert.True(Host.ui.overPanle.activeSelf);
        Assert.True(Host.ui.goBtn.gameObject.activeSelf);
        // The pattern checks order: the banner goes before the interstitial is requested, received
        // and shown.
        Assert.Matches("destroyBanner\\s+AdMob: requestInterstital\\s+interstitialReceivedAdEvent\\s+AdMob: displayInterstital", Log);
    }

    [Fact]
    public void ScoreScreenCountsUpAndShowsTheKeptBest()
    {
        Start();
        // A kept best of 7 above the new score of 2 stays, and after a second the score screen
        // shows 2 and 7.
        PlayerPrefs.SetInt("bestScore", 7);
        GameOver(2);
        Host.Frames(1);
        Assert.Equal("2", Host.Digits(Host.ui.pos_1));
        Assert.Equal("7", Host.Digits(Host.ui.pos_2));
        Assert.Equal(7, PlayerPrefs.GetInt("bestScore"));
    }

    [Fact]
    public void GoAfterGameOverReloadsTheScene()
    {
        Start();
        GameOver(1);
        GameObject old = Man;
        // mark cuts Log so the checks below see only what the reload wrote.
        int mark = Log.Length;
        Host.Command("go");
        Assert.Contains("LoadLevel: Game", Log.Substring(mark));
        Assert.Contains("Sound: click", Log.Substring(mark));
        Assert.False(old);
        Assert.False(Host.ui.logoImg.gameObject.activeSelf);
        Assert.True(Host.ui.scorePanle.activeSelf);
        Assert.False(Host.ui.goBtn.gameObject.activeSelf);
        Host.Command("tap");
        AssertAt(4, 0, 4);
        // Exactly one swipe handler after the reload shows the old scene's handler did not stay on
        // the static OnFingerSwipe event.
        Delegate swipe = (Delegate)typeof(FingerGestures).GetField("OnFingerSwipe", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        Assert.Single(swipe.GetInvocationList());
        mark = Log.Length;
        // A car on the character's square ends the second game, and the log since mark must name
        // displayInterstital on exactly one line.
        Place(Game.carList[0], 4, 0, 4);
        Host.Frames(1);
        Assert.Single(Log.Substring(mark).Split('\n'), l => l.Contains("displayInterstital"));
    }

    [Fact]
    public void CoinScoresAndFliesOff()
    {
        Start();
        Host.Command("go");
        // A coin on the hop square adds one point to the hop's one, giving 2, then flies past y 5
        // and is gone within a second.
        GameObject coin = Place(Game.coinPrefabList[0], 4, 1.5f, 4);
        Host.Command("tap");
        Assert.Equal("2", Host.Digits(Host.ui.pos1));
        Assert.Contains("Sound: starClip", Log);
        Assert.True(coin.transform.position.y > 5);
        Host.Frames(1);
        Assert.False(coin);
    }

    [Fact]
    public void StarSendsNearCoinsHoming()
    {
        Start();
        Host.Command("go");
        // The star makes the coin at (12, 1.5, 16) home in and vanish within 1.5 seconds, while
        // the coin at z 40 stays.
        GameObject near = Place(Game.coinPrefabList[1], 12, 1.5f, 16), far = Place(Game.coinPrefabList[0], 4, 1.5f, 40);
        Place(Game.starPrefab, 4, 1.5f, 4);
        Host.Command("tap");
        Assert.Contains("Sound: citieClip", Log);
        Assert.NotNull(near.GetComponent<ProjectileTest>());
        Host.Frames(1.5f);
        Assert.False(near);
        Assert.True(far);
        Assert.Equal("2", Host.Digits(Host.ui.pos1));
    }

    [Fact]
    public void SuperMakesCarsHarmlessForFiveSeconds()
    {
        Start();
        Host.Command("go");
        Place(Game.superPrefab, 4, 1.5f, 4);
        Host.Command("tap");
        // The super pickup swaps the body shader to shaderList[1] and adds an effect child. A car
        // on the character's square then does not end the game; five seconds in all restore
        // shaderList[0].
        Material mat = Man.GetComponentInChildren<SkinnedMeshRenderer>().material;
        Assert.Contains("Sound: superClip", Log);
        Assert.Same(Game.shaderList[1], mat.shader);
        Assert.Contains(Man.GetComponentsInChildren<Transform>(), t => t.name == "superEffPrefab(Clone)");
        Place(Game.carList[0], 4, 0, 4);
        Host.Frames(1);
        Assert.False((bool)Field(Game, "gameOver"));
        Host.Frames(4);
        Assert.Same(Game.shaderList[0], mat.shader);
    }

    [Fact]
    public void WaterDrownsAndLogsCarry()
    {
        Start();
        Host.Command("go");
        // A river section at z 4 with its log moved to x -30 leaves water under the hop, so the
        // character drowns at y -2.
        Place(Game.roads[2], 0, 0, 4).GetComponentInChildren<CarNpc>().transform.position = new Vector3(-30, 0, 4);
        Host.Command("tap");
        Host.Command("wait 0.5");
        Assert.Contains("Sound: waterClip", Log);
        Assert.True((bool)Field(Game, "gameOver"));
        Assert.Equal(-2, Man.transform.position.y);

        // Start runs again for the second case, and the DoesNotContain check below holds only
        // because this begins a fresh Log.
        Start();
        Host.Command("go");
        Place(Game.roads[2], 0, 0, 4);
        Host.Command("tap");
        float x = Man.transform.position.x;
        // With the log left in place the character lands on it at y 0.9, rides 2 to 4 units in x
        // in a second, and falls in within six more.
        Assert.Equal(0.9f, Man.transform.position.y);
        Host.Frames(1);
        Assert.InRange(Man.transform.position.x, x + 2, x + 4);
        Assert.DoesNotContain("waterClip", Log);
        Host.Frames(6);
        Assert.Contains("Sound: waterClip", Log);
        Assert.Equal(-2, Man.transform.position.y);
    }

    [Fact]
    public void TreeSendsTheHopBack()
    {
        Start();
        Host.Command("go");
        // A grass section at x -4 puts a tree in the hop's way, so the character stays at (4, 0,
        // 0).
        Place(Game.roads[3], -4, 0, 4);
        Host.Command("tap");
        Assert.Contains("--------on tree???", Log);
        AssertAt(4, 0, 0);
    }

    [Fact]
    public void CameraFollowsTheOneActiveCharacter()
    {
        Start();
        GameObject man = Assert.Single(GameObject.FindGameObjectsWithTag("Man"));
        Assert.Same(man.transform, Camera.main.GetComponent<SmoothFollow>().target);
        // The camera sits level with the character in x, 10 behind in z and more than 2 above.
        Vector3 c = Camera.main.transform.position, p = man.transform.position;
        Assert.Equal(p.x, c.x, 2);
        Assert.Equal(p.z - 10, c.z, 2);
        Assert.True(c.y > p.y + 2);
    }

    [Fact]
    public void RateOpensTheStorePage()
    {
        Start();
        Host.Command("rate");
        Assert.Contains("Sound: click", Log);
        Assert.Contains("OpenURL: " + Global.rateUrl, Log);
    }

    [Fact]
    public void TopShowsTheLeaderboard()
    {
        Start();
        GameOver(3);
        Host.Command("top");
        Assert.Matches("Sound: click\\s+Leaderboard: .*YOUR_LEADERBOARD_ID: 3\\s", Log);
    }

    [Fact]
    public void HouseAdShowsOnceAndOpensItsLink()
    {
        // A local AdServer serves the adserver folder, and Host.adServer points the game at it
        // before Start(true).
        using (AdServer server = new AdServer(Path.Combine(AppContext.BaseDirectory, "adserver")))
        {
            Host.adServer = server.url + "lv1/road/";
            Start(true);
            Assert.Contains("--------al:2---", Log);
            Assert.True(Host.ui.selfadUI.activeSelf);
            Sprite shown = Host.houseAd.img.GetComponent<Image>().sprite;
            // The ad is either the sprite named ad_04 or one 8 pixels wide, and the opened link
            // must match the one shown.
            Assert.True(shown.name == "ad_04" || shown.texture.width == 8);
            Host.Command("ad");
            Assert.Contains("OpenURL: https://example.com/apps/" + (shown.name == "ad_04" ? "ad04" : "ad07"), Log);
            Assert.False(Host.ui.selfadUI);
            Assert.Contains("AdMob: createBanner", Log);
            // Loading again makes no new request and shows no ad, so the house ad appears once.
            int served = server.requests;
            Host.Load();
            Assert.Equal(served, server.requests);
            Assert.False(Host.ui.selfadUI);
        }
    }

    [Fact]
    public void ShadowChildTakesTheVolumesMeshAndBackendMaterials()
    {
        Start();
        ShadowVolume volume = Man.GetComponent<ShadowVolume>();
        // The Shadow child takes the volume's mesh and two stencil materials in this order, and
        // the volume itself ends disabled.
        Transform shadow = Assert.Single(Man.GetComponentsInChildren<Transform>(), t => t.name == "Shadow");
        Assert.Same(volume.ShadowMesh, shadow.GetComponent<MeshFilter>().sharedMesh);
        Assert.Equal(new[] { volume.stencilBackFrontAlways, volume.stencilFrontBack }, shadow.GetComponent<MeshRenderer>().sharedMaterials);
        Assert.False(volume.enabled);
    }

    [Fact]
    public void PickupsSpinAboutWorldUp()
    {
        Start();
        // After one frame the yaw lies within one frame's turn of the 0 to 90 range. A second
        // later it has grown by 50 modulo 360, so 10 becomes 60.
        GameObject coin = Place(Game.coinPrefabList[0], 0, 1.5f, 8);
        Engine.Frame();
        float yaw = coin.transform.eulerAngles.y;
        Assert.InRange(yaw - 50 * Time.deltaTime, 0, 89.01f);
        Host.Frames(1);
        Assert.Equal((yaw + 50) % 360, coin.transform.eulerAngles.y, 1);
    }
}
