/*
 * Backs a preferences page by binding it to a new view model and sending notification settings to
 * the client whenever a checkbox changes, except while that view model reports loading.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorneVex.MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreferencesPage : ContentPage
    {
        private ViewModels.PreferencesViewModel _viewModel;

        public PreferencesPage()
        {
            // The binding context is set before the XAML loads, so its bindings start out against
            // this view model.
            BindingContext = _viewModel = new ViewModels.PreferencesViewModel();
            InitializeComponent();
        }

        private async void CheckBox_OnCheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Checkbox changes raised while Loading is true are not sent to the client.
            if (!_viewModel.Loading)
            {
                await ElveRo.MobileClient.SetNotificationSettings(_viewModel.Notifications);
            }
        }
    }
}
