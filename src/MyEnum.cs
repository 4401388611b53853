/*
 * Serializable enum of named values; none is declared first, so it is zero and the default of any
 * unset field of this type.
 */
using System;

[Serializable]
public enum MyEnum
{
    none,
    reward,
    travel,
    loot,
    clear,
    wait,
    text,
    meditate,
    sleep,
    start_quest,
    gold,
    arena,
    end_game,
    game_over,
    experience_percentage,
    train_against_dummies,
    first_inspiration,
    cleared_first_time_experience,
    change_current_state,
    force_travel,
    gold_exact_amount,
    open_treasure_chest
}
