/*
 * Holds one failed operation on a key, with a timestamp that stays settable after construction.
 */
using System;

namespace App.Transfers;

public record FailureRecord(DateTime Timestamp, string Key, string Operation, string Error, string Details = null)
{
    public DateTime Timestamp { get; set; } = Timestamp;
}
