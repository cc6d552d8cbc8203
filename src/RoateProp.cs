/*
 * Spins an object at 50 degrees per second around the world up axis, starting from a random yaw
 * between 0 and 89 degrees.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RoateProp : MonoBehaviour
{
    void Start()
    {
        transform.localEulerAngles = new Vector3(0, Random.Range(0, 90), 0);
    }

    void Update()
    {
        transform.Rotate(0f, 50 * Time.deltaTime, 0f, Space.World);
    }
}
