/*
 * A serializable pair of float bounds, stored by Unity through its private fields and exposed
 * read-only.
 */
using System;
using UnityEngine;

[Serializable]
public struct FloatRange
{
    [SerializeField] private float min;
    [SerializeField] private float max;

    public float Min => min;
    public float Max => max;

    public FloatRange(float min, float max)
    {
        this.min = min;
        this.max = max;
    }
}
