/*
 * Runs the menu and score screen. Global.isFirst chooses between the first-launch intro and the
 * returning score view, and the buttons either play that intro or load the "Game" scene. Scores
 * are drawn as one instantiated numList sprite per digit, and goDelNum counts up to Global.score
 * using the score field as its running value. It also manages ad display: closeSlefAd removes the
 * house-ad panel and requests a banner, and showOverImage swaps that banner for an interstitial.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using System;

public class UICtrl : MonoBehaviour
{

    public Button goBtn;
    public Button rateBtn;
    public Button topBtn;

    public Image logoImg;
    public GameObject[] numList;
    public Transform pos1;
    public Text dtxt;
    public Transform pos_1;
    public Transform pos_2;
    public GameObject overPanle;
    public GameObject scorePanle;
    public GameObject selfadUI;
    public AudioClip clickClip;
    bool loadFullAd;

    int score;

    void HandleAuthenticated(bool success)
    {
        Debug.Log("*** HandleAuthenticated: success = " + success);
    }

    void Start()
    {
        showNum(0);
        AudioManager.Instance.Play("bg");
        Social.localUser.Authenticate(HandleAuthenticated);
        goBtn.onClick.AddListener(() =>
        {
            clickGo();
        });
        topBtn.onClick.AddListener(() =>
        {
            showGameCenter();
        });
        rateBtn.onClick.AddListener(() =>
        {
            goRate();
        });
        // When returning from a game, the logo is hidden at once and the score panel is shown
        // without the slide.
        if (!Global.isFirst)
        {
            AudioSource.PlayClipAtPoint(clickClip, transform.position);
            logoImg.gameObject.SetActive(false);
            scorePanle.SetActive(true);
            showBtn(false);
        }
        else
        {
            scorePanle.SetActive(false);
            goBtn.gameObject.SetActive(true);
        }
    }

    public void logoImgCG()
    {
        // isFirst is cleared before the one-second tween starts, so a second press of goBtn loads
        // the game rather than replaying the intro.
        Global.isFirst = false;
        logoImg.transform.DOMoveX(800, 1).OnComplete(closeLogoImg);
    }

    void closeLogoImg()
    {
        logoImg.gameObject.SetActive(false);
        print("--=---------------close LOgo");
    }

    public void showSlefAd()
    {
        selfadUI.SetActive(true);
    }

    public void closeSlefAd()
    {
        // TestWWW calls this from every path that ends the house ad, so the banner appears only
        // once that ad is gone.
        GameObject.Destroy(selfadUI);
		AdMobAndroid.createBanner("YOUR_ADMOB_BANNER_AD_UNIT_ID", AdMobAndroidAd.SmartBanner, AdMobAdPlacement.BottomCenter);
    }

    void loadFullScreenAdmob()
    {
        // The banner is removed before the full-screen ad is requested, and
        // interstitialReceivedAdEvent shows the interstitial when it arrives.
        AdMobAndroid.destroyBanner();

        loadFullAd = true;
        AdMobAndroidManager.interstitialReceivedAdEvent += interstitialReceivedAdEvent;
        AdMobAndroid.requestInterstital("YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID");
    }


    void OnDestroy()
    {
        // loadFullAd records that the handler was added, so only a subscribed instance
        // unsubscribes.
        if (loadFullAd)
        {
            AdMobAndroidManager.interstitialReceivedAdEvent -= interstitialReceivedAdEvent;
        }
    }

    void interstitialReceivedAdEvent()
    {
        print("interstitialReceivedAdEvent");
        AdMobAndroid.displayInterstital();
    }

    void interstitialFailedToReceiveAdEvent(string error)
    {
        Debug.Log("interstitialFailedToReceiveAdEvent: " + error);
    }

    void showGameCenter()
    {
        AudioSource.PlayClipAtPoint(clickClip, transform.position);
        if (Social.localUser.authenticated)
        {
            Social.ShowLeaderboardUI();
        }
    }

    void goRate()
    {
        AudioSource.PlayClipAtPoint(clickClip, transform.position);
        Application.OpenURL(Global.rateUrl);
    }

    void clickGo()
    {
        if (!Global.isFirst)
        {
            Application.LoadLevel("Game");
        }
        else
        {
            AudioSource.PlayClipAtPoint(clickClip, transform.position);
            logoImgCG();
            scorePanle.SetActive(true);
            showBtn(false);
        }
    }

    public void showBtn(bool b)
    {
        goBtn.gameObject.SetActive(b);
    }

    /// <summary>
    /// Each character is parsed as a digit that indexes numList. For 42, numList[4] is placed at
    /// pos1's x, and numList[2] follows after the first tile's width plus 6.
    /// </summary>
    public void showNum(int n)
    {
        ClearDigit(pos1);
        char[] nums = n.ToString().ToCharArray();
        float allw = pos1.localPosition.x;
        foreach (char c in nums)
        {
            int one = int.Parse(c.ToString());
            GameObject tile = Instantiate(numList[one]);
            Image im = tile.GetComponent<Image>();
            tile.transform.SetParent(pos1);
            tile.transform.localPosition = new Vector3(allw, pos1.localPosition.y, 0f);
            allw += im.rectTransform.sizeDelta.x + 6;
            tile.transform.localScale = new Vector3(1.3f, 1.3f, 1f);
        }
        // The number pulses to 0.6, then 1.3, then back to 1, with each step taking 0.2 seconds.
        Sequence s = DOTween.Sequence();
        s.Append(pos1.transform.DOScale(new Vector3(.6f, .6f, 1), 0.2f));
        s.Append(pos1.transform.DOScale(new Vector3(1.3f, 1.3f, 1), 0.2f));
        s.Append(pos1.transform.DOScale(new Vector3(1, 1, 1), 0.2f));
    }

    void ClearDigit(Transform parentObj)
    {
        // Destroy takes effect at the end of the frame, so the child count stays fixed and
        // indexing by i reaches every old tile.
        for (int i = 0; i < parentObj.childCount; i++)
        {
            Destroy(parentObj.GetChild(i).gameObject);
        }
    }

    public void showOverImage()
    {
        goBtn.gameObject.SetActive(true);
        scorePanle.SetActive(false);
        overPanle.SetActive(true);
        loadFullScreenAdmob();
    }

    IEnumerator startBtnEff()
    {
        yield return new WaitForSeconds(.3f);
        rateBtn.gameObject.SetActive(true);
        yield return new WaitForSeconds(.3f);
        topBtn.gameObject.SetActive(true);
    }

    public void startShowScore()
    {
        StartCoroutine(goDelNum());
        // PlayerPrefs.GetInt returns 0 when no "bestScore" has been saved.
        showOverNum(PlayerPrefs.GetInt("bestScore"), pos_2);
    }

    void showOverNum(int n, Transform p)
    {
        ClearDigit(p);
        char[] nums = n.ToString().ToCharArray();
        // The offsets come from pos1's local position, not from p's, so pos_1 and pos_2 lay out
        // their digits with the same start.
        float allw = pos1.localPosition.x;
        foreach (char c in nums)
        {
            int one = int.Parse(c.ToString());
            GameObject tile = Instantiate(numList[one]);
            Image im = tile.GetComponent<Image>();
            tile.transform.SetParent(p);
            tile.transform.localPosition = new Vector3(allw, pos1.localPosition.y, 0f);
            allw += im.rectTransform.sizeDelta.x + 6;
            tile.transform.localScale = new Vector3(1.3f, 1.3f, 1f);
        }
    }

    IEnumerator goDelNum()
    {
        // The step is a tenth of the score, with a minimum of 1. For a score of 37 it is 3, so 0,
        // 3, …, 36 are drawn 0.05 seconds apart before the exact 37.
        int addN = Math.Max(1, Global.score / 10);
        while (score < Global.score)
        {
            showOverNum(score, pos_1);
            yield return new WaitForSeconds(0.05f);
            score += addN;
        }
        score = Global.score;
        showOverNum(score, pos_1);
    }

    public void showXY(string s)
    {
        dtxt.text = s;
    }

}
