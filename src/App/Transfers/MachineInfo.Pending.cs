namespace App.Transfers;

public static partial class MachineInfo
{
    public static string GetDescription() => throw new NotImplementedException("Settings, theme, About, Help, update check and alert dialogs");
}
