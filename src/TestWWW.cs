using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;

/// <summary>
/// Reads a tab-separated ad list from the server, picks one random enabled "ad_admob" row and shows
/// its picture as a house ad. Every failure path, the picture's download too, ends in closeAd, which
/// removes the ad panel and creates the banner.
/// </summary>
public class TestWWW : MonoBehaviour
{

    WWW www;
    public Button img;
    public Button close;
    string url;
    string filePath;
    public string fileUrl = "http://203.0.113.10/lv1/road/";
    public UICtrl ui;

    void Start()
    {
        // Once the house ad was opened or dismissed, later starts skip the fetch and close the
        // panel at once.
        if (Global.showMyAd)
        {
            ui.closeSlefAd();
            return;
        }
        close.onClick.AddListener(() => { closeAd(); });
        img.onClick.AddListener(() => { goUrl(); });
        if (GetNetWorkState())
        {
            StartCoroutine(LoadTxt());
        }
        else
        {
            closeAd();
        }
    }

    bool GetNetWorkState()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }
        return true;
    }

    IEnumerator NetTimeOut()
    {
        yield return new WaitForSeconds(6);
        if (url == null)
        {
            closeAd();
        }
    }

    string getRandomStr()
    {
        // The timestamp changes every second, so each request gets a new URL and a cached copy of
        // the list or image is not reused.
        return "?time=" + System.DateTime.Now.ToString("yyyyMMddHHmmss");
    }

    void goUrl()
    {
        print("------go:" + url);
        Application.OpenURL(url);
        Global.showMyAd = true;
        ui.closeSlefAd();
    }

    void closeAd()
    {
        print("-----click--------");
        Global.showMyAd = true;
        ui.closeSlefAd();
    }

    IEnumerator LoadTxt()
    {
        www = new WWW(fileUrl + "sys_advertise.txt" + getRandomStr());
        yield return www;
        if (www.error != null)
        {
            print("---:" + www.error);
            closeAd();
        }
        else
        {
            doWithTxt(www.text);
        }
    }

    void doWithTxt(string s)
    {
        string[] ss = s.Split('\n');
        print("len:" + ss.Length);
        ArrayList li = new ArrayList();
        // Starts at 1, so the first line of the file is never treated as an ad row.
        for (int i = 1; i < ss.Length; i++)
        {
            string[] line = ss[i].Split('\t');
            // A usable row needs at least four columns: type, picture name, link, and an enabled
            // flag of "1".
            if (line.Length < 4)
            {
                continue;
            }
			if (line[0] == "ad_admob" && line[3]=="1")
            {
                li.Add(line);
                print(i + "--------------" + line [1]);
            }
        }
        print("--------al:" + li.Count + "---");
        if (li.Count > 0)
        {
            // The int overload of Random.Range excludes its upper bound, so the index stays within
            // 0..Count-1.
            string[] realS = (string[])li[UnityEngine.Random.Range(0,li.Count)];
            url = realS[2];
            string pic = realS[1];
            print("-----pic------:" + pic);
            // Resources.Load takes names without an extension, so "ad_04.png" becomes "ad_04". A
            // sprite bundled under that name is used before any download.
            int dot = pic.IndexOf(".");
            string localPic = dot >= 0 ? pic.Substring(0, dot) : pic;
            print("--------local have ---" + localPic);
            Sprite mys = Resources.Load<Sprite>(localPic);
            print("--------check  ---" + filePath);
            if (mys != null)
            {
                print("--------local have ---" + localPic);
                img.GetComponent<Image>().sprite = mys;
                ui.showSlefAd();
            }
            else
            {
                loadPic(pic);
            }
        }
        else
        {
            closeAd();
        }
    }

    void testShow()
    {
        Sprite mys = Resources.Load<Sprite>("ad_04");
        print("--------test  ---" + filePath);
        if (mys != null)
        {
            img.GetComponent<Image>().sprite = mys;
            ui.showSlefAd();
        }
    }

    bool IsInsideFolder(string path, string folder)
    {
        string full = Path.GetFullPath(path);
        // GetFullPath resolves ".." segments. The trailing separator keeps a sibling such as
        // "files2" from matching the prefix "files".
        string baseDir = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        return full.StartsWith(baseDir, System.StringComparison.Ordinal);
    }

    void loadPic(string src)
    {
        string path = Application.persistentDataPath + "/" + src;
        if (!IsInsideFolder(path, Application.persistentDataPath))
        {
            closeAd();
            return;
        }
        filePath = path;
        print("-----------pers path:" + filePath);
        if (File.Exists(filePath))
        {
            Debug.Log("文件已存在");
            StartCoroutine(LoadImg("file://" + filePath, false));
        }
        else
        {
            Debug.Log("文件开始下载http://");
            StartCoroutine(LoadImg(fileUrl + src + getRandomStr(), false));
        }
    }


    IEnumerator LoadImg(string u, bool save)
    {
        www = new WWW(u);
        yield return www;
        if (www.error != null)
        {
            print("error");
            closeAd();
        }
        else
        {
            Texture2D txt2D = www.texture;
            if (save)
            {
                byte[] pngData = txt2D.EncodeToPNG();
                File.WriteAllBytes(filePath, pngData);
                print("------save img");
            }
            // The pivot is the bottom-left corner of the texture.
            Sprite tempSp = Sprite.Create(txt2D, new Rect(0, 0, txt2D.width, txt2D.height), new Vector2(0, 0));
            img.GetComponent<Image>().sprite = tempSp;
            Debug.Log("加载完成" + txt2D.width);
            ui.showSlefAd();
        }
    }
}
