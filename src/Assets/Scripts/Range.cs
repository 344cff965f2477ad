using UnityEngine;

// A span of values from min to max.
public struct Range
{
    public float min;
    public float max;

    public Range(float pMin, float pMax)
    {
        min = pMin;
        max = pMax;
    }

    public float Random()
    {
        return UnityEngine.Random.Range(min, max);
    }

    public float Lerp(float t)
    {
        return Mathf.Lerp(min, max, t);
    }

    public float Clamp(float value)
    {
        return Mathf.Clamp(value, min, max);
    }

    // Where value sits between min (0) and max (1).
    public float Ratio(float value)
    {
        return max == min ? 0f : (value - min) / (max - min);
    }
}
