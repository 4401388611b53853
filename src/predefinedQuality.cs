/*
 * Serializable enum of quality names; none is zero and the default value.
 */
using System;

[Serializable]
public enum predefinedQuality
{
    none,
    ruined,
    worn_out,
    weak,
    shabby,
    splintered,
    balanced,
    honed,
    fine,
    exquisite,
    masterwork
}
