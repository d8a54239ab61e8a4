namespace S3Toolbox.ViewModels;

public partial class MainWindowViewModel
{
    private void RefreshBoth() => throw new NotImplementedException("Browse two panels: connections, buckets, folders, paths, paging, sorting, local files");

    private Task RefreshCredentialsAsync() => throw new NotImplementedException("Browse two panels: connections, buckets, folders, paths, paging, sorting, local files");
}
