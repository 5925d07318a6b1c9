using UnityEngine;

/// <summary>
/// A turn of the built road: its inner and outer corner points, the road width and the turn type
/// (0 turns onto -z, 1 onto +x).
/// </summary>
public class RoadCorner
{
    public Vector3 insidePoint;
    public Vector3 outsidePoint;
    public float roadWidth;
    public int turnCornerType;
}
