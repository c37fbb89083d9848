/*
 * Shows a mail item's images in a gallery and lets the user save the selected image, or the mail's
 * PDF when it has one, to device storage. The static Mail and ParticularImageId must be set before
 * the page is constructed, because the constructor reads them to build the view model and the
 * title. Both downloads fetch data through MobileClient and write it into "imagesFolder" through
 * the platform IFileService.
 */
using System;
using Acr.UserDialogs;
using ElveRo;
using TorneVex.MobileApp.Services;
using TorneVex.MobileApp.ViewModels;
using TorneVex.Models.Api;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorneVex.MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageGalleryPage : ContentPage
    {
        private ImageGalleryViewModel viewModel;

        public static MailItem Mail { get; set; }
        public static Guid? ParticularImageId { get; set; }

        public ImageGalleryPage()
        {
            BindingContext = viewModel = new ImageGalleryViewModel(Mail, ParticularImageId);
            // Falls back to "Image" when Mail is null.
            Title = Mail?.Barcode ?? "Image";
            if (Mail?.HasDocument == true)
            {
                var pdfItem = new ToolbarItem
                {
                    IconImageSource = new FontImageSource
                    {
                        FontFamily = "FASolid",
                        Glyph = "\uf1c1"
                    }
                };
                pdfItem.Clicked += Toolbar_DownloadPdf_Clicked;
                ToolbarItems.Insert(0, pdfItem);
            }
            InitializeComponent();
        }

        void ImageCollectionView_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        { }

        async void Toolbar_Download_Clicked(object sender, EventArgs e)
        {
            var response = await MobileClient.GetImage(viewModel.SelectedImage.Id);
            // A failed response produces no file and no message.
            if (response.OK)
            {
                var ext = ".jpg";
                // The name joins the barcode with the selected image's index in ImageSources, so
                // barcode "AB1" at index 2 gives "AB1_2.jpg".
                await DependencyService.Get<IFileService>().SavePicture($"{Mail.Barcode}_{viewModel.ImageSources.IndexOf(viewModel.SelectedImage)}{ext}", response.Content.ImageData, ext, "imagesFolder");

                UserDialogs.Instance.Toast($"Saved {Mail.Barcode}_{viewModel.ImageSources.IndexOf(viewModel.SelectedImage)}{ext}");
            }
        }

        async void Toolbar_DownloadPdf_Clicked(object sender, EventArgs e)
        {
            ((ToolbarItem)sender).IsEnabled = false;
            UserDialogs.Instance.Toast("Loading PDF");
            var response = await MobileClient.GetDocument(Mail.ID);
            if (response.OK)
            {
                var ext = ".pdf";
                await DependencyService.Get<IFileService>().SavePicture(Mail.Barcode + ".pdf", response.Content, ext, "imagesFolder");
            }
            ((ToolbarItem)sender).IsEnabled = true;
        }
    }
}
