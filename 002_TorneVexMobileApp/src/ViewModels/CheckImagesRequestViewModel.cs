/*
 * Lets the user tick which images of one mail item show checks. The constructor starts GetImages
 * without waiting. GetImages first adds an entry for each image in Order, carrying its stored
 * check flag, and selects the first. It then fetches each picture in turn through ImageService.
 * CheckImage keeps the tick, the border colour and the picture. It does not notify this view
 * model, so UpdateButton has to be called after a tick changes for CanDeposit and DepositMessage
 * to refresh.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using TorneVex.MobileApp.Services;
using TorneVex.Models.Api;
using Xamarin.Forms;

namespace TorneVex.MobileApp.ViewModels
{
    /// <summary>
    /// The images of one mail item, each ticked when it shows a check.
    /// </summary>
    public class CheckImagesRequestViewModel : BaseViewModel
    {
        MailItem Mail;

        public ObservableCollection<CheckImage> Images { get; set; } = new ObservableCollection<CheckImage>();

        CheckImage _SelectedImage { get; set; }
        public CheckImage SelectedImage
        {
            get
            {
                return _SelectedImage;
            }
            set
            {
                _SelectedImage = value;
                OnPropertyChanged(nameof(SelectedImage));
            }
        }

        bool _IsLoadingImages { get; set; }
        public bool IsLoadingImages
        {
            get
            {
                return _IsLoadingImages;
            }
            set
            {
                _IsLoadingImages = value;
                OnPropertyChanged(nameof(IsLoadingImages));
            }
        }

        /// <summary>
        /// The image strip is shown only when there are two or more images; a single image needs no
        /// choice.
        /// </summary>
        public bool ShowCollection => Images.Count > 1;

        public bool CanDeposit => Images.Any(m => m.IsChecked);

        /// <summary>
        /// For example "Deposit 2 checks".
        /// </summary>
        public string DepositMessage
        {
            get
            {
                var count = Images.Count(m => m.IsChecked);
                // One ticked image gives "Deposit 1 check", and three give "Deposit 3 checks".
                return count == 0 ? "Select the images with checks" : $"Deposit {count} check{(count > 1 ? "s" : "")}";
            }
        }

        public CheckImagesRequestViewModel(MailItem mail)
        {
            Mail = mail;

            // Not awaited; images arrive one by one while IsLoadingImages is set.
            GetImages();
        }

        public void UpdateButton()
        {
            OnPropertyChanged(nameof(CanDeposit));
            OnPropertyChanged(nameof(DepositMessage));
        }

        private async Task GetImages()
        {
            IsLoadingImages = true;
            foreach (var image in Mail.MailImages.OrderBy(m => m.Order))
            {
                Images.Add(new CheckImage() { Id = image.ID, IsChecked = image.isCheck });

                // Only the first image added becomes selected; later images leave the selection
                // alone.
                if (SelectedImage == null)
                    SelectedImage = Images[0];

                OnPropertyChanged(nameof(ShowCollection));
                UpdateButton();
            }
            // Pictures are fetched one after another, only after every entry exists, so the ticks
            // appear before the pictures load.
            foreach (var image in Images)
            {
                image.Image = await ImageService.GetImage(image.Id);
            }
            IsLoadingImages = false;
        }
    }

    public class CheckImage : BaseViewModel
    {
        ImageSource _Image { get; set; }
        public ImageSource Image
        {
            get
            {
                return _Image;
            }
            set
            {
                _Image = value;
                OnPropertyChanged(nameof(Image));
            }
        }

        public Guid Id { get; set; }

        bool _IsChecked { get; set; }
        public bool IsChecked
        {
            get
            {
                return _IsChecked;
            }
            set
            {
                _IsChecked = value;
                OnPropertyChanged(nameof(IsChecked));
                // The border colour depends on the tick, so it is re-announced with it.
                OnPropertyChanged(nameof(BorderColor));
            }
        }

        public Color BorderColor => IsChecked ? Color.Green : Color.LightGray;
    }
}
