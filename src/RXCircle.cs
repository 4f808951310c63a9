/*
 * A circle with a cached squared radius. The intersection test compares the squared centre
 * distance with the squared sum of radii, which avoids a square root and counts touching circles
 * as intersecting.
 */
using UnityEngine;

public class RXCircle
{
    public Vector2 center;
    public float radius;
    public float radiusSquared;

    public RXCircle(Vector2 center, float radius)
    {
        this.center = center;
        this.radius = radius;
        this.radiusSquared = radius * radius;
    }

    public bool CheckIntersectWithCircle(RXCircle circle)
    {
        var diff = circle.center - this.center;
        var r = (circle.radius + this.radius) * (circle.radius + this.radius);
        return diff.sqrMagnitude <= r;
    }
}
