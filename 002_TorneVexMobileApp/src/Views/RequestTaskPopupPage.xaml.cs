/*
 * Shows a popup of the tasks that can be requested for one mail item and runs the one the user
 * taps. The selection handler asks for any confirmation the task needs, hides the list behind a
 * busy indicator, and then calls the server, prompts for notes, or navigates to another page.
 * Pages opened through Shell routes get their data from static properties that are set just before
 * navigation. When a request succeeds, the inbox view model refreshes the item from the server's
 * copy. Deletes instead broadcast a removal by ID. The popup closes once the chosen path finishes.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using ElveRo;
using TorneVex.MobileApp.ViewModels;
using Rg.Plugins.Popup.Services;
using TorneVex.Models.Api;
using TorneVex.Models;
using Xamarin.Forms.Xaml;
using Xamarin.CommunityToolkit.Extensions;
using Acr.UserDialogs;
using TorneVex.MobileApp.Models;
using Environment = System.Environment;
using TorneVex.Types.Models.Requests;
using TorneVex.Types.Models.Api;
using System.Linq;

namespace TorneVex.MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RequestTaskPopupPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// The item every task acts on. It is handed to the view model, checked for IsOversized and
        /// IsOpened, and copied onto the forwarding, check deposit and return pages before
        /// navigating to them.
        /// </summary>
        public MailItem Mail { get; set; }
        RequestableTaskViewModel viewModel;
        /// <summary>
        /// Gets the server's updated item through RefreshItem after a task request succeeds, so it
        /// must be set whenever such a request can come back OK.
        /// </summary>
        InboxViewModel InboxViewModel { get; set; }

        public RequestTaskPopupPage(MailItem mail, InboxViewModel inboxViewModel)
        {
            Mail = mail;
            InboxViewModel = inboxViewModel;

            InitializeComponent();

            // The view model is built from the same mail item and becomes the binding context, so
            // the XAML bindings resolve against it.
            BindingContext = viewModel = new RequestableTaskViewModel(Mail);
        }
        /// <summary>
        /// This and the overrides down to OnBackgroundClicked only call the base popup, so the back
        /// button and background taps keep their default behaviour.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
        protected override void OnAppearingAnimationBegin()
        {
            base.OnAppearingAnimationBegin();
        }
        protected override void OnAppearingAnimationEnd()
        {
            base.OnAppearingAnimationEnd();
        }
        protected override void OnDisappearingAnimationBegin()
        {
            base.OnDisappearingAnimationBegin();
        }
        protected override void OnDisappearingAnimationEnd()
        {
            base.OnDisappearingAnimationEnd();
        }
        protected override Task OnAppearingAnimationBeginAsync()
        {
            return base.OnAppearingAnimationBeginAsync();
        }
        protected override Task OnAppearingAnimationEndAsync()
        {
            return base.OnAppearingAnimationEndAsync();
        }
        protected override Task OnDisappearingAnimationBeginAsync()
        {
            return base.OnDisappearingAnimationBeginAsync();
        }
        protected override Task OnDisappearingAnimationEndAsync()
        {
            return base.OnDisappearingAnimationEndAsync();
        }
        protected override bool OnBackButtonPressed()
        {
            return base.OnBackButtonPressed();
        }
        protected override bool OnBackgroundClicked()
        {
            return base.OnBackgroundClicked();
        }

        void Button_Cancel_Click(object sender, EventArgs e)
        {
            // Closes the topmost popup without sending any request.
            PopupNavigation.Instance.PopAsync();
        }

        private async Task RequestSimpleTask(RequestableTask taskRequest)
        {
            // RequestTask2 is also used for scans on oversized items once the charge warning is
            // accepted. When OK is false this method returns and does nothing more.
            var response = await MobileClient.RequestTask2(taskRequest);
            if (response.OK)
                    InboxViewModel.RefreshItem(response.Content);
        }

        private async void CollectionView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionMode is Single, so the tapped entry is read from SelectedItem. This handler
            // runs once per tap, and the popup is popped at the end, so the selection is cleared
            // only when a confirmation is declined; that clearing runs this handler with no entry.
            var taskRequest = (RequestableTask)collectionView.SelectedItem;
            if (taskRequest == null)
                return;
            // Only tasks that carry a ConfirmationMessage ask first. Declining returns before any
            // UI change or request, leaving the list visible and the popup open, and the same
            // entry can be tapped again.
            if (!string.IsNullOrEmpty(taskRequest.ConfirmationMessage))
            {
                if (!await UserDialogs.Instance.ConfirmAsync(taskRequest.ConfirmationMessage,
                                                            "Are you sure?"))
                {
                    collectionView.SelectedItem = null;
                    return;
                }

            }
            // The list stays hidden and the indicator stays visible until the popup is popped at
            // the end. The postage indicator shows only for Forward.
            gridRequest.IsVisible = false;
            if (taskRequest.TaskId == TaskNameId.Forward)
                aiPostage.IsVisible = true;
            else
                aiRequesting.IsVisible = true;
            // This is assigned only in the Delete and Undelete branches, and it is read only by
            // the removal check below, which matches only those task IDs.
            ElveRoClient.Response<bool> deleted = null;
            // This check comes before the Simple branch, so an oversized item asking for a scan
            // always gets the charge warning, even if that task is marked Simple. Declining sends
            // nothing but still closes the popup below. Rescan and Describe Contents count as
            // Simple but ask for notes, so their branches come before it too.
            if (Mail.IsOversized && ((taskRequest.TaskId == TaskNameId.OpenScan) ||
                (taskRequest.TaskId == TaskNameId.ScanForContentsOnly)))
            {
                if (await UserDialogs.Instance.ConfirmAsync(
                    "Page scans count against your monthly total so we want to warn you when the number of page scans might be excessive so that you don't exceed your allotment of free page scans. There is a $0.50 per page scan charge over your limit.\r\n\r\nYou may want to consider Flex Scan instead.",
                    "This is an oversized item and may contain a lot of pages"))
                    await RequestSimpleTask(taskRequest);
            }
            else if (taskRequest.TaskId == TaskNameId.Delete)
            {
                // Delete and Undelete use their own endpoints keyed by the mail ID, not the task
                // request. The result is handled after the branch chain.
                deleted = await MobileClient.Delete(new MailRequest { MailId = taskRequest.IMail.ID });
            }
            else if (taskRequest.TaskId == TaskNameId.Undelete)
            {
                deleted = await MobileClient.Undelete(new MailRequest { MailId = taskRequest.IMail.ID });
            }
            else if (taskRequest.TaskId == TaskNameId.DescribeContents)
            {
                // Cancelling or leaving the notes empty sends nothing, and the popup still closes
                // below.
                await PromptAndRequestTaskWithNotes(taskRequest, "Request the contents of this package to be opened and described for a $5.00 fee. Please include any notes below.");
            }
            else if (taskRequest.TaskId == TaskNameId.Rescan)
            {
                // Answering Yes sends a credit card rescan with no notes. Answering No falls
                // through to the notes prompt, which sends the rescan reason instead.
                if (await UserDialogs.Instance.ConfirmAsync("Does this item contain a credit card that you want scanned?", "Credit card", "Yes", "No"))
                {
                    var response = await MobileClient.RequestRescan(new RescanRequestModel { MailId = taskRequest.IMail.ID, CreditCard = true });
                    if (response.OK)
                        InboxViewModel.RefreshItem(response.Content);
                }
                else
                {
                    await PromptAndRequestTaskWithNotes(taskRequest, "Please enter the reason why you want this item to be rescanned.");
                }
            }
            else if (taskRequest.Simple)
            {
                // Non-Simple tasks fall past this branch to the specific cases below. A task that
                // matches none of them sends nothing and just closes the popup.
                await RequestSimpleTask(taskRequest);
            }
            else if (taskRequest.TaskId == TaskNameId.Forward)
            {
               
                // Options are requested for a one-element array holding this item's ID.
                var rc = await MobileClient.GetForwardingOptions(new Guid[] { taskRequest.IMail.ID });
                if(rc.OK)
                {
                    // Shell navigation by route name passes no object, so the target page reads
                    // these static properties. They must be set before GoToAsync.
                    ForwardingRequestPage.Mail = Mail;
                    ForwardingRequestPage.Options = rc.Content;
                    // With no forwarding options the user goes to AddressesPage instead of the
                    // forwarding form.
                    if (!rc.Content.Any())
                    {
                        await Shell.Current.GoToAsync(nameof(AddressesPage));
                    }
                    else
                    {
                        await Shell.Current.GoToAsync(nameof(ForwardingRequestPage));
                    }

                }
                else
                    await MobileClient.HandleErrorResponse(rc.BadResponse);
                
             
            }
            else if (taskRequest.TaskId == TaskNameId.CheckDeposit)
            {
                // A deposit is offered only on items already opened. Otherwise the alert names the
                // scan tasks to request first, and the popup closes without a request.
                if (!Mail.IsOpened)
                {
                    await UserDialogs.Instance.AlertAsync("You need to first have your mail scanned before being able to request a check deposit." + Environment.NewLine + Environment.NewLine +
                    "Please select \"Open & Scan\", \"Flex Scan\", or \"Quick Scan\"");
                }
                else
                {
                    CheckImagesRequestPage.Mail = Mail;
                    await Shell.Current.GoToAsync(nameof(CheckImagesRequestPage));
                }
            }
            else if (taskRequest.TaskId == TaskNameId.Return)
            {
                // As with forwarding, the static Mail must be assigned before the route is opened.
                PackageReturnPage.Mail = Mail;
                await Shell.Current.GoToAsync(nameof(PackageReturnPage));
            }
            else if(taskRequest.TaskId == TaskNameId.MoveMail)
            {

                // FoldersPage reads the mail ID and the Moving mode when it is shown, so both are
                // set before navigation.
                FoldersPage.MovingMailId = taskRequest.IMail.ID;
                FoldersPage.Mode = FoldersPage.Modes.Moving;
                await Shell.Current.GoToAsync(nameof(FoldersPage));
            }
            // Delete, undelete and permanent delete remove the item from the current list by ID
            // through MessagingCenter, once the server has taken the change; a refusal shows its
            // message and the item stays.
            if ((taskRequest.TaskId == TaskNameId.Delete) ||
                taskRequest.TaskId == TaskNameId.Undelete || taskRequest.TaskId == TaskNameId.Delete
                )
            {
                // The branch chain above has set deleted for both task IDs that reach this line,
                // so it is not null here.
                if (deleted.OK)
                    MessagingCenter.Send((ContentPage)this, "removeItemById", taskRequest.IMail.ID);
                else
                    await MobileClient.HandleErrorResponse(deleted.BadResponse);
            }
            // Every path that gets past the confirmation step ends here, whether a request was
            // sent, refused, declined or replaced by navigation.
            await PopupNavigation.Instance.PopAsync();
        }

        /// <summary>
        /// Prompts for free text and sends it along with the task. Cancelling sends nothing.
        /// Pressing OK with empty text only shows an alert, and the caller still closes the popup
        /// afterwards, so the user must reopen it to try again.
        /// </summary>
        private async Task PromptAndRequestTaskWithNotes(TaskRequest request, string message)
        {
            var promptResult = await UserDialogs.Instance.PromptAsync(message);
            if (promptResult.Ok)
            {
                if (string.IsNullOrEmpty(promptResult.Text))
                    await UserDialogs.Instance.AlertAsync("You must fill in the notes field");
                else
                {
                    // On success the inbox entry is replaced with the returned item. When OK is
                    // false, nothing further happens here.
                    var response = await MobileClient.RequestTaskWithNotes2(request, promptResult.Text);
                    if (response.OK)
                        InboxViewModel.RefreshItem(response.Content);
                }
            }
        }
    }
}
