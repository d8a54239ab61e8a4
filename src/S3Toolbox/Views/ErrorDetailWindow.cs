using System.Windows;
using App.Core;
using App.Transfers;
using S3Toolbox.ViewModels;

namespace S3Toolbox.Views;

public partial class ErrorDetailWindow : Window
{
    public ErrorDetailWindow(FailureRecord failure) => throw new NotImplementedException("Transfer queue and panel-to-panel operations: copy, move, zip, delete, drag and drop, edit, pause, limits");
}
