/*
 * Serializable enum of passage kinds; both_ways is zero, so unset fields read both_ways, not none.
 */
using System;

[Serializable]
public enum passageType
{
    both_ways,
    leave,
    enter,
    none
}
