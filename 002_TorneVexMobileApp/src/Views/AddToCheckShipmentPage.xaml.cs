/*
 * Adds checks to the open check shipment. The constructor builds the view model from the static
 * Options and CheckImageIds, so both must be set before the page is created. The button posts the
 * view model's checks, stores the returned shipment as the new open one, broadcasts its mail items
 * and navigates back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
	public partial class AddToCheckShipmentPage : ContentPage
	{
		private AddToCheckShipmentViewModel viewModel;

		public AddToCheckShipmentPage()
		{
			// Only accounts whose Address1 equals the open check shipment's Address1 are offered.
			BindingContext = viewModel = new AddToCheckShipmentViewModel(Options.Accounts.Where(m => m.Address1 == Shipping.OpenCheckShipment.Address.Address1), CheckImageIds);
			InitializeComponent();
		}
		
		public static ApiCheckDepositForwardingOptions Options { get; internal set; }

		public static IEnumerable<Guid> CheckImageIds { get; internal set; }

		private async void Button_Clicked(object sender, EventArgs e)
		{
			var response = await MobileClient.AddToCheckShipment(viewModel.Checks);
			if (response.OK)
			{
				// Replaces the open shipment with the server's updated copy.
				Shipping.OpenCheckShipment = response.Content;

				// Notify parent of success:
				MessagingCenter.Send<ContentPage, IEnumerable<UserApiMailItem>>(this, "refreshItems", response.Content.MailItems);
				// Moves up two Shell route levels, leaving both this page and the page that opened
				// it.
				await Shell.Current.GoToAsync("../..");
			}
			else
			{
				await MobileClient.HandleErrorResponse(response.BadResponse);
			}
		}
	}
}
