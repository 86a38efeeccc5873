using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A point of a curve drawn in the editor. The curve runs through a parent's CurvePoint children
/// in order; between two points it bends toward the first's last tangent and the second's first
/// tangent (CurvePointTangent children).
/// </summary>
public class CurvePoint : MonoBehaviour
{
    private const int Segments = 10;

    public static void DrawCurve(Transform parent, Color color)
    {
        Gizmos.color = color;
        List<CurvePoint> points = new List<CurvePoint>();
        for (int i = 0; i < parent.childCount; i++)
        {
            CurvePoint point = parent.GetChild(i).GetComponent<CurvePoint>();
            if (point != null)
            {
                points.Add(point);
            }
        }
        for (int i = 0; i + 1 < points.Count; i++)
        {
            Vector3 p0 = points[i].transform.position;
            Vector3 p3 = points[i + 1].transform.position;
            List<Transform> outTangents = points[i].Tangents();
            List<Transform> inTangents = points[i + 1].Tangents();
            Vector3 p1 = outTangents.Count > 0 ? outTangents[outTangents.Count - 1].position : p0;
            Vector3 p2 = inTangents.Count > 0 ? inTangents[0].position : p3;
            Vector3 from = p0;
            for (int s = 1; s <= Segments; s++)
            {
                float t = (float)s / Segments;
                float u = 1f - t;
                Vector3 to = p0 * (u * u * u) + p1 * (3f * u * u * t) + p2 * (3f * u * t * t) + p3 * (t * t * t);
                Gizmos.DrawLine(from, to);
                from = to;
            }
        }
    }

    private List<Transform> Tangents()
    {
        List<Transform> tangents = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).GetComponent<CurvePointTangent>() != null)
            {
                tangents.Add(transform.GetChild(i));
            }
        }
        return tangents;
    }

    /// <summary>
    /// Draws the lines to its tangents, then its parent's curve.
    /// </summary>
    public void OnDrawGizmosSelected()
    {
        CurveParent curve = transform.parent.GetComponent<CurveParent>();
        Color color = curve != null ? curve.color : Color.red;
        Gizmos.color = color;
        foreach (Transform tangent in Tangents())
        {
            Gizmos.DrawLine(transform.position, tangent.position);
        }
        DrawCurve(transform.parent, color);
    }
}
