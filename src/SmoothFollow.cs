/*
 * Camera follow that runs in LateUpdate, after the target has moved for the frame. Only the yaw
 * and the height are smoothed. The camera is placed distance units behind the target along the
 * smoothed yaw, at the smoothed height, and then looks at the target.
 */
using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
    [SerializeField]
    public Transform target;

    [SerializeField]
    private float rotationDamping;

    [SerializeField]
    private float heightDamping;

    [SerializeField]
    private float distance = 10f;

    [SerializeField]
    private float height = 5f;


    void Start()
    {
    }

    void LateUpdate()
    {
        if (!target)
        {
            return;
        }

        float wantedRotationAngle = target.eulerAngles.y;

        float wantedHeight = target.position.y + height;

        float currentRotationAngle = transform.eulerAngles.y;

        float currentHeight = transform.position.y;

        // Damping times deltaTime is the fraction of the gap closed per frame: damping 3 at 60
        // frames per second closes 5% each frame, and damping 0 never moves.
        currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
        currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

        var currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);

        // X and z follow the target exactly each frame; only the offset direction and the height
        // lag behind.
        transform.position = target.position;

        transform.position -= currentRotation * Vector3.forward * distance;

        transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);
        transform.LookAt(target);
    }
}
