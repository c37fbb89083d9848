/*
 * Runs the inbox screen, a list of mail items bound to one InboxViewModel. The constructor builds
 * the row templates in code and subscribes to MessagingCenter messages so other pages can refresh,
 * remove or rebind items and report shipment changes. Button and gesture handlers take the tapped
 * MailItem or MailTask from the sender's BindingContext. They then call ElveRo.MobileClient and,
 * when the response is OK, feed the returned item back into the view model, or they navigate
 * through Shell routes and popups. Shipment actions work on the static Shipping.OpenShipment, and
 * the PDF sharing choices come from AccountService.AccountInfo.Sharing.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using TorneVex.Models;
using TorneVex.MobileApp.Models;
using TorneVex.MobileApp.ViewModels;
using TorneVex.MobileApp.Services;
using Rg.Plugins.Popup.Services;
using Acr.UserDialogs;
using TorneVex.Models.Api;
using ElveRo;

namespace TorneVex.MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InboxPage : ContentPage
    {
        /// <summary>
        /// The same instance as the page's BindingContext; every message and button handler updates
        /// the list through this field, so the two must stay the same object.
        /// </summary>
        InboxViewModel viewModel;

        public InboxPage()
        {
            InitializeComponent();

            this.BindingContext = viewModel = new InboxViewModel();

            // The mail card and the task rows are built in code (LoadDataTemplate and the task
            // templates); the selector in the page's resources picks a row by the task's state.
            var taskTemplates = (MailTaskDataTemplateSelector)Resources["MailTaskDataTemplateSelector"];
            // Every template is set here in the constructor, before the collection view shows any
            // row.
            taskTemplates.RequestedTemplate = CreateCancelableTaskTemplate();
            taskTemplates.AcceptedTemplate = CreateProcessingTaskTemplate();
            taskTemplates.CompletedTemplate = new DataTemplate(CreateMailTaskView);
            // The Func overload of DataTemplate calls LoadDataTemplate to build a new view for
            // each row that is realized.
            collectionViewMailItems.ItemTemplate = new DataTemplate(LoadDataTemplate);

            // This page also sends "goFolder" itself from OnTaskNameTapped, so that tap comes back
            // through PageFolderUpdated.
            MessagingCenter.Subscribe<ContentPage, FolderViewModel>(this, "goFolder", PageFolderUpdated);
            // Fetches a fresh copy of one mail item by id; if the response is not OK, the list
            // keeps the item it already has.
            MessagingCenter.Subscribe<ContentPage, Guid>(this, "refreshItem", async (ContentPage sender, Guid mailId) =>
            {
                var response = await ElveRo.MobileClient.GetMailItem(mailId);
                if (response.OK)
                { 
                    var mail = response.Content;

                    //replace this item if it's here so it has new info
                    viewModel.RefreshItem(mail);
                }
            });
            // Only clears the shipment flag on items already loaded in the list; an id with no
            // loaded item is skipped, and only the first item with a matching ID is changed.
            MessagingCenter.Subscribe<ContentPage, IEnumerable<Guid>>(this, "removeItemsFromShipment", async (ContentPage sender, IEnumerable<Guid> Ids) =>
            {
                foreach (Guid id in Ids)
                {
                    var mail = viewModel.Items.Where(m => m.ID == id).FirstOrDefault();
                    if (mail != null)
                    {
                        mail.ShipmentSelected = false;
                    }
                }
            });
            // Button_AddToShipment_Clicked on this page sends "refreshItems" too, with the single
            // item that the server returned.
            MessagingCenter.Subscribe<ContentPage, IEnumerable<UserApiMailItem>>(this, "refreshItems", Page_RefreshItems);
            MessagingCenter.Subscribe<ContentPage>(this, "rebindItems", Page_RebindItems);
            MessagingCenter.Subscribe<ContentPage>(this, "noShipment", Page_CloseShipment);
            MessagingCenter.Subscribe<ContentPage>(this, "shipmentDeleted", Page_ShipmentDeleted);
            MessagingCenter.Subscribe<ContentPage>(this, "checkShipmentDeleted", Page_CheckShipmentDeleted);
            MessagingCenter.Subscribe<ContentPage, Guid>(this, "removeItemById", Page_MailDeleted);
            // Unlike the other subscriptions, this one uses Page rather than ContentPage as the
            // sender type.
            MessagingCenter.Subscribe<Page>(this, "inboxTabTapped", Page_InboxTabTapped);

            //send push token for this device
            try
            {
                // Nothing is sent when there is no token yet, and any exception from the push
                // plugin or the send is caught, so building the page still completes.
                if (!string.IsNullOrEmpty(Plugin.FirebasePushNotification.CrossFirebasePushNotification.Current.Token))
                { 
                    RALNELIAFirebaseNotifications.SendFCMTokenToServer(Plugin.FirebasePushNotification.CrossFirebasePushNotification.Current.Token);
                }
            }
            catch
            { }

            //if this is iOS, toast notifications don't show when app is in foreground, so do it with UserDialogs
            if (Device.RuntimePlatform == "iOS")
            {
                // The handler is attached to the plugin's shared Current instance each time an
                // InboxPage is constructed.
                Plugin.FirebasePushNotification.CrossFirebasePushNotification.Current.OnNotificationReceived += Current_OnNotificationReceived;
            }
        }

        private void Current_OnNotificationReceived(object source, Plugin.FirebasePushNotification.FirebasePushNotificationDataEventArgs e)
        {
            // The payload keys are flattened paths; a notification without "aps.alert.title" shows
            // no toast.
            if (e.Data.ContainsKey("aps.alert.title"))
            {
                UserDialogs.Instance.Toast((string)e.Data["aps.alert.title"]);
            }
        }


        /// <summary>
        /// Holds the index of the first visible row and is updated on every scroll event.
        /// </summary>
        public int ScrolledPosition;

        #region Handle List Scroll Events

        /// <summary>
        /// Each list item is cast to MailItem, so the list's source must hold only MailItem
        /// objects.
        /// </summary>
        private void MyListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            ((MailItem)e.Item).OnAppearing();
        }

        #endregion

        #region Handle Button Click Events

        private async void Button_Cancel_Clicked(object sender, EventArgs e)
        {
            MailTask task = (MailTask)((Button)sender).BindingContext;
            // The server answers with the updated mail item, not the task, which is why the result
            // goes through RefreshItem.
            var response = await ElveRo.MobileClient.CancelTask2(new TaskCancelModel() { TaskId = task.ID });
            if (response.OK)
            {
                var mail = response.Content;

                //replace this item if it's here so it has new info
                viewModel.RefreshItem(mail);

                //must also remove it from shipment if this is a Ship and it's in a shipment
                if (task.Type == TaskNameId.Forward)
	            {
                    // Only Forward tasks trigger removal from the current shipment; other task
                    // types only refresh the item.
                    Services.Shipping.RemoveFromCurrentShipment(this, mail, false);
	            }
            }
        }

        private async void Button_Request_Clicked(object sender, EventArgs e)
        {
            MailItem mail = (MailItem)((Button)sender).BindingContext;

            // The popup gets the view model as well as the mail, so it can work on the same list
            // this page shows.
            await PopupNavigation.Instance.PushAsync(new RequestTaskPopupPage(mail, viewModel));
        }

        private async void Toolbar_Folder_Clicked(object sender, EventArgs e)
        {
            // The route passes no parameters, so the mode is set in a static field before
            // navigating.
            FoldersPage.Mode = FoldersPage.Modes.Navigating;
            await Shell.Current.GoToAsync(nameof(Views.FoldersPage));
        }

        async void OnImageTapped(object sender, EventArgs e)
        {
            ImageGalleryPage.Mail = (MailItem)((Image)sender).BindingContext;
            // These are statics that outlive each visit, so the image id is cleared to stop a
            // value from an earlier open being reused.
            ImageGalleryPage.ParticularImageId = null;
            await Shell.Current.GoToAsync(nameof(Views.ImageGalleryPage));
        }

        async void Button_AddToShipment_Clicked(object sender, EventArgs e)
        {
            MailItem mail = (MailItem)((Button)sender).BindingContext;
            // A destination that needs customs, or a mail item that is a package, goes to a
            // details popup. Any other item is added directly; on OK the list is refreshed with
            // the returned mail item, the returned entry is appended to OpenShipment.Items, and
            // the phone vibrates for 100 ms.
            if (Shipping.OpenShipment.Address.RequiresCustoms || mail.isPackage)
            {
                await PopupNavigation.Instance.PushAsync(new AddToShipmentDetailsPage(mail));
            }
            else
            {
                var response = await ElveRo.MobileClient.AddToShipment(new AddToShipmentModel() { MailId = mail.ID });
                if (response.OK)
                {
                    MessagingCenter.Send<ContentPage, IEnumerable<UserApiMailItem>>(this, "refreshItems", new UserApiMailItem[] { response.Content.MailItem });

                    Shipping.OpenShipment.Items.Add(response.Content);
                    UserDialogs.Instance.Toast("Added to shipment.");
                    Vibration.Vibrate(100);
                }
            }
        }
        /// <summary>
        /// LoadingPdf stays true while the download runs and is set back to false whether or not
        /// the response is OK. The file name comes from the barcode, so barcode A123 is saved as
        /// A123.pdf in "imagesFolder".
        /// </summary>
        public async System.Threading.Tasks.Task PDF(MailItem mail)
        {
            mail.LoadingPdf = true;
            Acr.UserDialogs.UserDialogs.Instance.Toast("Loading PDF");
            var result = await MobileClient.GetDocument(mail.ID);
            if (result.OK)
            {
                await DependencyService.Get<IFileService>().SavePicture(mail.Barcode + ".pdf", result.Content, ".pdf", "imagesFolder");
            }
            mail.LoadingPdf = false;
        }
        /// <summary>
        /// Builds one action sheet option for each connected integration and one for each
        /// PDF-to-email recipient; when none exist, the sheet offers only Cancel.
        /// </summary>
        public async System.Threading.Tasks.Task SharePDF(MailItem mail)
        {
            var config = new ActionSheetConfig()
            {
                Cancel = new ActionSheetOption("Cancel"),
                Title = "Share PDF"
            };
            if (AccountService.AccountInfo.Sharing.HasBox)
            {
                config.Add("Box.com", async () => await ShareToIntegration(mail, IntegrationType.Box));
            }
            if (AccountService.AccountInfo.Sharing.HasDropbox)
            {
                config.Add("Dropbox", async () => await ShareToIntegration(mail, IntegrationType.Dropbox));
            }
            if (AccountService.AccountInfo.Sharing.HasEvernote)
            {
                config.Add("Evernote", async () => await ShareToIntegration(mail, IntegrationType.Evernote));
            }
            if (AccountService.AccountInfo.Sharing.HasGoogle)
            {
                config.Add("Google", async () => await ShareToIntegration(mail, IntegrationType.GoogleDrive));
            }
            if (AccountService.AccountInfo.Sharing.HasOneDrive)
            {
                config.Add("OneDrive", async () => await ShareToIntegration(mail, IntegrationType.OneDrive));
            }
            foreach (var pdfEmail in AccountService.AccountInfo.Sharing.PDF2EmailRecipients)
            {
                // Since C# 5 a foreach variable is scoped to one iteration, so each option's
                // lambda sends to its own address.
                config.Add(pdfEmail.EmailAddress, async () => await ShareToEmail(mail, pdfEmail.EmailAddress));
            }
            Acr.UserDialogs.UserDialogs.Instance.ActionSheet(config);
        }
        /// <summary>
        /// A toast appears only when the share succeeds; a response that is not OK shows nothing.
        /// </summary>
        async System.Threading.Tasks.Task ShareToIntegration(MailItem mail, IntegrationType integration)
        {
            var result = await MobileClient.ShareToIntegration(mail.ID, integration);
            if (result.OK)
            {
                Acr.UserDialogs.UserDialogs.Instance.Toast("Shared to " + integration.GetDescription());
            }
        }
        async System.Threading.Tasks.Task ShareToEmail(MailItem mail, string email)
        {
            var result = await MobileClient.ShareToEmail(mail.ID, email);
            if (result.OK)
            {
                Acr.UserDialogs.UserDialogs.Instance.Toast("Shared to " + email);
            }
        }
        private async void Button_ViewPdf_Clicked(object sender, EventArgs e)
        {
            MailItem mail = (MailItem)((Button)sender).BindingContext;

            // These six checks match the options that SharePDF can offer. With none of them, no
            // sheet appears and the PDF loads straight away.
            if (AccountService.AccountInfo.Sharing.HasBox || AccountService.AccountInfo.Sharing.HasDropbox || AccountService.AccountInfo.Sharing.HasEvernote || AccountService.AccountInfo.Sharing.HasGoogle || AccountService.AccountInfo.Sharing.HasOneDrive
            || AccountService.AccountInfo.Sharing.PDF2EmailRecipients.Any())
            {
                var config = new ActionSheetConfig()
                {
                    Cancel = new ActionSheetOption("Cancel"),
                    Title = "PDF"
                };
                config.Add("View", async () => await PDF(mail));
                config.Add("Share", async () => await SharePDF(mail));
                Acr.UserDialogs.UserDialogs.Instance.ActionSheet(config);
            }
            else
            {
                await PDF(mail);
            }
        }
        #endregion

        #region Handle MailList Events

        async void CollectionViewMailItems_OnScrolled(object sender, ItemsViewScrolledEventArgs e)
        {
            ScrolledPosition = e.FirstVisibleItemIndex;
            // More items load when the last visible row is the last loaded item. For example, with
            // 20 items loaded, a last visible index of 19 calls LoadMore if CanLoadMore is true.
            if (e.LastVisibleItemIndex == viewModel.Items.Count() - 1 && viewModel.CanLoadMore)
            {
                await viewModel.LoadMore();
            }
        }

        #endregion

        #region Handle Ship Now
        async void Button_ShipNow_Click(object sender, EventArgs e)
        {
            await Shell.Current.GoToAsync(nameof(Views.CurrentShipmentPage));
        }
        void OnTaskNameTapped(object sender, EventArgs e)
        {
            // The sender is the StackLayout in the task row, and its BindingContext is the
            // MailTask.
            var task = (MailTask)((StackLayout)sender).BindingContext;

            // Only Hold tasks react to the tap, by opening the Holds folder through the "goFolder"
            // message.
            if (task.Type == TaskNameId.Hold)
            {
                MessagingCenter.Send<ContentPage, FolderViewModel>(this, "goFolder", new FolderViewModel() { Name = "Holds", FolderType = FolderViewModel.FolderTypes.Holds });
            }
        }
        private void collectionViewMailItems_SizeChanged(object sender, EventArgs e)
        {
            //work around the collection view shrinking to almost nothing on iOS when changing 
            //tab from Check to Mail on new Check page.
            if (collectionViewMailItems.Height < DeviceDisplay.MainDisplayInfo.Height / 4 - 80)
            {
                this.InvalidateMeasure();
                ForceLayout();
            }
        }
        #endregion

        #region Handle Check Ship Now
        async void Button_CheckShipNow_Click(object sender, EventArgs e)
        {
            await Shell.Current.GoToAsync(nameof(Views.ChecksCurrentShipmentPage));
        }
        #endregion
    }
}
