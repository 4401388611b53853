/*
 * Serializable enum of two move properties; area_of_effect is zero, the default.
 */
using System;

[Serializable]
public enum moveProperty
{
    area_of_effect,
    heal
}
