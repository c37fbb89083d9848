/*
 * Builds a fresh view tree for one mail card on every call: an image, a details box with received
 * and expiry rows, an optional task list and two action buttons, stacked in a four-row grid inside
 * a card frame. Every data-driven part is wired through binding paths taken from MailItem property
 * names, so the values come from whatever object becomes the card's BindingContext. Image taps and
 * button clicks go to the page handlers OnImageTapped, Button_AddToShipment_Clicked and
 * Button_Request_Clicked. Colors are light and dark theme pairs: the outer surfaces share one pair
 * and the inner boxes another.
 */
using Xamarin.Forms;
using TorneVex.Models.Api;
using TorneVex.MobileApp.Utilities.Helpers;

namespace TorneVex.MobileApp.Views
{
	public partial class InboxPage
	{
        /// <summary>
        /// Each call returns a new outer Frame rather than a shared instance, so no two cards share
        /// controls or gesture handlers.
        /// </summary>
        private object LoadDataTemplate()
        {
            var image = new Image();
            // nameof only supplies the path text "Image"; the binding resolves against the runtime
            // BindingContext, not against the MailItem type.
            image.SetBinding(Image.SourceProperty, nameof(MailItem.Image));

            // A single tap is enough; the handler gets the Image as sender.
            var tapGesture = new TapGestureRecognizer() { NumberOfTapsRequired = 1 };
            tapGesture.Tapped += OnImageTapped;
            image.GestureRecognizers.Add(tapGesture);

            var imageFrame = new Frame()
            {
                Padding = 0,
                CornerRadius = 7,
                HasShadow = false,
                Content = image
            };
            // The light theme gets the first color and the dark theme the second; the card, this
            // frame and infoFrame all use this same pair.
            imageFrame.SetAppThemeColor(VisualElement.BackgroundColorProperty, Color.FromHex("#F3F3F4"), Color.FromHex("#3b3a3a"));
            // The attached row can be set before the frame is added to the card grid; it takes
            // effect once the grid holds it.
            Grid.SetRow(imageFrame, 0);

            var receivedStack = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Children = {
                    new Label()
                    {
                        // The icon labels select the glyph font by family name, and their fixed
                        // width of 18 keeps the text of the received and shreds rows aligned.
                        FontFamily = "FASolid",
                        VerticalOptions = LayoutOptions.Center,
                        VerticalTextAlignment = TextAlignment.Center,
                        WidthRequest = 18,
                        Text = "\uF058",
                        TextColor = Color.Green
                    },
                    new Label() { Text = "Received", }
                }
            };
            Grid.SetRow(receivedStack, 0);
            Grid.SetColumn(receivedStack, 0);

            var createDateLabel = new ResponsiveLabel()
            {
                HorizontalTextAlignment = TextAlignment.End,
            };
            // "{0:d}" renders CreateDate as a culture-dependent short date, with the time part
            // dropped.
            createDateLabel.SetBinding(Label.TextProperty, nameof(MailItem.CreateDate), stringFormat: "{0:d}");
            // The font size is set as a named size through ResponsiveLabel's own property rather
            // than a fixed number.
            createDateLabel.SetValue(ResponsiveLabel.NamedFontSizeProperty, NamedSize.Micro);

            var createDateStack = new StackLayout()
            {
                Children = { createDateLabel }
            };
            Grid.SetRow(createDateStack, 0);
            Grid.SetColumn(createDateStack, 1);

            var shredsStack = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Children = {
                    new Label()
                    {
                        FontFamily = "FASolid",
                        VerticalTextAlignment = TextAlignment.Center,
                        WidthRequest = 18,
                        Text = "\uF06A",
                        TextColor = Color.Green
                    },
                    new Label() { Text = "Shreds", }
                }
            };
            // The shreds cell and the expiry-date cell both bind to Expires, so they hide
            // together; row 1 is Auto-sized, so hiding both collapses it and only the received
            // line remains.
            shredsStack.SetBinding(VisualElement.IsVisibleProperty, nameof(MailItem.Expires));
            Grid.SetRow(shredsStack, 1);
            Grid.SetColumn(shredsStack, 0);

            var expireDateLabel = new Label()
            {
                HorizontalTextAlignment = TextAlignment.End,
            };
            // This text arrives already formatted from FormattedExpireDate, unlike the create
            // date, which is formatted here.
            expireDateLabel.SetBinding(Label.TextProperty, nameof(MailItem.FormattedExpireDate));

            var expireDateStack = new StackLayout()
            {
                Children = { expireDateLabel }
            };
            expireDateStack.SetBinding(VisualElement.IsVisibleProperty, nameof(MailItem.Expires));
            Grid.SetRow(expireDateStack, 1);
            Grid.SetColumn(expireDateStack, 1);

