/*
 * Two static value-noise generators with the same sampling logic, differing only in the Unity call
 * used to seed the random generator. init fills a 32×32×32 lattice with random values in [0,1],
 * seeded with 137 so the lattice repeats from run to run. value scales a point, wraps each axis
 * into [0,32) and blends the eight surrounding lattice values. init must run before value, or
 * every sample reads the zero-filled array. init also reseeds Unity's shared random generator.
 */
using UnityEngine;
using System;

//Script for generating noise in 3 dimensions
public static class Perlin3D_TFS
{
    /// <summary>
    /// Lattice edge length: after scaling, positions wrap every 32 units, so the noise tiles.
    /// </summary>
    private static int tileN = 32;
    private static float[,,] rand = new float[tileN, tileN, tileN];

     public static void init()
    {
        UnityEngine.Random.seed = 137;
        for (int i = 0; i < tileN; i++)
            for (int j = 0; j < tileN; j++)
                for (int k = 0; k < tileN; k++)
                    rand[i, j, k] = UnityEngine.Random.value;
    }

    /// <summary>
    /// Neighbouring lattice index with wraparound, so 31 blends toward 0 and keeps the tiling
    /// seamless.
    /// </summary>
    public static int next(int N)
    {
        N++;
        if (N >= tileN) return 0;
        return N;
    }

    /// <summary>
    /// Wraps a coordinate into [0,32). For example, -5 gives m = -0.15625, which truncates to n =
    /// 0, so frac becomes 0.84375 after adding 1 and the result is 27. For 70, frac is 0.1875 and
    /// the result is 6.
    /// </summary>
    public static float clamp(float coord)
    {
        double m = (double)coord / tileN;
        int n = (int)m;
        double frac = m - n;
        if (coord < 0) frac = frac + 1;
        // For exact negative multiples such as -32, frac is 0 and then becomes 1 after the step
        // above, so it is folded back to 0.
        if (frac == 1) frac = 0;
        float result = (float)(frac * tileN);
        if (result < 0) result = 0;
        // Casting to float can round a frac just under 1 up to exactly 32, which would index past
        // the array; pulling it under 32 keeps the integer part at 31.
        if (result >= tileN) result = tileN - 0.00001f;
        return result;
    }

    /// <summary>
    /// The lattice is indexed [x, z, y]. Values are blended along x first, then z, then y, using
    /// each axis's fractional part as the weight.
    /// </summary>
    public static float value(float scale, Vector3 poi)
    {
        Vector3 pointOfInterest = scale * poi;
        pointOfInterest.x = clamp(pointOfInterest.x);
        int x0 = (int)pointOfInterest.x;
        float xp = pointOfInterest.x - x0;
        pointOfInterest.z = clamp(pointOfInterest.z);
        int z0 = (int)pointOfInterest.z;
        float zp = pointOfInterest.z - z0;
        pointOfInterest.y = clamp(pointOfInterest.y);
        int y0 = (int)pointOfInterest.y;
        float yp = pointOfInterest.y - y0;
        float p00 = Mathf.Lerp(rand[x0, z0, y0], rand[next(x0), z0, y0], xp);
        float p10 = Mathf.Lerp(rand[x0, next(z0), y0], rand[next(x0), next(z0), y0], xp);
        float p0 = Mathf.Lerp(p00, p10, zp);
        p00 = Mathf.Lerp(rand[x0, z0, next(y0)], rand[next(x0), z0, next(y0)], xp);
        p10 = Mathf.Lerp(rand[x0, next(z0), next(y0)], rand[next(x0), next(z0), next(y0)], xp);
        float p1 = Mathf.Lerp(p00, p10, zp);
        float p = Mathf.Lerp(p0, p1, yp);
        return p;
    }
}


//Script for generating noise in 3 dimensions
public static class Perlin3D
{
    private static int tileN = 32;
    private static float[,,] rand = new float[tileN, tileN, tileN];

    /// <summary>
    /// Same lattice and sampling as Perlin3D_TFS; only the seeding call differs.
    /// </summary>
    public static void init()
    {
        UnityEngine.Random.InitState(137);
        for (int i = 0; i < tileN; i++)
            for (int j = 0; j < tileN; j++)
                for (int k = 0; k < tileN; k++)
                    rand[i, j, k] = UnityEngine.Random.value;
    }

    public static int next(int N)
    {
        N++;
        if (N >= tileN) return 0;
        return N;
    }

    public static float clamp(float coord)
    {
        double m = (double)coord / tileN;
        int n = (int)m;
        double frac = m - n;
        if (coord < 0) frac = frac + 1;
        if (frac == 1) frac = 0;
        float result = (float)(frac * tileN);
        if (result < 0) result = 0;
        if (result >= tileN) result = tileN - 0.00001f;
        return result;
    }

    public static float value(float scale, Vector3 poi)
    {
        Vector3 pointOfInterest = scale * poi;
        pointOfInterest.x = clamp(pointOfInterest.x);
        int x0 = (int)pointOfInterest.x;
        float xp = pointOfInterest.x - x0;
        pointOfInterest.z = clamp(pointOfInterest.z);
        int z0 = (int)pointOfInterest.z;
        float zp = pointOfInterest.z - z0;
        pointOfInterest.y = clamp(pointOfInterest.y);
        int y0 = (int)pointOfInterest.y;
        float yp = pointOfInterest.y - y0;
        float p00 = Mathf.Lerp(rand[x0, z0, y0], rand[next(x0), z0, y0], xp);
        float p10 = Mathf.Lerp(rand[x0, next(z0), y0], rand[next(x0), next(z0), y0], xp);
        float p0 = Mathf.Lerp(p00, p10, zp);
        p00 = Mathf.Lerp(rand[x0, z0, next(y0)], rand[next(x0), z0, next(y0)], xp);
        p10 = Mathf.Lerp(rand[x0, next(z0), next(y0)], rand[next(x0), next(z0), next(y0)], xp);
        float p1 = Mathf.Lerp(p00, p10, zp);
        float p = Mathf.Lerp(p0, p1, yp);
        return p;
    }
}
