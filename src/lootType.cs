/*
 * Serializable enum of loot tiers; none is zero, so unset fields read none.
 */
using System;

[Serializable]
public enum lootType
{
    none,
    common,
    uncommon,
    rare
}
