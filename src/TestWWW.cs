/*
 * The ad runs in steps: Start, then LoadTxt, then doWithTxt, and finally either a sprite bundled
 * under Resources or loadPic followed by LoadImg. The panel appears through ui.showSlefAd only
 * after a sprite has been assigned to the img button. The fields www, url and filePath carry state
 * from one step to the next, and url also decides what goUrl opens.
 */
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
        // Once closeAd or goUrl has set Global.showMyAd, every later Start skips the ad and the
        // button listeners are never attached.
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
        // After 6 seconds, url still being null means doWithTxt never chose a row, so the ad is
        // closed.
        if (url == null)
        {
            closeAd();
        }
    }

    string getRandomStr()
    {
        // The timestamp changes every second, so each request URL differs and an older cached copy
        // of the file or picture is not returned.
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
        // The first line of the file is a header, and each later line is split on tabs.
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
        string[] lines = s.Split('\n');
        print("len:" + lines.Length);
        ArrayList rows = new ArrayList();
        for (int i = 1; i < lines.Length; i++)
        {
            string[] columns = lines[i].Split('\t');
            if (columns.Length < 4)
            {
                // Rows with fewer than four columns, such as a trailing empty line, are skipped
                // before any column is indexed.
                continue;
            }
			if (columns[0] == "ad_admob" && columns[3]=="1")
            {
                rows.Add(columns);
                print(i + "--------------" + columns [1]);
            }
        }
        print("--------al:" + rows.Count + "---");
        if (rows.Count > 0)
        {
            // The integer overload of Random.Range excludes its maximum, so with 3 matching rows
            // the index is 0, 1 or 2.
            string[] row = (string[])rows[UnityEngine.Random.Range(0,rows.Count)];
            url = row[2];
            string pic = row[1];
            print("-----pic------:" + pic);
            // Resources.Load takes a name without an extension, so "ad_04.png" becomes "ad_04".
            // Only the text before the first dot is kept, so "a.b.png" becomes "a".
            int dot = pic.IndexOf(".");
            string localPic = dot >= 0 ? pic.Substring(0, dot) : pic;
            print("--------local have ---" + localPic);
            Sprite sprite = Resources.Load<Sprite>(localPic);
            print("--------check  ---" + filePath);
            if (sprite != null)
            {
                print("--------local have ---" + localPic);
                img.GetComponent<Image>().sprite = sprite;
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
        Sprite sprite = Resources.Load<Sprite>("ad_04");
        print("--------test  ---" + filePath);
        if (sprite != null)
        {
            img.GetComponent<Image>().sprite = sprite;
            ui.showSlefAd();
        }
    }

    /// <summary>
    /// Appending a separator to the folder stops a sibling such as "/data/app2" from passing as
    /// inside "/data/app".
    /// </summary>
    bool IsInsideFolder(string path, string folder)
    {
        string full = Path.GetFullPath(path);
        string baseDir = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        return full.StartsWith(baseDir, System.StringComparison.Ordinal);
    }

    void loadPic(string src)
    {
        string path = Application.persistentDataPath + "/" + src;
        // The picture name comes from the downloaded text, so a name that resolves outside
        // persistentDataPath closes the ad instead of reading a file.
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
            Texture2D texture = www.texture;
            // When save is true, the texture is written to filePath as PNG before it is shown.
            if (save)
            {
                byte[] pngData = texture.EncodeToPNG();
                File.WriteAllBytes(filePath, pngData);
                print("------save img");
            }
            // The sprite covers the whole texture, with its pivot at the bottom-left corner.
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
            img.GetComponent<Image>().sprite = sprite;
            Debug.Log("加载完成" + texture.width);
            ui.showSlefAd();
        }
    }
}
