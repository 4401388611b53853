/*
 * Serializable enum of quest identifiers, numbered from zero in declaration order with none as
 * zero and the default. VictoryText looks quests up by string keys such as "Mature decision", not
 * through these members.
 */
using System;

[Serializable]
public enum questID
{
    /// <summary>
    /// Members take their numbers by position, so inserting one before the end renumbers every
    /// later member, and a value stored as a number would then name a different quest.
    /// </summary>
    none,
    chasing_competence,
    herbs_for_the_witch,
    magic_pond,
    bad_news,
    fable_buster,
    building_reputation,
    shady_business,
    excavating_the_past,
    you_must_be_tripping,
    free_of_charge,
    achieving_tranquility,
    patch_yourself_through,
    showing_off,
    a_delicate_matter,
    law_enforcement,
    rat_pit,
    garlic_isnt_enough,
    better_safe_than_sorry,
    feeling_of_fulfillment,
    the_black_sheep,
    white_male_privilege,
    sound_of_silence,
    spoiling_the_superior,
    connoisseur,
    memorable_visit,
    fast_and_furious,
    first_resort,
    menace,
    good_old_times,
    game_of_chess,
    dwellers_in_the_dark,
    manpower,
    unearthly_healer,
    suicidal_otter,
    seeing_is_believing,
    dangerous_hiking,
    totem_of_strength,
    totem_of_unity,
    disrupting_the_chaos,
    invasion_on_the_horizon,
    descendant,
    first_inspiration,
    mature_decision,
    hettan_support,
    kahir_support,
    tundi_support,
    a_glimpse_into_the_future,
    the_last_shanty,
    ripe_for_the_taking,
    former_glory,
    low_hanging_fruit,
    what_a_mudman,
    mark_her_words,
    a_cry_close_by
}
