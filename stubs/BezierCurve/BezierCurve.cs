// Stand-in for the BezierCurve editor asset (a MonoBehaviour holding a curve's points): the curve
// runs through its points in order, each stretch a cubic Bezier segment whose handles are set
// from the neighbouring points, so it is smooth and two points give a straight line. Points are
// in the curve object's local space. Only GetPointAt is called (StagePointCtrl).
using System.Collections.Generic;
using UnityEngine;

public class BezierCurve : MonoBehaviour
{
    // The anchor points, set in the editor (or a view file); local to this object.
    [SerializeField]
    private List<Vector3> points = new List<Vector3>();

    // A point on the curve, t from 0 (first point) to 1 (last point), in world space; the
    // segments share t equally.
    public Vector3 GetPointAt(float t)
    {
        if (points == null || points.Count == 0) return transform.position;
        if (points.Count == 1) return transform.TransformPoint(points[0]);

        t = Mathf.Clamp(t, 0f, 1f);
        int segments = points.Count - 1;
        float f = t * segments;
        int i = System.Math.Min((int)f, segments - 1);
        float u = f - i;

        Vector3 a = points[i];
        Vector3 d = points[i + 1];
        Vector3 b = a + (d - points[System.Math.Max(i - 1, 0)]) / 6f;
        Vector3 c = d - (points[System.Math.Min(i + 2, segments)] - a) / 6f;

        float v = 1f - u;
        Vector3 p = a * (v * v * v) + b * (3f * v * v * u) + c * (3f * v * u * u) + d * (u * u * u);
        return transform.TransformPoint(p);
    }
}
