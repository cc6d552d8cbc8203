using UnityEngine;

/// <summary>
/// Depth of a road section along z, measured from its renderers when the section wakes.
/// </summary>
public class BodySize : MonoBehaviour
{
    public float body_Z;

    void Awake()
    {
        body_Z = Global.getbody_z(gameObject);
    }
}
