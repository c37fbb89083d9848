/*
 * Lets the user supply a return label by taking a photo or by picking an image or PDF file, and
 * keeps its bytes, file name and a preview ImageSource. Images pass through the platform
 * IFileService's ConvertHeicToJpg; PDFs are stored as read. Setting LabelImage also notifies
 * CanClearImage, so a clear control can follow whether a label is loaded.
 */
namespace TorneVex.MobileApp.ViewModels
{
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using TorneVex.MobileApp.Services;
    using ElveRo;
    using System;
    using System.IO;

    public class PackageReturnViewModel : BaseViewModel
    {
        #region Image
        /// <summary>
        /// Raises no change notification; LabelImage reads it lazily through its stream factory.
        /// </summary>
        public Byte[] LabelData { get; set; }
        ImageSource _LabelImage { get; set; }

        public ImageSource LabelImage
        {
            get => _LabelImage;
            set
            {
                _LabelImage = value;
                OnPropertyChanged("CanClearImage");
                OnPropertyChanged("LabelImage");
            }
        }
        public bool CanClearImage => LabelImage != null;

        bool _IsImageFile { get; set; }
        public bool IsImageFile
        {
            get => _IsImageFile;
            set
            {
                _IsImageFile = value;
                OnPropertyChanged("IsImageFile");
            }
        }

        string _Filename { get; set; }
        public string Filename
        {
            get => _Filename;
            set
            {
                _Filename = value;
                OnPropertyChanged("Filename");
            }
        }

        #endregion

        public async void SelectImage(bool camera)
        {
            // These options, with their title, apply only to camera capture.
            var pickOptions = new MediaPickerOptions
            {
                Title = "Select return label",

            };
            // Restricts the picker per platform: on iOS by type identifiers for images and PDF, on
            // Android by MIME types for PDF, PNG and JPEG.
            var fileTypes = new FilePickerFileType(
                new System.Collections.Generic.Dictionary<DevicePlatform, System.Collections.Generic.IEnumerable<string>>
                    {
                    {
                        DevicePlatform.iOS, new[] { "public.image", "com.adobe.pdf" }
                    },
                    {
                        DevicePlatform.Android, new[] { "application/pdf", "image/png", "image/jpeg" }
                    },
                    });

            FileResult result;
            if (camera) result = await MediaPicker.CapturePhotoAsync(pickOptions);
            else result = await FilePicker.PickAsync(new PickOptions { PickerTitle = "Select return label", FileTypes = fileTypes });

            // A cancelled capture or pick yields null and leaves the current label untouched.
            if (result != null)
            {
                using (var fileStream = await result.OpenReadAsync())
                using (var memStream = new MemoryStream())
                {
                    fileStream.CopyTo(memStream);
                    // Camera shots are always images; a picked file counts as a PDF only when its
                    // name contains ".pdf", in any case.
                    IsImageFile = camera || (!result.FileName.ToLowerInvariant().Contains(".pdf"));
                    LabelData =
                    IsImageFile ?
                        await DependencyService.Get<IFileService>().ConvertHeicToJpg(memStream.ToArray())
                    :
                        memStream.ToArray();
                }

                Filename = result.FileName;
                // The factory reads LabelData each time it opens a stream, so it serves the
                // current bytes; the preview source is built even for a PDF.
                LabelImage = ImageSource.FromStream(() => new MemoryStream(LabelData));
            }
        }
    }
}
