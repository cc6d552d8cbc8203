/*
 * Activates one random character from players in Awake and points the SmoothFollow camera at it,
 * if one is assigned.
 */
using UnityEngine;

public class RandomPlayer : MonoBehaviour
{
    public GameObject[] players;

    public SmoothFollow follow;

    void Awake()
    {
        int index = Random.Range(0, players.Length);

        GameObject player = players[index];

        player.SetActive(true);

        if(follow != null)
        {
            follow.target = player.transform;
        }
    }
}
