using UnityEngine;

/// <summary>
/// Random picks on UnityEngine.Random.
/// </summary>
public static class RandFuncs
{
    /// <summary>
    /// A random index in [0, count).
    /// </summary>
    public static int RndRange(int count)
    {
        return Random.Range(0, count);
    }

    /// <summary>
    /// A random index into weights, each index drawn with a chance proportional to its weight
    /// (weights below zero count as zero). When no weight is above zero every index is equally
    /// likely.
    /// </summary>
    public static int Sample(float[] weights)
    {
        float total = 0f;
        for (int i = 0; i < weights.Length; i++)
        {
            if (weights[i] > 0f)
            {
                total += weights[i];
            }
        }

        if (total <= 0f)
        {
            return RndRange(weights.Length);
        }

        float point = Random.value * total;
        int last = -1;
        for (int i = 0; i < weights.Length; i++)
        {
            if (weights[i] <= 0f)
            {
                continue;
            }

            last = i;
            if (point < weights[i])
            {
                return i;
            }
            point -= weights[i];
        }

        // Random.value can be 1, which lands past the end: the last weighted index takes it.
        return last;
    }
}
