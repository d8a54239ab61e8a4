using System.Windows;
using S3Toolbox.ViewModels;

namespace S3Toolbox.Views;

public partial class BucketSizeWindow : Window
{
    public BucketSizeWindow(BucketSizeViewModel viewModel)
    {
        InitializeComponent();
        DataContext = viewModel;
        viewModel.CloseRequested += (_, _) => Close();
        // Closing by the title bar or Alt+F4 also stops a count that is still running.
        Closed += (_, _) =>
        {
            if (viewModel.IsCalculating) viewModel.CancelCommand.Execute(null);
        };
    }
}
