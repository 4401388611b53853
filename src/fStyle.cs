/*
 * Serializable enum of seven style names; slashing is zero, the default.
 */
using System;

[Serializable]
public enum fStyle
{
    slashing,
    piercing,
    bludgeoning,
    agile,
    spiked,
    heavy,
    fists
}
