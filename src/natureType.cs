/*
 * Serializable enum with two values; material is zero and the default.
 */
using System;

[Serializable]
public enum natureType
{
    material,
    immaterial
}
