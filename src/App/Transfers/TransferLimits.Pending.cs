namespace App.Transfers;

public static partial class TransferLimits
{
    public static string Format(SlotKind status) => throw new NotImplementedException("Licence: activate, remove, trial, status texts and limits, revalidation");
    public static string GetLockedMessage(SlotKind status) => throw new NotImplementedException("Licence: activate, remove, trial, status texts and limits, revalidation");
}