            // The two Star columns split the width evenly, putting the captions on the left and
            // the dates in the right half.
            var detailsFrame = new Frame()
            {
                CornerRadius = 7,
                HasShadow = false,
                Padding = new Thickness(10, 10),
                Content = new Grid()
                {
                    RowDefinitions = {
                        new RowDefinition() { Height = GridLength.Star },
                        new RowDefinition() { Height = GridLength.Auto },
                    },
                    ColumnDefinitions = {
                        new ColumnDefinition() { Width = GridLength.Star },
                        new ColumnDefinition() { Width = GridLength.Star },
                    },
                    Children =
                    {
                        receivedStack,
                        createDateStack,
                        shredsStack,
                        expireDateStack,
                    }
                }
            };
            detailsFrame.SetAppThemeColor(VisualElement.BackgroundColorProperty, Color.White, Color.FromHex("#5a5858"));

            var infoFrame = new Frame()
            {
                Margin = new Thickness(0, 10, 0, 10),
                Padding = 0,
                HasShadow = false,
                Content = detailsFrame
            };
            infoFrame.SetAppThemeColor(VisualElement.BackgroundColorProperty, Color.FromHex("#F3F3F4"), Color.FromHex("#3b3a3a"));
            Grid.SetRow(infoFrame, 1);

            // The page's resources are searched first, then the application's; if neither holds
            // the key, the Application indexer throws. The cast accepts a DataTemplateSelector
            // because it derives from DataTemplate.
            if (!Resources.TryGetValue("MailTaskDataTemplateSelector", out var taskTemplate))
                taskTemplate = Application.Current.Resources["MailTaskDataTemplateSelector"];

            var tasksView = new CollectionView()
            {
                ItemTemplate = (DataTemplate)taskTemplate,
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 10 },
            };
            tasksView.SetBinding(ItemsView.ItemsSourceProperty, nameof(MailItem.Tasks));
            // The height comes from the item's TaskCollectionViewHeight rather than from measuring
            // the task rows, so the list's size depends on that value keeping step with Tasks.
            tasksView.SetBinding(VisualElement.HeightRequestProperty, nameof(MailItem.TaskCollectionViewHeight));

            var tasksFrame = new Frame()
            {
                CornerRadius = 7,
                Padding = new Thickness(10, 10),
                HasShadow = false,
                Content = tasksView
            };
            tasksFrame.SetAppThemeColor(VisualElement.BackgroundColorProperty, Color.White, Color.FromHex("#5a5858"));
            // When HasAnyTasks is false the whole task box is hidden, and Auto-sized row 2 then
            // takes no space.
            tasksFrame.SetBinding(VisualElement.IsVisibleProperty, nameof(MailItem.HasAnyTasks));
            Grid.SetRow(tasksFrame, 2);

            var addToShipmentButton = new Button()
            {
                HorizontalOptions = LayoutOptions.Fill,
                BackgroundColor = Color.Green,
                Text = "Add to Shipment",
                CornerRadius = 7
            };
            // This button shows only when CanAddToShipment is true, while the request button below
            // has no visibility binding and always shows.
            addToShipmentButton.SetBinding(VisualElement.IsVisibleProperty, nameof(MailItem.CanAddToShipment));
            addToShipmentButton.Clicked += Button_AddToShipment_Clicked;

            var requestButton = new Button()
            {
                HorizontalOptions = LayoutOptions.Fill,
                Text = "Request Action",
                CornerRadius = 7
            };
            requestButton.Clicked += Button_Request_Clicked;

            var buttonStack = new StackLayout()
            {
                Children = {
                    addToShipmentButton,
                    requestButton,
                }
            };
            Grid.SetRow(buttonStack, 3);

            var cardFrame = new Frame()
            {
                Padding = 16,
                Margin = new Thickness(20, 10),
                CornerRadius = 7,
                HasShadow = Device.RuntimePlatform == Device.Android,
                BorderColor = Device.RuntimePlatform == Device.iOS ? Color.FromHex("#e4e4e7") : Color.Default,
                Content = new Grid()
                {
                    RowDefinitions = {
                        new RowDefinition() { Height = GridLength.Auto },
                        new RowDefinition() { Height = GridLength.Auto },
                        new RowDefinition() { Height = GridLength.Auto },
                        new RowDefinition() { Height = GridLength.Auto }
                    },
                    Children = {
                        imageFrame,
                        infoFrame,
                        tasksFrame,
                        buttonStack,
                    }
                }
            };
            cardFrame.SetAppThemeColor(VisualElement.BackgroundColorProperty, Color.FromHex("#F3F3F4"), Color.FromHex("#3b3a3a"));

            // The outer frame adds 5 units of space around the card and has no shadow.
            return new Frame()
            {
                Padding = 5,
                HasShadow = false,
                Content = cardFrame
            };
        }
    }
}
