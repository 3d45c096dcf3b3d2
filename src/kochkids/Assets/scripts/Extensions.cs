/*
 * Extension helpers for Unity vectors, floats and StringBuilder: conversions between 2D, 3D and 4D
 * vectors, zero-guarded normalizing, component-wise products and random vectors drawn from
 * UnityEngine.Random. Each method stands alone except Length2D, which builds on toVector2.
 */
using System;
using System.Text;
using UnityEngine;

public static class Extensions
{
    public static Vector3 v3(this Vector2 vector2)
    {
        return new Vector3(vector2.x, vector2.y, 0);
    }

    /// <summary>
    /// Quarter turn counterclockwise that keeps the length: (1,0) becomes (0,1) and (0,1) becomes
    /// (-1,0).
    /// </summary>
    public static Vector2 perpendicular(this Vector2 vector2)
    {
        return new Vector2(-vector2.y, vector2.x);
    }
    public static Vector2 normalizedCopy(this Vector2 vector2)
    {
        // Vector2 is a struct, so Normalize changes only this local copy, not the caller's vector.
        var result = vector2;
        result.Normalize();
        return result;
    }

    public static Vector2 normalizedSafeCopy(this Vector2 vector2)
    {
        // The exact zero vector returns early as zero; anything else is normalized on a copy.
        if (vector2 == Vector2.zero) return Vector2.zero;
        var result = vector2;
        result.Normalize();
        return result;
    }

    public static Vector3 normalizedSafeCopy(this Vector3 vector3)
    {
        if (vector3 == Vector3.zero) return Vector3.zero;

        var result = vector3;
        result.Normalize();
        return result;
    }

    /// <summary>
    /// Component-wise, not a dot product: (2,3) with (4,5) gives (8,15).
    /// </summary>
    public static Vector2 multiply(this Vector2 vector2, Vector2 other)
    {
        return new Vector2(vector2.x * other.x, vector2.y * other.y);
    }

    public static Vector3 multiply(this Vector3 vector3, Vector3 other)
    {
        return new Vector3(vector3.x * other.x, vector3.y * other.y, vector3.z * other.z);
    }

    public static Vector2 randomHalfVector2()
    {
        // Random.value lies in [0,1], so each component lies in [-0.5,0.5]; an exact zero result
        // becomes (0.5,0.5), so the result is never zero.
        var result = new Vector2(UnityEngine.Random.value - 0.5f, UnityEngine.Random.value - 0.5f);
        if (result == Vector2.zero) result = new Vector2(0.5f, 0.5f);
        return result;
    }
    public static Vector3 randomHalfVector3()
    {
        var result = new Vector3(UnityEngine.Random.value - 0.5f, UnityEngine.Random.value - 0.5f, UnityEngine.Random.value - 0.5f);
        if (result == Vector3.zero) result = new Vector3(0.5f, 0.5f, 0.5f);
        return result;
    }
    public static Vector2 randomVector2()
    {
        return new Vector2(UnityEngine.Random.value, UnityEngine.Random.value);
    }
    public static Vector3 randomVector3()
    {
        var result = new Vector3(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value);
        if (result == Vector3.zero) result = new Vector3(0.5f, 0.5f, 0.5f);
        return result;
    }
    public static float randomHalfFloat()
    {
        return UnityEngine.Random.value - 0.5f;
    }

    public static Vector3 toVector3(this Vector2 vector2)
    {
        return new Vector3(vector2.x, vector2.y, 0);
    }

    public static Vector3 toVector3(this Vector2 vector2, float z)
    {
        return new Vector3(vector2.x, vector2.y, z);
    }

    public static Vector3 toVector3(this Vector4 vector4)
    {
        return new Vector3(vector4.x, vector4.y, vector4.z);
    }

    public static Vector2 toVector2(this Vector3 vector3)
    {
        return new Vector2(vector3.x, vector3.y);
    }

    /// <summary>
    /// w = 0
    /// </summary>
    public static Vector4 toVector4(this Vector3 vector)
    {
        return new Vector4(vector.x, vector.y, vector.z, 0);
    }

    public static Vector2 floor(this Vector2 vector)
    {
        // Math.Floor rounds toward negative infinity: (-1.2, 3.7) becomes (-2, 3).
        return new Vector2((float)Math.Floor(vector.x), (float)Math.Floor(vector.y));
    }

    public static Vector2 ensureNotZero(this Vector2 vector)
    {
        // Zero becomes the x axis (1,0); other vectors pass through unchanged.
        if (vector != Vector2.zero) return vector;
        return new Vector2(1, 0);
    }

    public static float Length2D(this Vector3 vector3)
    {
        // Ignores z: (3,4,12) gives 5.
        return vector3.toVector2().magnitude;
    }

    public static float squared(this float value)
    {
        return value * value;
    }

    public static void Clear(this StringBuilder sb)
    {
        // Removing all Length characters from index 0 empties the same builder instance.
        sb.Remove(0, sb.Length);
    }

    public static void Append(this StringBuilder sb, StringBuilder otherSb, int startIndex, int numChars)
    {
        // Copies indices startIndex to startIndex+numChars-1; with 2 and 3, indices 2, 3 and 4 are
        // appended, and a numChars of 0 or less copies nothing.
        for (int i = startIndex; i < startIndex + numChars; ++i)
        {
            sb.Append(otherSb[i]);
        }
    }
}
