/*
 * Serializable enum of three move kinds; self is zero, the default.
 */
using System;

[Serializable]
public enum moveType
{
    self,
    support,
    attack
}
