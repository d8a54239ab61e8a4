using App.Transfers;

namespace S3Toolbox
{
    public partial class MainWindow
    {
        /// <summary>
        /// Once the window first shows, the licence is checked with the server; a licence that
        /// is expired, revoked or a lapsed trial gets the tier notice, and an unlicensed copy
        /// the trial offer.
        /// </summary>
        protected override async void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            await this._licenseService.RefreshAsync();
            if (this._licenseService.Status is SlotKind.Quaternary or SlotKind.Quinary or SlotKind.Senary)
            {
                ShowTierNotice();
            }
            else
            {
                await this._viewModel.OfferTrialAtStartAsync();
            }
        }
    }
}
