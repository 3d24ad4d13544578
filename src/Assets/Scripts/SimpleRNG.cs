using System;

// George Marsaglia's multiply-with-carry generator, its state is the two seeds w and z
public static class SimpleRNG
{
	private static uint m_w = 521288629;
	private static uint m_z = 362436069;

	public static void SetSeed(uint w, uint z)
	{
		if (w != 0) m_w = w;
		if (z != 0) m_z = z;
	}

	public static uint GetSeedW()
	{
		return m_w;
	}

	public static uint GetSeedZ()
	{
		return m_z;
	}

	public static void SetSeedFromSystemTime()
	{
		long x = DateTime.Now.ToFileTime();
		SetSeed((uint)(x >> 16), (uint)(x % 4294967296));
	}

	private static uint GetUint()
	{
		m_z = 36969 * (m_z & 65535) + (m_z >> 16);
		m_w = 18000 * (m_w & 65535) + (m_w >> 16);
		return (m_z << 16) + m_w;
	}

	// A double in (0, 1), never 0 nor 1
	public static double GetUniform()
	{
		uint u = GetUint();
		return (u + 1.0) * 2.328306435454494e-10;
	}
}
