using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TorneVex.MobileApp.ViewModels;
using TorneVex.MobileApp.Models;
using System.Diagnostics;
using Acr.UserDialogs;
using TorneVex.Models.Api;
using TorneVex.MobileApp.Utilities.Helpers;

namespace TorneVex.MobileApp.Views
{
    public partial class InboxPage
    {
        /// <summary>
        /// Builds one completed-task row in code. On the left are the glyph and name, then a
        /// 10-unit gap, then either the completion date or, for scans, a View button with a loading
        /// spinner.
        /// </summary>
        private Grid CreateMailTaskView()
        {
            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var taskNameLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0)
            };
            Grid.SetColumn(taskNameLayout, 0);
            var tapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            // Only the glyph and name respond to a tap, not the whole row.
            tapGesture.Tapped += OnTaskNameTapped;
            taskNameLayout.GestureRecognizers.Add(tapGesture);

            var glyphLabel = new Label
            {
                FontFamily = "FASolid",
                VerticalTextAlignment = TextAlignment.Center,
                WidthRequest = 18,
                TextColor = Color.Green
            };
            glyphLabel.SetBinding(Label.TextProperty, "Glyph");
            taskNameLayout.Children.Add(glyphLabel);

            var nameLabel = new Label { VerticalTextAlignment = TextAlignment.Center };
            nameLabel.SetBinding(Label.TextProperty, "Name");
            taskNameLayout.Children.Add(nameLabel);
            grid.Children.Add(taskNameLayout);

            var detailLayout = new StackLayout();
            Grid.SetColumn(detailLayout, 2);

            var completeDateLabel = new Label { HorizontalTextAlignment = TextAlignment.End };
            // "{0:d}" is the short date pattern of the current culture.
            completeDateLabel.SetBinding(Label.TextProperty, new Binding("CompleteDate", stringFormat: "{0:d}"));
            // The date hides for scans, where the View button area shows instead.
            completeDateLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsScan", converter: new InverseBoolConverter()));
            detailLayout.Children.Add(completeDateLabel);

            var scanLayout = new StackLayout { HorizontalOptions = LayoutOptions.End };
            // IsScan is read from the nearest ancestor whose binding context is a MailTask.
            scanLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsScan",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(MailTask))));

            var viewButton = new Button
            {
                BackgroundColor = Color.FromHex("#E3EDFD"),
                TextColor = (Color)Application.Current.Resources["Primary"],
                Text = "View",
                HeightRequest = 20,
                WidthRequest = 60,
                Padding = new Thickness(0),
                FontSize = 12,
                CornerRadius = 7
            };
            viewButton.Clicked += Button_ViewPdf_Clicked;
            // The button and the spinner follow the same LoadingPdf of the enclosing MailItem with
            // opposite senses, so only one of them shows at a time.
            viewButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("LoadingPdf", converter: new InverseBoolConverter(),
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(MailItem))));
            // With the MailItem as its context, the Clicked handler finds the item on the sender's
            // BindingContext rather than on the task.
            viewButton.SetBinding(BindableObject.BindingContextProperty, new Binding(".",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(MailItem))));
            scanLayout.Children.Add(viewButton);

            var pdfLoadingIndicator = new ActivityIndicator
            {
                IsRunning = true,
                HorizontalOptions = LayoutOptions.End,
                HeightRequest = 20,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            pdfLoadingIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("LoadingPdf",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(MailItem))));
            scanLayout.Children.Add(pdfLoadingIndicator);

            detailLayout.Children.Add(scanLayout);
            grid.Children.Add(detailLayout);
            return grid;
        }

        private void MailItem_Navigating(object sender, WebNavigatingEventArgs e)
        {

            Debug.WriteLine($"navigating: {e.Url}");
        }

        private void MailItem_Navigated(object sender, WebNavigatedEventArgs e)
        {
            Debug.WriteLine($"navigated: {e.Url}");
            if (sender is WebView wv)
            {
                if (wv.BindingContext is MailItem mi)
                {
                    // Once the web view reports the PDF loaded, the spinner hides and the View
                    // button returns.
                    mi.LoadingPdf = false;
                }
            }
        }

        private void Button_GoBack_Clicked(object sender, EventArgs e)
        {
            if (sender is Button btn && btn.BindingContext is MailItem mi)
            {
                // The back button's context is the MailItem whose viewer it closes.
                mi.ShowPdfViewer = false;
            }
        }
    }
}
