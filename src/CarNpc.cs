using UnityEngine;

/// <summary>
/// Drives a car along x toward end_x (dir 2 toward -x, dir 3 toward +x) and starts it again from
/// init_x once it is past. A car with a soundType sounds once a pass when it comes within 10 units of
/// the player.
/// </summary>
public class CarNpc : MonoBehaviour
{
    public float speed;
    public int dir;
    public float init_x;
    public float end_x;
    public int soundType;

    bool sounded;

    void Update()
    {
        Vector3 pos = transform.position;

        pos.x += (dir == 2 ? -speed : speed) * Time.deltaTime;

        if ((dir == 2 && pos.x < end_x) || (dir == 3 && pos.x > end_x))
        {
            pos.x = init_x;
            sounded = false;
        }

        transform.position = pos;

        if (soundType > 0 && !sounded)
        {
            GameObject player = GameObject.FindWithTag("Man");

            if (player != null && Vector3.Distance(player.transform.position, pos) < 10)
            {
                sounded = true;
                player.GetComponent<GameCtrl>().playSound(soundType);
            }
        }
    }
}
