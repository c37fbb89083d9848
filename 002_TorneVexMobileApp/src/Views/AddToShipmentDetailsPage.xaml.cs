/*
 * Popup that adds one mail item to the open shipment. It sends the item's ID with the description,
 * value, contents type and country entered in the view model. On success it broadcasts the updated
 * item, appends the result to Shipping.OpenShipment, shows a toast and closes; on failure the
 * error goes to the shared handler and the popup stays open.
 */
using System;
using System.Collections.Generic;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using ElveRo;
using TorneVex.Models;
using TorneVex.Models.Api;
using TorneVex.MobileApp.Services;
using TorneVex.MobileApp.ViewModels;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TorneVex.Types.Models.Api;
using Plugin.FirebasePushNotification;

namespace TorneVex.MobileApp.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AddToShipmentDetailsPage : PopupPage
	{
		private EditShipmentItemDetailsViewModel viewModel;

		public AddToShipmentDetailsPage(MailItem mail)
		{
			BindingContext = viewModel = new EditShipmentItemDetailsViewModel(mail);
			InitializeComponent();
		}

		private async void Button_OnClicked(object sender, EventArgs e)
		{
			// When no country of origin is chosen, CountryOfManufacture is sent as null.
			var response = await MobileClient.AddToShipment(new AddToShipmentModel
			{
				MailId = viewModel.Mail.ID,
				ItemDescription = viewModel.Details.Description,
				ItemValue = viewModel.Details.ItemValue,
				ContentsType = viewModel.Details.ContentsType,
				CountryOfManufacture =  viewModel.Details.CountryOfOrigin?.Country,
			});

			if (response.OK)
			{
				// Notify parent of success:
				MessagingCenter.Send<ContentPage, IEnumerable<UserApiMailItem>>(this, "refreshItems", new UserApiMailItem[] { response.Content.MailItem });

				// Update the open shipment with the new item:
				Shipping.OpenShipment.Items.Add(response.Content);
				Acr.UserDialogs.UserDialogs.Instance.Toast("Added to shipment.");

				// Close this popup
				await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
			}
			else
			{
				// Only the error handler runs here, so the popup remains open for another attempt.
				await MobileClient.HandleErrorResponse(response.BadResponse);
			}
		}
	}
}
