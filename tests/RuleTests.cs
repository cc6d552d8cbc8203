// The rules and error paths that the jobs rest on, related cases grouped.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Every test calls Start from Play before it touches Man or Game. A test that loops over cases
/// either restarts for each case, as the score and ad tests do, or shares one start across its
/// cases.
/// </summary>
public class RuleTests : Play
{
    [Fact]
    public void HopsOutwardPastASideEdgeAreRefused()
    {
        Start();
        Host.Command("go");
        // At x = 24, a swipe right leaves the player at 24 and a swipe left moves it 4 to 20. At x
        // = -12 the mirror holds: left is refused and right lands at -8.
        foreach (var edge in new[] { new { x = 24f, outward = "right", inward = "left", back = 20f }, new { x = -12f, outward = "left", inward = "right", back = -8f } })
        {
            Man.transform.position = new Vector3(edge.x, 0, 0);
            // Setting endPos to the moved position keeps the game's stored target in step with the
            // transform before the swipe.
            Field(Game, "endPos", Man.transform.position);
            Host.Command("swipe " + edge.outward);
            AssertAt(edge.x, 0, 0);
            Host.Command("swipe " + edge.inward);
            AssertAt(edge.back, 0, 0);
        }
    }

    [Fact]
    public void EndPosFollowsTheYawAndDropsFractions()
    {
        Start();
        // With startPos (4.7, 0, 8), yaw 0 expects (4, 0, 12): the 4.7 drops to 4 and z gains 4.
        // Yaw 90 gives x 8.7, kept as 8. Yaw 180 takes 4 off z, and yaw 270 takes 4 off x to 0. At
        // 45 endPos stays zero.
        foreach (var yaw in new[] { new { y = 0f, end = new Vector3(4, 0, 12) }, new { y = 90f, end = new Vector3(8, 0, 8) }, new { y = 180f, end = new Vector3(4, 0, 4) }, new { y = 270f, end = new Vector3(0, 0, 8) }, new { y = 45f, end = Vector3.zero } })
        {
            Man.transform.localEulerAngles = new Vector3(0, yaw.y, 0);
            Field(Game, "startPos", new Vector3(4.7f, 0, 8));
            Field(Game, "endPos", Vector3.zero);
            // SendMessage reaches setEndPos by its name, without reflection.
            Man.SendMessage("setEndPos");
            Assert.Equal(yaw.end, Field(Game, "endPos"));
        }
    }

    [Fact]
    public void LandingSnapsZToTheGrid()
    {
        Start();
        // Each pair is a starting z and the z expected after checkXZ: 7.6 becomes 8, 5.9 becomes
        // 4, and 8 stays 8.
        foreach (float[] z in new[] { new[] { 7.6f, 8 }, new[] { 5.9f, 4 }, new[] { 8f, 8 } })
        {
            Man.transform.position = new Vector3(4, 0, z[0]);
            Man.SendMessage("checkXZ");
            Assert.Equal(z[1], Man.transform.position.z);
        }
    }

    [Fact]
    public void CoinsLieInOneOfTwoLayouts()
    {
        Start();
        HashSet<string> layouts = new HashSet<string>();
        // Sixty draws make both layouts very likely to appear. The final equality fails if either
        // one never shows or a third one does.
        for (int i = 0; i < 60; i++)
        {
            Transform lane = new GameObject("lane").transform;
            // addGold is private, so it is invoked by reflection with z 40 and a fresh lane as the
            // parent of the coins.
            typeof(GameCtrl).GetMethod("addGold", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Game, new object[] { 40f, lane });
            Transform[] coins = Enumerable.Range(0, lane.childCount).Select(lane.GetChild).ToArray();
            Assert.All(coins, c => Assert.Contains(c.position.z, new[] { 36f, 40f }));
            layouts.Add(string.Join(",", coins.Select(c => c.position.x)));
        }
        Assert.Equal(new HashSet<string> { "4", "0,4" }, layouts);
    }

    [Fact]
    public void ScoreCountsUpInAboutTenSteps()
    {
        // Score 3 counts 0, 1, 2, 3. Score 57 steps by 5 and ends on 57.
        foreach (var count in new[] { new { score = 3, steps = "0 1 2 3" }, new { score = 57, steps = "0 5 10 15 20 25 30 35 40 45 50 55 57" } })
        {
            Start();
            Global.score = count.score;
            Host.ui.startShowScore();
            List<string> shown = new List<string>();
            for (int i = 0; i < 60; i++)
            {
                Engine.Frame();
                string now = Host.Digits(Host.ui.pos_1);
                // Only changes in pos_1's digits are recorded, so a value held over several frames
                // counts once.
                if (shown.LastOrDefault() != now) shown.Add(now);
            }
            Assert.Equal(count.steps, string.Join(" ", shown));
        }
    }

    [Fact]
    public void AdFailuresCloseThePanelAndCreateTheBanner()
    {
        string folder = Path.Combine(Path.GetTempPath(), "road-hop-tests", Guid.NewGuid().ToString());
        Directory.CreateDirectory(Path.Combine(folder, "lv1", "road"));
        // This table holds a full row, a row of only two fields, an ad_banner row and a row whose
        // last field is 0.
        File.WriteAllText(Path.Combine(folder, "lv1", "road", "sys_advertise.txt"),
            "ad_admob\tad_04.png\thttps://example.com/header\t1\nad_admob\tad_04.png\nad_banner\tad_04.png\thttps://example.com/b\t1\nad_admob\tad_04.png\thttps://example.com/off\t0\n");
        Directory.CreateDirectory(Path.Combine(folder, "unserved"));
        // The folder has no ad_09.png, so after the table is fetched, the picture request gets a
        // 404.
        File.WriteAllText(Path.Combine(folder, "unserved", "sys_advertise.txt"), "type\tpicture\tlink\tenabled\nad_admob\tad_09.png\thttps://example.com/apps/ad09\t1\n");
        using (AdServer server = new AdServer(folder))
        {
            foreach (var failure in new[] { new { path = "lv1/road/", fetches = 1, says = "--------al:0---" }, new { path = "missing/", fetches = 1, says = "---:404" }, new { path = "lv1/road/", fetches = 0, says = "-----click--------" }, new { path = "unserved/", fetches = 2, says = "error" } })
            {
                // Requests are counted from the server's running total, because one server serves
                // all four cases.
                int requests = server.requests;
                Host.adServer = server.url + failure.path;
                // The network is reachable only when the case expects requests. With fetches 0,
                // the game runs offline and the server sees nothing.
                Start(failure.fetches > 0);
                Assert.Contains(failure.says, Log);
                Assert.Contains("AdMob: createBanner", Log);
                // Every failure path must leave the self-ad panel closed.
                Assert.False(Host.ui.selfadUI);
                Assert.Equal(requests + failure.fetches, server.requests);
            }
        }
    }
}
