/*
 * Serializable enum of thing kinds; item is zero, the default value.
 */
using System;

[Serializable]
public enum thingType
{
    item,
    inspiration,
    valuable,
    weapon,
    outfit,
    character,
    ornament,
    charm
}
