using System.Windows;
using S3Toolbox.ViewModels;

namespace S3Toolbox.Views;

public partial class BucketPropertiesWindow : Window
{
    public BucketPropertiesWindow(BucketPropertiesViewModel viewModel)
    {
        InitializeComponent();
        DataContext = viewModel;
        viewModel.Saved += (_, _) => Close();
    }
}
