/*
 * Makes an object home in on a target along an arc. Start records the initial distance. A
 * coroutine then turns the object toward the target each frame, tilts it up by an angle that
 * shrinks as the distance falls, and steps it forward without passing the target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ProjectileTest : MonoBehaviour
{
    public GameObject target;

    float distanceToTarget;

    public float speed = 30f;

    bool move = true;

    void Start()
    {
        distanceToTarget = Vector3.Distance(transform.position, target.transform.position);

        StartCoroutine(Shoot());
    }

    IEnumerator Shoot()
    {
        while (move)
        {

            Vector3 targetPos = target.transform.position;

            transform.LookAt(targetPos);

            // Tilt example: an object that started 20 away and is now 10 away is tilted 7.5
            // degrees up, falling to 0 at the target.
            float angle = (Mathf.Min(1, Vector3.Distance(transform.position, targetPos) / distanceToTarget)) * 15;
            transform.rotation = transform.rotation * Quaternion.Euler(Mathf.Clamp(-angle, -42, 42), 0, 0);

            float currentDist = Vector3.Distance(transform.position, target.transform.position);

            if (currentDist < 0.5f)
            {
                move = false;
            }

            // The step is capped by the remaining distance, so the object lands on the target
            // rather than past it; the loop ends after the frame in which it gets within 0.5.
            transform.Translate(Vector3.forward * Mathf.Min(speed * Time.deltaTime, currentDist));

            yield return null;
        }
    }
}
