/*
 * Serializable enum of music tracks; none is 9, not 0, so an unset field reads
 * mages_and_mysteries.
 */
using System;

[Serializable]
public enum musicTrack
{
    mages_and_mysteries,
    call_to_arms,
    welcome_to_the_marketplace,
    the_journey_begins_short,
    the_journey_begins_long,
    morken_suffering,
    swansong,
    peace_once_more,
    the_monastery,
    none,
    foresworn,
    ascendant
}
