/*
 * Serializable enum of ambience tracks; tianna_cauldron is first, so it is zero and the default.
 */
using System;

[Serializable]
public enum ambienceTrack
{
    tianna_cauldron,
    morken_rain_ambience,
    morken_crypt_ambience,
    monastery_garden_ambience,
    wind_light_ambience,
    tranquil_waterfall_ambience,
    morken_rain_outside_ambience,
    tuvim_city_ambience
}
