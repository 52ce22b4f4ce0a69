// Stand-in for the "fts" ballistic trajectory helpers: the maths of a lateral-speed arc, worked out
// here. The projectile keeps a fixed speed across the ground (x and z, y is up), so the flight time
// is set by the distance; the arc's peak is max_height_offset above the higher of its two ends, and
// the gravity is whatever makes such an arc come down on the target.
using UnityEngine;

public static class fts
{
    /// <summary>Fire velocity and (positive, downward) gravity for a shot from proj_pos at
    /// lateral_speed that meets a target moving at target_velocity; false when it cannot.</summary>
    public static bool solve_ballistic_arc_lateral(Vector3 proj_pos, float lateral_speed, Vector3 target_pos, Vector3 target_velocity,
        float max_height_offset, out Vector3 fire_velocity, out float gravity, out Vector3 impact_point)
    {
        fire_velocity = Vector3.zero;
        gravity = 0f;
        impact_point = Vector3.zero;
        if (lateral_speed <= 0f) return false;

        // Time t at which |d + v t| = lateral_speed * t, with d and v taken across the ground.
        var d = new Vector3(target_pos.x - proj_pos.x, 0f, target_pos.z - proj_pos.z);
        var v = new Vector3(target_velocity.x, 0f, target_velocity.z);
        float a = Vector3.Dot(v, v) - lateral_speed * lateral_speed;
        float b = 2f * Vector3.Dot(d, v);
        float c = Vector3.Dot(d, d);
        float time;
        if (Mathf.Abs(a) < 1E-6f)
        {
            if (Mathf.Abs(b) < 1E-6f) return false;
            time = -c / b;
        }
        else
        {
            float discriminant = b * b - 4f * a * c;
            if (discriminant < 0f) return false;
            float root = Mathf.Sqrt(discriminant);
            float t1 = (-b - root) / (2f * a), t2 = (-b + root) / (2f * a);
            time = t1 > 0f && (t1 < t2 || t2 <= 0f) ? t1 : t2;
        }
        if (time <= 0f) return false;

        impact_point = target_pos + target_velocity * time;
        float peak = Mathf.Max(proj_pos.y, impact_point.y) + max_height_offset;
        float rise = peak - proj_pos.y, drop = peak - impact_point.y;

        // With u = sqrt(gravity): the vertical speed is u * sqrt(2 rise) (it reaches the peak) and the
        // shot must be back at the impact height at the flight time, so u * time = sqrt(2 rise) + sqrt(2 drop).
        float u = (Mathf.Sqrt(2f * rise) + Mathf.Sqrt(2f * drop)) / time;
        gravity = u * u;
        Vector3 across = new Vector3(impact_point.x - proj_pos.x, 0f, impact_point.z - proj_pos.z) / time;
        fire_velocity = across + Vector3.up * (u * Mathf.Sqrt(2f * rise));
        return true;
    }
}
