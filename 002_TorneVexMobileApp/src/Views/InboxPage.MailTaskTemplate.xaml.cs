/*
 * Builds the row template for an inbox list, where each row shows an item's glyph and name, a date
 * picker that writes edits back to the item, and a marker shown only for scan items.
 */
using Acr.UserDialogs;
using TorneVex.MobileApp.Models;
using TorneVex.MobileApp.Services;
using TorneVex.MobileApp.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorneVex.MobileApp.Views
{
    public partial class InboxPage
    {
        private static DataTemplate CreateMailTaskTemplate()
        {
            // The factory runs once per created cell, so each row gets its own controls.
            return new DataTemplate(() =>
            {
                var glyphLabel = new Label();
                glyphLabel.SetBinding(Label.TextProperty, nameof(MailTask.Glyph));

                var nameLabel = new Label();
                nameLabel.SetBinding(Label.TextProperty, nameof(MailTask.Name));

                var completeDatePicker = new DatePicker();
                // TwoWay means a date the user picks is written back to CompleteDate.
                completeDatePicker.SetBinding(DatePicker.DateProperty, nameof(MailTask.CompleteDate), BindingMode.TwoWay);

                var scanIndicator = new BoxView();
                // When IsScan is false the marker is hidden and takes no space in the row.
                scanIndicator.SetBinding(VisualElement.IsVisibleProperty, nameof(MailTask.IsScan));

                var layout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = { glyphLabel, nameLabel, completeDatePicker, scanIndicator }
                };

                return new ViewCell { View = layout };
            });
        }
    }
}
