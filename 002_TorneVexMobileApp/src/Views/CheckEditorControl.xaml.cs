/*
 * Hosts the check editing inputs: the entryValue and entryNumber entries bound to
 * EditCheckViewModel's CheckValue and CheckNumber, a picker, and a tappable image that opens
 * ImageGalleryPage. Edits to the entries or picker send a checkDetailsChanged message through
 * MessagingCenter. That message is not sent for three seconds after BindingMode is set, so
 * rebinding done by code is not reported as an edit.
 */
using FontAwesome;
using System;
using TorneVex.MobileApp.Utilities;
using TorneVex.MobileApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorneVex.MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckEditorControl : Grid
    {
        public CheckEditorControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// True until three seconds after the last BindingMode assignment; the MinValue start keeps
        /// it false until then.
        /// </summary>
        bool ignoreDetailsChanged => DateTime.Now < detailsChangedByCode + TimeSpan.FromSeconds(3);
        BindingMode _BindingMode { get; set; } = BindingMode.OneWayToSource;
        DateTime detailsChangedByCode = DateTime.MinValue;
        public BindingMode BindingMode {
            get => _BindingMode;
            set
            {
                _BindingMode = value;
                // The timestamp is set before rebinding because SetBinding can push text into the
                // entries and raise TextChanged.
                detailsChangedByCode = DateTime.Now;
                entryValue.SetBinding(Entry.TextProperty, nameof(EditCheckViewModel.CheckValue), _BindingMode);
                entryNumber.SetBinding(Entry.TextProperty, nameof(EditCheckViewModel.CheckNumber), _BindingMode);
                OnPropertyChanged(nameof(EditCheckViewModel.CheckNumber));
                OnPropertyChanged(nameof(EditCheckViewModel.CheckValue));
            }
        }

        private async void OnImageTapped(object sender, EventArgs e)
        {
            // The cast throws InvalidCastException if the image's BindingContext is not an
            // EditCheckViewModel.
            var vm = (EditCheckViewModel)((Image)sender).BindingContext;
            ImageGalleryPage.Mail = null;
            ImageGalleryPage.ParticularImageId = vm.CheckImageID;
            await Shell.Current.GoToAsync(nameof(ImageGalleryPage));
        }

        private void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            DetailsChanged();
        }

        private void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            DetailsChanged();
        }
        private void DetailsChanged()
        {
            if (!ignoreDetailsChanged)
            {
                MessagingCenter.Send<View>(this, "checkDetailsChanged");
            }
        }
    }
}
