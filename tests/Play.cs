// Shared by the tests: a fresh start of the Game scene through the example host, what the console
// printed, and a small ad server on a free port of 127.0.0.1.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Play
{
    StringWriter console = new StringWriter();

    // A freshly loaded scene, fresh PlayerPrefs and Global's statics as at the first start.
    protected void Start(bool network = false)
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "road-hop-tests", Guid.NewGuid().ToString());
        Application.internetReachability = network ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
        Global.isFirst = true;
        Global.showMyAd = false;
        Global.score = 0;
        Social.localUser.authenticated = false;
        console.GetStringBuilder().Clear();
        Console.SetOut(console);
        Host.Load();
    }

    protected string Log { get { return console.ToString(); } }

    protected static GameObject Man { get { return GameObject.FindWithTag("Man"); } }

    protected static GameCtrl Game { get { return Man.GetComponent<GameCtrl>(); } }

    protected static GameObject Place(GameObject prefab, float x, float y, float z)
    {
        GameObject g = UnityEngine.Object.Instantiate(prefab);
        g.transform.position = new Vector3(x, y, z);
        return g;
    }

    protected static void AssertAt(float x, float y, float z)
    {
        Vector3 p = Man.transform.position;
        Assert.Equal(new[] { x, y, z }, new[] { (float)Math.Round(p.x, 2), (float)Math.Round(p.y, 2), (float)Math.Round(p.z, 2) });
    }

    // A private field of the game's class, read, or set when a value is given.
    protected static object Field(object o, string name, object value = null)
    {
        FieldInfo f = o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
        if (value != null) f.SetValue(o, value);
        return f.GetValue(o);
    }

    // Go, forward hops, then a car on the player; the game-over panel shows 0.5 s later.
    protected GameObject GameOver(int hops)
    {
        Host.Command("go");
        for (int i = 0; i < hops; i++) Host.Command("tap");
        GameObject car = Place(Game.carList[9], Man.transform.position.x, 0, Man.transform.position.z);
        Host.Frames(1);
        return car;
    }
}

public sealed class AdServer : IDisposable
{
    HttpListener listener = new HttpListener();
    public int requests;
    public string url;

    // Serves the files of the folder, or 404.
    public AdServer(string folder)
    {
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
        free.Stop();
        listener.Prefixes.Add(url);
        listener.Start();
        Task.Run(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext c;
                try { c = listener.GetContext(); } catch (Exception) { return; }
                requests++;
                string file = Path.Combine(folder, c.Request.Url.AbsolutePath.TrimStart('/'));
                c.Response.StatusCode = File.Exists(file) ? 200 : 404;
                if (File.Exists(file)) c.Response.OutputStream.Write(File.ReadAllBytes(file));
                c.Response.Close();
            }
        });
    }

    public void Dispose() { listener.Close(); }
}
