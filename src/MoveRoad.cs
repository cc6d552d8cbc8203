/*
 * Recycles road pieces. Each piece watches the Man-tagged player, and once the player is 50 units
 * ahead of it in z, it asks the player for another road and destroys itself along with everything
 * parented to it.
 */
using UnityEngine;

public class MoveRoad : MonoBehaviour
{
    GameObject player;

    float blockHeight;

    float dis;

    void Start()
    {
        blockHeight = Global.getObject_Z(gameObject);//这个可以计算出来

        player = GameObject.FindWithTag("Man");
    }


    void Update()
    {
        dis = Mathf.Abs(player.transform.position.z - transform.position.z);

        // Checking the z direction as well as the distance keeps pieces ahead of the player alive.
        if (player.transform.position.z > transform.position.z && dis >= 50)
        {
            addNewRoad();
        }
    }

    void addNewRoad()
    {
        print(gameObject.name + "-----------------------------------new road----------------");
        // BroadcastMessage calls addRandomRoad on the player object and its children, which stacks
        // a new piece after the current last road.
        player.BroadcastMessage("addRandomRoad");

        Destroy(gameObject);
        Destroy(this);
    }

    //自动销毁物体不可靠
    void removeAll()
    {
        foreach (Transform child in GetComponentsInChildren<Transform>())
        {
            print("----------->" + child.name);
        }
    }
}
