/*
 * Static math and parsing helpers: measuring, wrapping and stepping angles, linear interpolation,
 * a non-negative modulo, centring offsets and reading space-separated integers from a string.
 */
using UnityEngine;
using System;
using System.Globalization;
using Boomlagoon.JSON;

public static class CommonTools{
	
	public const float PI = 3.1415927f;
	
	public static float angleFrom(Vector2 vector)
	{
		vector = vector.normalized;
		
		// acos gives the unsigned angle from +x, which is negated when y is not negative, so (0,
		// 1) gives -π/2 and (0, -1) gives π/2.
		return (vector.y < 0 ? 1 : -1) * (float) Math.Acos(vector.x);
	}
	
	public static float angleDistance(float alpha, float beta)
	{
    	float distance = Math.Abs(alpha - beta);
    	if(distance > PI)
    	{
    		distance = PI * 2 - distance;
    	}
    	return distance;
	}
	
	/// <summary>
	/// Wraps only once, so inputs must lie in [-2π, 4π) to end in [0, 2π).
	/// </summary>
	public static void normalizeAngle(ref float angle)
	{
		if(angle <0)
		{
			angle += PI * 2;
		}
		if(angle >= PI * 2)
		{
			angle -= PI * 2;
		}
	}
	
	public static Vector3 lerp3(Vector3 from, Vector3 to, float val)
	{
		return from + (to - from) * val;
	}
	
	public static Vector2 lerp2(Vector2 from, Vector2 to, float val)
	{
		return from + (to - from) * val;
	}
	
	/// <summary>
	/// Steps from toward to by distance along the shorter arc without overshooting. For example,
	/// from 6.0 to 0.2 with distance 0.5 wraps 6.5 to about 0.217 and returns 0.2.
	/// </summary>
	public static float blendToAngle(float from, float to, float distance)
	{
		normalizeAngle(ref from);
		normalizeAngle(ref to);
		
		if(from > to)
		{
			if(from - to < PI)
			{
				return Math.Max(from - distance, to);	
			}
			else
			{
				if(from + distance >= PI * 2)
				{
					return Math.Min((from + distance) - PI * 2, to);	
				}
				else
				{
					return from + distance;
				}
			}
		}
		else
		{
			if(to - from < PI)
			{
				return Math.Min(from + distance, to);	
			}
			else
			{
				if(from - distance < 0)
				{
					return Math.Max((from - distance) + PI * 2, to);	
				}
				else
				{
					return from - distance;
				}
			}
		}
	}
	
	public static Vector2 randomHalfVector2()
	{
		return new Vector2(UnityEngine.Random.value - 0.5f, UnityEngine.Random.value - 0.5f);
	}
	
	public static int positiveMod(int value, int divisor)
	{
		// Shifts negative remainders into range: -1 mod 5 gives 4.
		return value < 0 ? (value % divisor + divisor) % divisor : value % divisor;
	}
	
	public static Vector2 positionCenterIn(Vector2 outer, Vector2 inner)
	{
		// Offset that centres inner inside outer; (100, 50) inside (300, 150) gives (100, 50).
		return (outer - inner) / 2;
	}
	
	/// <summary>
	/// Skips leading spaces, parses up to the next space, and removes that token plus one space
	/// from the string. int.Parse throws on an empty or non-numeric token.
	/// </summary>
	public static int readInt(ref string aString)
	{
		while(aString.Length > 0 && aString[0] == ' ')
		{
			aString = aString.Substring(1);
		}
		int len = aString.IndexOf(' ');
		if(len < 0)
		{
			len = aString.Length;
		}
		string found = aString.Substring(0, len);
		aString = aString.Substring(Math.Min(len + 1, aString.Length));
		
		return int.Parse(found, CultureInfo.InvariantCulture);
	}
}
