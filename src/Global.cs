/*
 * Holds shared static game state and helpers that measure an object's length along z. Road
 * stacking uses getObject_Z, which prefers a BodySize component's stored length and falls back to
 * 28. getbody_z measures the length from the object's renderers instead.
 */
using UnityEngine;

public class Global : MonoBehaviour
{
	/// <summary>
	/// GameCtrl's Update does nothing while this is true.
	/// </summary>
	public static bool isFirst = true;

    public static string rateUrl = "https://itunes.apple.com/app/idYOUR_APP_ID?mt=8";

    public static bool showMyAd;

    /// <summary>
    /// Final score, written by GameCtrl.saveScore when a run ends.
    /// </summary>
    public static int score;

    public static float getObject_Z(GameObject obj)
    {
        BodySize bs = obj.GetComponent<BodySize>();

        if(bs != null)
        {
            return bs.body_Z;
        }
        else
        {
            return 28;
        }
    }

    public static float getbody_z(GameObject obj)
    {
        // The rotation is reset first, which changes the object itself, so the measured z is the
        // unrotated length.
        obj.transform.localEulerAngles = Vector3.zero;

        var center = Vector3.zero;

        Bounds bounds = new Bounds(Vector3.zero, Vector3.zero);

        int childCount = 0;

        foreach (Renderer r in obj.transform.GetComponentsInChildren<Renderer>())
        {
            // Averages the renderer centres to seed the box; with no renderers the size stays
            // zero.
            center += r.bounds.center;

            childCount++;
        }

        if (childCount > 0)
        {
            center /= childCount;
        }

        bounds.center = center;

        //计算XYZ的大小--------
        foreach (Renderer r in obj.transform.GetComponentsInChildren<Renderer>())
        {
            // Encapsulate grows the box to cover every renderer; shifting the centre afterwards
            // does not change the size returned.
            bounds.Encapsulate(r.bounds);
        }

        bounds.center -= obj.transform.position;

        print(obj.name + "---:" + bounds.size.x + "---------:" + bounds.size.y + "----z:" + bounds.size.z);

        return bounds.size.z;
    }
}
