/*
 * Relays a call of aniOver to the UI so it starts showing the score.
 */
using UnityEngine;

using DG.Tweening;
using UnityEngine.SceneManagement;

public class OverP : MonoBehaviour
{
    public UICtrl ui;

    void aniOver()
    {
        ui.startShowScore();

    }
}
