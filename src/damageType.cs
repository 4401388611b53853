/*
 * Serializable enum of three damage kinds; physical is zero, the default.
 */
using System;

[Serializable]
public enum damageType
{
    physical,
    elemental,
    magical
}
