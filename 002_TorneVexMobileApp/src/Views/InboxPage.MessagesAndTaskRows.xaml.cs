/*
 * Handlers here keep the inbox list in step with events raised elsewhere: folder changes,
 * refreshed mail items, shipment state and deleted mail. Folder changes write the folder id and
 * type to InboxViewModel and then reload the mail. Shipment handlers flip flags on the view model
 * and rebind the collection view so the cards redraw. A tab tap either scrolls the list to the top
 * or sends "goFolder" to return to the Inbox. The two task-row templates share one three-column
 * grid and one header, and differ only in the glyph colour and the control on the right.
 */
using System;
using System.Collections.Generic;
using Acr.UserDialogs;
using Newtonsoft.Json;
using TorneVex.MobileApp.Models;
using TorneVex.MobileApp.Services;
using TorneVex.MobileApp.Utilities.Helpers;
using TorneVex.MobileApp.ViewModels;
using TorneVex.Models;
using TorneVex.Models.Api;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorneVex.MobileApp.Views
{
    public partial class InboxPage
    {
        async void PageFolderUpdated(ContentPage sender, FolderViewModel folder)
        {
            // The folder id and type are written, and the page title is set, before GetMail is
            // awaited.
            InboxViewModel.CurrentFolder = folder.id;
            InboxViewModel.CurrentFolderType = folder.FolderType;
            Title = folder.Name;
            await viewModel.GetMail();
        }

        async void Page_RefreshItems(ContentPage sender, IEnumerable<UserApiMailItem> mailItems)
        {
            foreach (var i in mailItems)
            {
                // Each API item is wrapped in a MailItem and handed to RefreshItem, so the
                // rows stay in the list and are updated in place.
                viewModel.RefreshItem(new MailItem(i));
            }
        }

        async void Page_RebindItems(ContentPage sender)
        {
            // Both flags are recomputed from whether Shipping holds an open shipment or an open
            // check shipment, then the collection view is rebound so the rows pick up the new
            // state.
            viewModel.ShipmentOpen = Shipping.OpenShipment != null;
            viewModel.CheckShipmentOpen = Shipping.OpenCheckShipment != null;
            viewModel.RebindCollectionView();
        }

        async void Page_CloseShipment(ContentPage sender)
        {
            // The cards' "Add to Shipment" buttons go with the shipment.
            viewModel.ShipmentOpen = false;
            viewModel.RebindCollectionView();
        }

        async void Page_ShipmentDeleted(ContentPage sender)
        {
            viewModel.GetMail();
            // Every item now in Items loses its add-to-shipment option, and the shipment flag is
            // then cleared.
            foreach (var i in viewModel.Items)
            {
                i.CanAddToShipment = false;
            }

            viewModel.ShipmentOpen = false;
        }

        async void Page_CheckShipmentDeleted(ContentPage sender)
        {
            viewModel.GetMail();
        }

        async void Page_MailDeleted(ContentPage sender, Guid mailId)
        {
            // Only the row with this mail id is taken out; the list is not reloaded.
            viewModel.RemoveItem(mailId);
        }

        private async void Page_InboxTabTapped(Page sender)
        {
            // A tap while scrolled down only returns the list to the top. A tap at the top sends
            // "goFolder" for the Inbox, unless the folder id is already empty and the type is
            // already Inbox.
            if (ScrolledPosition > 0)
            {
                collectionViewMailItems.ScrollTo(0, position: ScrollToPosition.Start, animate: true);
            }
            else if (InboxViewModel.CurrentFolder != Guid.Empty
                     || InboxViewModel.CurrentFolderType != FolderViewModel.FolderTypes.Inbox)
                MessagingCenter.Send<ContentPage, FolderViewModel>(this, "goFolder", new FolderViewModel
                {
                    Name = "Inbox",
                    FolderType = FolderViewModel.FolderTypes.Inbox
                });
        }

        DataTemplate CreateCancelableTaskTemplate()
        {
            // Each row gets its own new grid: a red-glyph header in column 0 and a Cancel button
            // in column 2, with its Clicked event wired to Button_Cancel_Clicked.
            return new DataTemplate(() =>
            {
                var grid = CreateTaskGrid();
                grid.Children.Add(CreateTaskHeader(Color.Red));

                var cancel = new Button
                {
                    TextTransform = TextTransform.None,
                    HorizontalOptions = LayoutOptions.End,
                    Text = "Cancel",
                    HeightRequest = 20,
                    WidthRequest = 60,
                    Padding = new Thickness(0),
                    FontSize = 12,
                    BackgroundColor = Color.Red,
                    CornerRadius = 7
                };
                Grid.SetColumn(cancel, 2);
                cancel.Clicked += Button_Cancel_Clicked;
                grid.Children.Add(cancel);

                return grid;
            });
        }

        DataTemplate CreateProcessingTaskTemplate()
        {
            // This uses the same layout as the cancelable row, but with a yellow glyph and a
            // right-aligned "Processing..." label instead of a button.
            return new DataTemplate(() =>
            {
                var grid = CreateTaskGrid();
                grid.Children.Add(CreateTaskHeader(Color.Yellow));

                var status = new StackLayout();
                Grid.SetColumn(status, 2);
                status.Children.Add(new Label
                {
                    Text = "Processing...",
                    HorizontalTextAlignment = TextAlignment.End
                });
                grid.Children.Add(status);

                return grid;
            });
        }

        static Grid CreateTaskGrid()
        {
            var grid = new Grid();
            // Column 0 sizes to the header, column 1 is a fixed 10-unit gap, and column 2 takes
            // the remaining width so the right-hand control sits at the end.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            return grid;
        }

        static StackLayout CreateTaskHeader(Color glyphColor)
        {
            var header = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0)
            };
            Grid.SetColumn(header, 0);

            var glyph = new Label
            {
                FontFamily = "FASolid",
                VerticalTextAlignment = TextAlignment.Center,
                WidthRequest = 18,
                TextColor = glyphColor
            };
            // Glyph and Name are bound by path to MailTask properties, so each row shows the
            // MailTask set as its binding context.
            glyph.SetBinding(Label.TextProperty, nameof(MailTask.Glyph));
            header.Children.Add(glyph);

            var name = new Label
            {
                VerticalTextAlignment = TextAlignment.Center
            };
            name.SetBinding(Label.TextProperty, nameof(MailTask.Name));
            header.Children.Add(name);

            return header;
        }
    }
}
