using UnityEngine;

public static class Grid
{
    public static Vector3 SnapIntoPlaceInt(Vector3 Position)
    {
        return new Vector3(Mathf.Round(Position.x), Mathf.Round(Position.y), Mathf.Round(Position.z));
    }

    public static Quaternion SnapIntoRotation(Quaternion Rotation)
    {
        Vector3 Angles = Rotation.eulerAngles;
        return Quaternion.Euler(Mathf.Round(Angles.x / 90) * 90, Mathf.Round(Angles.y / 90) * 90, Mathf.Round(Angles.z / 90) * 90);
    }
}
