/*
 * Lets the user pick a return label image from files or the camera, then submits it as a package
 * return request for the static Mail item. The view model is both the binding context and the
 * source of the label data sent on submit.
 */
using Acr.UserDialogs;
using System;
using System.Collections.Generic;
using ElveRo;
using TorneVex.MobileApp.ViewModels;
using TorneVex.Models;
using TorneVex.Models.Api;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorneVex.MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PackageReturnPage : ContentPage
    {
        private PackageReturnViewModel _viewModel;

        /// <summary>
        /// Static, so it is shared by every instance of this page, and it must be set before submit
        /// because Mail.ID is read there.
        /// </summary>
        public static MailItem Mail { get; set; }


        public PackageReturnPage()
        {
            InitializeComponent();
            BindingContext = _viewModel = new PackageReturnViewModel();
        }

        async void Button_Files_Clicked(object sender, EventArgs e)
        {
            _viewModel.SelectImage(camera: false);
        }

        void Button_Camera_Clicked(object sender, EventArgs e)
        {
            _viewModel.SelectImage(camera: true);
        }

        void Button_Clear_Clicked(object sender, EventArgs e)
        {
            _viewModel.LabelImage = null;
        }

        async void Button_Submit_Clicked(object sender, EventArgs e)
        {
            var response = await ElveRo.MobileClient.RequestPackageReturn(new PackageReturnRequestModel()
            {
                MailId = Mail.ID,
                LabelData = _viewModel.LabelData,
                IsImageFile = _viewModel.IsImageFile
            });

            if (response.OK)
            {
                UserDialogs.Instance.Toast("Return requested.");
                // Wraps the single returned item in a one-element array so listeners on
                // "refreshItems" get the sequence type they subscribe to.
                MessagingCenter.Send<ContentPage, IEnumerable<UserApiMailItem>>(this, "refreshItems", new[] { response.Content });
                await Shell.Current.GoToAsync("..");
            }
            else
            {
                // On failure the page stays open, so the user can retry.
                await MobileClient.HandleErrorResponse(response.BadResponse);
            }
        }

        private void OnFilesTapped(object sender, EventArgs e)
        {
            _viewModel.SelectImage(false);
        }

        private void OnCameraTapped(object sender, EventArgs e)
        {
            _viewModel.SelectImage(true);
        }
    }
}
