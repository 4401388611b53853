/*
 * Serializable enum of time options; quick_1s is zero and instant_0s one, not in duration order.
 */
using System;

[Serializable]
public enum timeType
{
    quick_1s,
    instant_0s,
    short_time_3s,
    medium_time_5s,
    long_time_10s,
    meditation_time_7s
}
