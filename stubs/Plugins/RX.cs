// Stand-in for the RX helper library: one shared random generator and hex colours.
using System;
using UnityEngine;

public static class RXRandom
{
	static System.Random rng = new System.Random();

	public static void Seed(int seed) { rng = new System.Random(seed); }

	public static void RandomizeSeed() { rng = new System.Random(); }

	/// <summary>0 to int.MaxValue - 1, never negative.</summary>
	public static int Int() { return rng.Next(); }

	/// <summary>max is excluded, as in Unity's integer Random.Range; an empty range gives min.</summary>
	public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }

	public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }

	public static bool Bool() { return rng.Next(2) == 0; }
}

public static class RXUtils
{
	/// <summary>0xRRGGBB to an opaque Color.</summary>
	public static Color GetColorFromHex(uint hex)
	{
		return new Color(((hex >> 16) & 0xFF) / 255f, ((hex >> 8) & 0xFF) / 255f, (hex & 0xFF) / 255f, 1f);
	}
}

public class RXColor
{
	public static Color GetColorFromHex(uint hex) { return RXUtils.GetColorFromHex(hex); }
}
