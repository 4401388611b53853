/*
 * Serializable enum of attack property names, numbered from zero by declaration order.
 */
using System;

[Serializable]
public enum attackProperty
{
    piercing,
    precise,
    lifesteal,
    willpower_drain,
    retaliation,
    lesser_stun,
    greater_stun,
    aberration_curse,
    inhibition_curse,
    area_of_effect
}
