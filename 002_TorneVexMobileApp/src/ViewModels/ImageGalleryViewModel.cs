/*
 * Loads the images for a mail item into ImageSources, or a single image by id when no mail is
 * given, and keeps the image being shown in SelectedImage. The constructor starts loading without
 * awaiting it, and IsBusy is set around the work. Images are fetched one at a time, and the first
 * one becomes the selection as soon as it arrives.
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
    // Middle man between listview of all available images in one mail item and the Image, which is bound to SelectedImage
    public class ImageGalleryViewModel : BaseViewModel
    {

        MailItem Mail;
        Guid? ParticularImageId;

        ImageGalleryImage _SelectedImage { get; set; }
        public ImageGalleryImage SelectedImage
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

        bool _ShowCollection { get; set; }
        public bool ShowCollection
        {
            get
            {
                return _ShowCollection;
            }
            set
            {
                _ShowCollection = value;
                OnPropertyChanged(nameof(ShowCollection));
            }
        }
        public ObservableCollection<ImageGalleryImage> ImageSources { get; set; } = new ObservableCollection<ImageGalleryImage>();


        public ImageGalleryViewModel(MailItem mail = null, Guid? particularImageId = null)
        {
            Mail = mail;
            ParticularImageId = particularImageId;

            // A null mail makes the comparison false, so the collection shows only for mail with
            // more than one image.
            ShowCollection = Mail?.Images.Count() > 1;

            GetImages();
        }

        private async Task GetImages()
        {
            IsBusy = true;
            if (Mail != null)
            {
                // Envelope images come first, then the rest in Order.
                foreach (var image in Mail.MailImages.OrderBy(m => !m.isEnvelope).ThenBy(m => m.Order))
                {
                    var source = await ImageService.GetImage(image.ID);

                    ImageSources.Add(new ImageGalleryImage() { Image = source, Id = image.ID });

                    // Selects the first image once it arrives, so the view has something to show
                    // while later images are still loading.
                    if (SelectedImage == null)
                        SelectedImage = ImageSources[0];

                    OnPropertyChanged(nameof(ImageSources));
                }
            } else {
                // Without mail, particularImageId must have a value, or .Value throws.
                var image = await ImageService.GetImage(ParticularImageId.Value);

                ImageSources.Add(new ImageGalleryImage() { Image = image, Id = ParticularImageId.Value });
                SelectedImage = ImageSources[0];
                OnPropertyChanged(nameof(ImageSources));
            }

            IsBusy = false;
        }
    }


    public class ImageGalleryImage : BaseViewModel
    {
        public Xamarin.Forms.ImageSource Image { get; set; }
        public Guid Id { get; set; }
    }
}
