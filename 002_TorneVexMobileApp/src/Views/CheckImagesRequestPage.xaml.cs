/*
 * Lets the user mark which images of a mail item are checks, saves the marks, then fetches deposit
 * options and routes onward. The static Mail must be set before the page is built, since the
 * constructor hands it to the view model. After a successful save, an open check shipment leads to
 * adding the checked images to it; otherwise the deposit page opens, or the accounts page when no
 * accounts come back. A failed response goes to the shared error handler.
 */
using System;
using System.Linq;

using ElveRo;
using TorneVex.MobileApp.ViewModels;
using TorneVex.Models;
using TorneVex.Models.Api;
using TorneVex.MobileApp.Services;
using TorneVex.Types.Models.Api;
using TorneVex.Types.Models.Requests;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorneVex.MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckImagesRequestPage : ContentPage
    {
        CheckImagesRequestViewModel viewModel;

        /// <summary>
        /// Static, so the caller sets it before navigating here; the button handler also reads its
        /// ID.
        /// </summary>
        public static MailItem Mail { get; set; }

        public CheckImagesRequestPage()
        {
            InitializeComponent();
            BindingContext = viewModel = new CheckImagesRequestViewModel(Mail);
        }

        /// <summary>
        /// Each toggle asks the view model to refresh the button state.
        /// </summary>
        private void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            viewModel.UpdateButton();
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            viewModel.IsBusy = true;

            // Every image is sent, not only the checked ones, each with its IsCheck flag, so
            // unchecked images are reported as well.
            var response = await MobileClient.SetCheckImages(new CheckImagesRequest
            {
                MailId = Mail.ID,
                Images = viewModel.Images.Select(m => new Types.Models.Requests.CheckImage
                {
                    ImageId = m.Id,
                    IsCheck = m.IsChecked,
                }).ToArray()
            });

            if (response.OK)
            {
                var depositResponse = await MobileClient.GetCheckDepositOptions();

                if (depositResponse.OK)
                {
                    if (Shipping.OpenCheckShipment != null)
                    {
                        AddToCheckShipmentPage.Options = depositResponse.Content;
                        AddToCheckShipmentPage.CheckImageIds = viewModel.Images.Where(m => m.IsChecked).Select(m => m.Id);
                        await Shell.Current.GoToAsync(nameof(AddToCheckShipmentPage));
                    }
                    else
                    {
                        CheckDepositRequestPage.Options = depositResponse.Content;
                        CheckDepositRequestPage.CheckImageIds = viewModel.Images.Where(m => m.IsChecked).Select(m => m.Id);
                        // With an empty account list the deposit options are still stored, but the
                        // user goes to the accounts page instead.
                        if (!depositResponse.Content.Accounts.Any())
                        {
                            await Shell.Current.GoToAsync(nameof(CheckAccountsPage));
                        }
                        else
                        {
                            await Shell.Current.GoToAsync(nameof(CheckDepositRequestPage));
                        }
                    }
                }
                else
                {
                    await MobileClient.HandleErrorResponse(depositResponse.BadResponse);
                }
            }
            else
            {
                await MobileClient.HandleErrorResponse(response.BadResponse);
            }

            // Reached after navigation or after error handling.
            viewModel.IsBusy = false;
        }
    }
}
