/*
 * Drives the signed-in app through its inbox work the way a user would, then checks both the
 * screen and the fake server's mailbox. Each test starts from SignIn, which clears the static
 * inbox and folder state and waits for the first page of mail cards. Small helpers find a card by
 * its barcode, read its text on the main thread and tap the buttons inside it. Answers to prompts
 * and action sheets are queued with app.Answer before the tap that opens them. Results are checked
 * against app.Box, the server's copy of the mail, folders, task notes and shares.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using TorneVex.MobileApp.Services;
using TorneVex.MobileApp.ViewModels;
using TorneVex.MobileApp.Views;
using TorneVex.Models;
using TorneVex.Models.Api;
using Xamarin.Forms;
using Xunit;

namespace TorneVex.Tests
{
    // The inbox jobs as the user does them: the mail cards on InboxPage, FoldersPage, the Request Action popup,
    // the image gallery, the scan PDF and the package return, against the seeded mailbox of the password account.
    [Collection(AppHarness.Collection)]
    public class InboxJobTests
    {
        /// <summary>
        /// Looks the item up in the server's mailbox, not in the app. It gives null when no item
        /// has that barcode and throws if two do.
        /// </summary>
        static UserApiMailItem Mail(AppHarness app, string barcode) => app.Box.Mail.SingleOrDefault(m => m.Barcode == barcode);

        /// <summary>
        /// setUp runs against the server mailbox before sign-in, so a test can seed state such as
        /// an open shipment that the app must load at start.
        /// </summary>
        static async Task<AppHarness> SignIn(Action<ApiServer.Mailbox> setUp = null)
        {
            // What a fresh start of the app clears: the folder shown and the folders read before.
            InboxViewModel.CurrentFolder = Guid.Empty;
            InboxViewModel.CurrentFolderType = FolderViewModel.FolderTypes.Inbox;
            FoldersViewModel.SavedFolders = null;
            var app = await AppHarness.SignInAsync(setUp);
            // Sign-in counts as done only once a full first page of cards is on screen, so later
            // lookups by barcode find their cards.
            await app.WaitUntil(() => Cards().Count() == ApiServer.Mailbox.PageSize);
            return app;
        }

        // The mail cards the inbox list shows (read on the main thread).
        static IEnumerable<View> Cards() => AppHarness.Shown<View>()
            .Where(v => v.Parent is CollectionView list && list.StyleId == "collectionViewMailItems");

        /// <summary>
        /// Reads each shown card's barcode from its bound MailItem, in list order, so folder
        /// contents can be compared as sequences.
        /// </summary>
        static List<string> Barcodes() => Cards().Select(c => ((MailItem)c.BindingContext).Barcode).ToList();

        /// <summary>
        /// The check also needs the inbox to be the current page, so a card missing during a page
        /// change is not taken for a removed one.
        /// </summary>
        static bool Gone(string barcode) => Phone.Handset.CurrentPage is InboxPage && Card(barcode) == null;

        static View Card(string barcode) => Cards().SingleOrDefault(c => ((MailItem)c.BindingContext).Barcode == barcode);

        /// <summary>
        /// Filters every shown element of type T, optionally by text, down to those inside the
        /// card. When no card has that barcode, nothing matches.
        /// </summary>
        static IEnumerable<T> InCard<T>(string barcode, string text = null) where T : Element
        {
            // Card is read once, so the walk below compares every element against the same view.
            var card = Card(barcode);
            return AppHarness.Shown<T>(text).Where(e => Within(e, card));
        }

        static bool Within(Element e, Element card)
        {
            // Walks up the parent chain from the element. It stops at the root's null parent, so a
            // null card is never matched.
            for (; e != null; e = e.Parent)
                if (e == card)
                    return true;
            return false;
        }

        // What a card shows: its labels and buttons, without the icon glyphs.
        static List<string> CardText(string barcode) => InCard<View>(barcode)
            .Select(e => e is Label l ? l.Text : e is Button b ? "[" + b.Text + "]" : null)
            .Where(t => t != null && t.Length > 1).ToList();

        /// <summary>
        /// The visual tree is read on the main thread, and the result comes back to the test's
        /// thread.
        /// </summary>
        static Task<List<string>> Shows(AppHarness app, string barcode) => app.OnMain(() => CardText(barcode));

        /// <summary>
        /// First throws when the card has no button with that text, so a missing button fails the
        /// test right here.
        /// </summary>
        static async Task TapInCard(AppHarness app, string barcode, string buttonText) =>
            await app.Tap(await app.OnMain(() => InCard<Button>(barcode, buttonText).First()));

        // Opens Request Action on the card and picks the task, answering the dialogs that follow with answers.
        static async Task Request(AppHarness app, string barcode, string task, params string[] answers)
        {
            // The answers are queued before the task is tapped, because the confirmation or notes
            // dialogs open during that tap.
            await TapInCard(app, barcode, "Request Action");
            await app.WaitForPage<RequestTaskPopupPage>();
            app.Answer(answers);
            await app.Tap(task);
        }

        static async Task OpenFolder(AppHarness app, string name)
        {
            // The first toolbar item of the current page opens the folder list.
            await app.Tap(await app.OnMain(() => Shell.Current.CurrentPage.ToolbarItems[0]));
            await app.WaitForPage<FoldersPage>();
            await app.Tap(name);
            await app.WaitForPage<InboxPage>();
            // Waiting for the page alone is not enough. The inbox page can appear before its title
            // switches to the chosen folder, and barcode checks made earlier would read the old
            // folder.
            await app.WaitUntil(() => Shell.Current.CurrentPage.Title == name);
        }

        [Fact]
        public async Task InboxList_ShowsEachCard_RefreshesOnPull_AndLoadsTheNextPageAtTheEnd()
        {
            await using var app = await SignIn();

            // Skip(4) in the checks below drops the received and shred-date labels, which every
            // card shows first, and keeps the task part of the card.
            var first = Mail(app, "EN4410001");
            Assert.Equal(new[] { "Received", first.CreateDate.ToString("d"), "Shreds", first.ExpireDate.ToString("d"), "[Request Action]" }, await Shows(app, "EN4410001"));
            Assert.Equal(new[] { "Open and Scan", "[Cancel]", "[Request Action]" }, (await Shows(app, "EN4410014")).Skip(4));
            Assert.Contains("Processing...", await Shows(app, "EN4410015"));
            Assert.Equal(new[] { "Open and Scan", "[View]" }, (await Shows(app, "EN4410002")).Skip(4).Take(2));
            // The card's thumbnail source is filled in after the card appears, so the test waits
            // for it.
            await app.WaitUntil(() => InCard<Image>("EN4410001").Single().Source != null);

            // The item is removed on the server only. The card goes away only if the refresh
            // really reads the mailbox again.
            Mail(app, "EN4410001").deleted = true;
            var refresh = await app.Find<RefreshView>();
            // This sets IsRefreshing the way a pull gesture's renderer does, so the page's refresh
            // handler runs as it would on a device.
            await app.OnMain(() => { ((IElementController)refresh).SetValueFromRenderer(RefreshView.IsRefreshingProperty, true); return true; });
            await app.WaitUntil(() => !refresh.IsRefreshing && Cards().Count() == 10 && Card("EN4410001") == null);

            var list = await app.Find<CollectionView>("collectionViewMailItems");
            var loading = await app.OnMain(() =>
            {
                // A scroll report that ends at index 9 reaches the end of the ten loaded cards and
                // starts the next page. The loading label is checked inside the same main-thread
                // call, before that load can finish.
                list.SendScrolled(new ItemsViewScrolledEventArgs { FirstVisibleItemIndex = 6, LastVisibleItemIndex = 9 });
                return AppHarness.Shown<Label>("Loading more mail...").Any();
            });
            Assert.True(loading);
            await app.WaitUntil(() => Cards().Count() == 15 && !AppHarness.Shown<Label>("Loading more mail...").Any());
            // After 15 items the mailbox has nothing more, and the view model must stop offering
            // further pages.
            Assert.False(((InboxViewModel)list.BindingContext).CanLoadMore);
        }

        [Fact]
        public async Task Folders_ShowAFoldersItemsUnderItsName_AndReTappingTheInboxTabScrollsUpThenReturns()
        {
            await using var app = await SignIn();

            await app.Tap(await app.OnMain(() => Shell.Current.CurrentPage.ToolbarItems[0]));
            await app.WaitForPage<FoldersPage>();
            await app.WaitForText("Taxes");
            // Entries of one character (icon glyphs) and the page title are filtered out, leaving
            // only the folder names in their shown order.
            Assert.Equal(new[] { "Inbox", "Holds", "Deleted", "Bills", "Utilities", "Taxes" },
                (await app.Texts()).Where(t => t.Length > 1 && t != "Folders"));
            await app.Tap("Bills");
            await app.WaitForPage<InboxPage>();
            await app.WaitUntil(() => Shell.Current.CurrentPage.Title == "Bills" && Barcodes().SequenceEqual(new[] { "EN4410011", "EN4410012" }));

            // As the list's renderer does, a scroll request moves the list and reports where it is.
            var list = await app.Find<CollectionView>("collectionViewMailItems");
            await app.OnMain(() =>
            {
                // No renderer runs in the tests. This handler answers each scroll request with a
                // scroll report at the requested index, as a renderer would.
                list.ScrollToRequested += (s, e) => list.SendScrolled(new ItemsViewScrolledEventArgs { FirstVisibleItemIndex = e.Index });
                // The list starts one item down, so ScrolledPosition is not zero and the first tab
                // tap has something to scroll back.
                list.SendScrolled(new ItemsViewScrolledEventArgs { FirstVisibleItemIndex = 1, LastVisibleItemIndex = 1 });
                return true;
            });
            // The first tap on the Inbox tab while scrolled only scrolls to the top and stays in
            // Bills, which the next two lines check. The second tap then returns to the Inbox.
            await app.TapTab("Inbox");
            await app.WaitUntil(() => ((InboxPage)Shell.Current.CurrentPage).ScrolledPosition == 0);
            Assert.Equal("Bills", await app.OnMain(() => Shell.Current.CurrentPage.Title));
            await app.TapTab("Inbox");
            await app.WaitUntil(() => Shell.Current.CurrentPage.Title == "Inbox" && Cards().Count() == 10);

            await OpenFolder(app, "Holds");
            await app.WaitUntil(() => Barcodes().SequenceEqual(new[] { "EN4410007", "PK4410008" }));
            await OpenFolder(app, "Deleted");
            await app.WaitUntil(() => Barcodes().SequenceEqual(new[] { "EN4410009", "PK4410010" }));
            await OpenFolder(app, "Inbox");

            // The name of a Hold task leads to the Holds folder.
            await app.WaitUntil(() => InCard<Label>("EN4410007", "Hold").Any());
            // The task label on a card can be tapped, and a Hold label opens the Holds folder.
            await app.Tap(await app.OnMain(() => InCard<Label>("EN4410007", "Hold").First()));
            await app.WaitUntil(() => Shell.Current.CurrentPage.Title == "Holds" && Barcodes().SequenceEqual(new[] { "EN4410007", "PK4410008" }));
        }

        [Fact]
        public void AMailItemCell_ShowsItsAgeAndLocation_OnceItIsBound()
        {
            // Age and Location are set before any binding context exists. The cell is expected to
            // push them into its labels once a context, here a bare object, is bound.
            var cell = new MailItemCell { Age = 3, Location = "Springfield" };

            cell.BindingContext = new object();

            Assert.Equal(new[] { "3", "Springfield" }, ((Layout<View>)cell.View).Children.Select(v => ((Label)v).Text));
        }

        [Fact]
        public async Task Folders_AreCreatedRenamedAndDeleted_OnTheListAndTheServer()
        {
            await using var app = await SignIn();
            await app.Tap(await app.OnMain(() => Shell.Current.CurrentPage.ToolbarItems[0]));
            var page = await app.WaitForPage<FoldersPage>();
            await app.WaitForText("Taxes");

            // The name is queued as the prompt's answer before the create toolbar item is tapped.
            app.Answer("Receipts");
            await app.Tap(await app.OnMain(() => page.ToolbarItems[0]));
            await app.WaitForText("Receipts");
            await app.WaitForOutput("[Toast] 'Receipts' folder created.");
            Assert.Contains(app.Box.Folders, f => f.Name == "Receipts");

            app.Answer("Invoices");
            // Swipe item 1 renames the row, and the queued answer is used as the new name.
            await app.Tap(await app.OnMain(() => RowAction("Receipts", 1)));
            await app.WaitForText("Invoices");
            Assert.Contains(app.Box.Folders, f => f.Name == "Invoices");

            app.Answer("yes");
            await app.Tap(await app.OnMain(() => RowAction("Invoices", 0)));
            await app.WaitUntil(() => !AppHarness.Shown<Label>("Invoices").Any());
            Assert.DoesNotContain(app.Box.Folders, f => f.Name == "Invoices");
            // The server holds only Bills and Taxes at the end, so both the created folder and the
            // rename of it are gone. Utilities, which the page shows, is not in this list.
            Assert.Equal(new[] { "Bills", "Taxes" }, app.Box.Folders.Select(f => f.Name));
        }

        [Fact]
        public async Task Folders_DeletingAFolderTakesItsSubfoldersOffTheList()
        {
            await using var app = await SignIn();
            await app.Tap(await app.OnMain(() => Shell.Current.CurrentPage.ToolbarItems[0]));
            await app.WaitForPage<FoldersPage>();
            await app.WaitForText("Utilities");

            app.Answer("yes");
            // Bills is the folder shown with Utilities beneath it, and deleting Bills is expected
            // to remove both rows.
            await app.Tap(await app.OnMain(() => RowAction("Bills", 0)));
            await app.WaitForOutput("Bills deleted");
            await app.WaitUntil(() => !AppHarness.Shown<Label>("Bills").Any());
            Assert.Equal(new[] { "Inbox", "Holds", "Deleted", "Taxes" }, (await app.Texts()).Where(t => t.Length > 1 && t != "Folders"));

            // Leaving and reopening the folder list checks that the removed subfolder does not
            // come back when the list is shown again.
            await app.Back();
            await app.WaitForPage<InboxPage>();
            await app.Tap(await app.OnMain(() => Shell.Current.CurrentPage.ToolbarItems[0]));
            await app.WaitForPage<FoldersPage>();
            await app.WaitForText("Taxes");
            Assert.Equal(new[] { "Inbox", "Holds", "Deleted", "Taxes" }, (await app.Texts()).Where(t => t.Length > 1 && t != "Folders"));
        }

        // The swipe action (0: delete, 1: rename) of a folder row.
        static Element RowAction(string folder, int index) => (Element)AppHarness.Shown<SwipeView>()
            .Single(s => ((FolderViewModel)s.BindingContext).Name == folder).RightItems[index];

        [Fact]
        public async Task Folders_AnEmptyOrCancelledName_ChangesNothing_AndTheFixedListsCannotBeSwiped()
        {
            await using var app = await SignIn();
            await app.Tap(await app.OnMain(() => Shell.Current.CurrentPage.ToolbarItems[0]));
            var page = await app.WaitForPage<FoldersPage>();
            await app.WaitForText("Taxes");

            // An empty name for create and for rename, then "no" to the delete confirmation, all
            // count as cancelling.
            app.Answer("");
            await app.Tap(await app.OnMain(() => page.ToolbarItems[0]));
            app.Answer("");
            await app.Tap(await app.OnMain(() => RowAction("Taxes", 1)));
            app.Answer("no");
            await app.Tap(await app.OnMain(() => RowAction("Taxes", 0)));

            // The delete confirmation is the last of the three dialogs, so its text in the output
            // shows all three have been answered before the checks run.
            await app.WaitUntil(() => app.Output.Contains("Are you sure you want to delete this folder?"));
            Assert.Equal(new[] { "Bills", "Taxes" }, app.Box.Folders.Select(f => f.Name));
            Assert.DoesNotContain("folder created", app.Output);
            Assert.DoesNotContain("renamed", app.Output);
            Assert.DoesNotContain("deleted", app.Output);
            // Rows in shown order: the three fixed lists (Inbox, Holds, Deleted) cannot be swiped,
            // while Bills, Utilities and Taxes can.
            Assert.Equal(new[] { false, false, false, true, true, true },
                await app.OnMain(() => AppHarness.Shown<SwipeView>().Select(s => s.IsEnabled).ToList()));
        }

        [Fact]
        public async Task RequestAction_ListsTheItemsTasks_AndASimpleTaskShowsOnTheCard()
        {
            await using var app = await SignIn();
            await TapInCard(app, "EN4410001", "Request Action");
            await app.WaitForPage<RequestTaskPopupPage>();
            // These are the tasks offered for EN4410001. Entries of one character are dropped as
            // icon glyphs.
            Assert.Equal(new[] { "Open and Scan", "Open, Scan and Shred", "Quick Scan", "Flex Scan", "Forward", "Return", "Shred",
                "Shred & Delete", "Junk Mail", "Hold", "Delete", "Move to Folder" }, (await app.Texts()).Where(t => t.Length > 1));

            // Hold asks for confirmation, and "yes" is queued before the task is tapped.
            app.Answer("yes");
            await app.Tap("Hold");

            await app.WaitForPage<InboxPage>();
            await app.WaitUntil(() => CardText("EN4410001").Contains("Hold"));
            Assert.Contains("[Cancel]", await Shows(app, "EN4410001"));
            Assert.Equal(TaskNameId.Hold, Mail(app, "EN4410001").Tasks.Single().Type);
        }

        [Fact]
        public async Task RequestAction_TasksWithNotesAndRescan_ReachTheirOwnRequests()
        {
            await using var app = await SignIn();

            // The queued text is the answer to the notes prompt, and the server stores it against
            // the new task's ID.
            await Request(app, "PK4410005", "Describe Contents", "Is it the blue vase?");
            await app.WaitUntil(() => CardText("PK4410005").Contains("Describe Contents"));
            var task = Mail(app, "PK4410005").Tasks.Single();
            Assert.Equal(TaskNameId.DescribeContents, task.Type);
            Assert.Equal("Is it the blue vase?", app.Box.TaskNotes[task.ID]);

            // For Rescan the answer is only a confirmation. The stored note still starts with a
            // fixed sentence, so the check uses StartsWith rather than Equal.
            await Request(app, "EN4410002", "Rescan", "yes");
            await app.WaitUntil(() => CardText("EN4410002").Contains("Rescan"));
            task = Mail(app, "EN4410002").Tasks.Single(t => t.Type == TaskNameId.Rescan);
            Assert.StartsWith("Contains a credit card.", app.Box.TaskNotes[task.ID]);
        }

        [Fact]
        public async Task RequestAction_DeclinedConfirmationOrCancelledNotes_SendNothing()
        {
            await using var app = await SignIn();

            // An empty notes answer counts as cancelling. The popup closes, and the item keeps no
            // task.
            await Request(app, "PK4410006", "Describe Contents", "");
            await app.WaitForPage<InboxPage>();
            await app.WaitForOutput("Please include any notes below.");
            Assert.Empty(Mail(app, "PK4410006").Tasks);

            // Declining the shred confirmation leaves the popup open. The next checks rely on
            // that: the Shred label is still shown and Cancel must be tapped to close it.
            await Request(app, "EN4410003", "Shred", "no");

            await app.WaitForOutput("Are you sure you want to shred this mail item?");
            await app.Find<Label>("Shred");
            Assert.IsType<RequestTaskPopupPage>(await app.OnMain(() => Phone.Handset.CurrentPage));
            Assert.DoesNotContain(Mail(app, "EN4410003").Tasks, t => t.Type == TaskNameId.Shred);
            await app.Tap("Cancel");
            await app.WaitForPage<InboxPage>();
        }

        [Fact]
        public async Task RequestAction_DeleteRemovesTheCard_UndeleteRestoresIt_AndMoveFilesItInAFolder()
        {
            await using var app = await SignIn();

            // Delete asks nothing, so no answers are queued.
            await Request(app, "EN4410001", "Delete");
            await app.WaitUntil(() => Gone("EN4410001"));
            Assert.True(Mail(app, "EN4410001").deleted);

            await OpenFolder(app, "Deleted");
            await app.WaitUntil(() => Card("EN4410001") != null);
            // Undelete is offered in the Deleted folder. Restoring the item removes its card from
            // that folder's list.
            await Request(app, "EN4410001", "Undelete");
            await app.WaitUntil(() => Gone("EN4410001"));
            Assert.False(Mail(app, "EN4410001").deleted);

            await OpenFolder(app, "Inbox");
            await app.WaitUntil(() => Card("EN4410001") != null);
            await Request(app, "EN4410001", "Move to Folder");
            await app.WaitForPage<FoldersPage>();
            // The folder list opened for a move does not offer Holds.
            Assert.False(await app.OnMain(() => AppHarness.Shown<Label>("Holds").Any()));
            await app.Tap("Taxes");
            await app.WaitForPage<InboxPage>();
            await app.WaitForOutput("[Toast] Item moved to Taxes");
            await app.WaitUntil(() => Gone("EN4410001"));
            // The move is checked on the server by the folder's id, not only by the toast.
            Assert.Equal(app.Box.Folders.Single(f => f.Name == "Taxes").id, Mail(app, "EN4410001").FolderId);
        }

        [Fact]
        public async Task RequestAction_ForwardDepositAndPackageReturn_OpenTheirPages_AndAnEnvelopeReturnIsRequested()
        {
            await using var app = await SignIn();

            await TapInCard(app, "EN4410001", "Request Action");
            await app.WaitForPage<RequestTaskPopupPage>();
            // Forward and Check Deposit open their own request pages without a dialog, so TapTask
            // is used with no queued answers.
            await app.TapTask("Forward");
            await app.WaitForPage<ForwardingRequestPage>();
            await app.Back();
            await app.WaitForPage<InboxPage>();

            await TapInCard(app, "EN4410004", "Request Action");
            await app.WaitForPage<RequestTaskPopupPage>();
            await app.TapTask("Check Deposit");
            await app.WaitForPage<CheckImagesRequestPage>();
            await app.Back();
            await app.WaitForPage<InboxPage>();

            // Return on a package (barcode PK) opens the return page after confirmation.
            await Request(app, "PK4410005", "Return", "yes");
            await app.WaitForPage<PackageReturnPage>();
            Assert.Equal("PK4410005", PackageReturnPage.Mail.Barcode);
            await app.Back();
            await app.WaitForPage<InboxPage>();
            // Going back without submitting must leave the package without a task.
            Assert.Empty(Mail(app, "PK4410005").Tasks);

            // Return on an envelope is requested at once, with no dialog and no page.
            await Request(app, "EN4410003", "Return");
            await app.WaitUntil(() => CardText("EN4410003").Contains("Return"));
            Assert.Contains(Mail(app, "EN4410003").Tasks, t => t.Type == TaskNameId.Return);
        }

        [Fact]
        public async Task CancelTask_RemovesItFromTheCard_AndCancellingAShipTaskTakesTheItemOutOfTheOpenShipment()
        {
            // The open shipment is created on the server before sign-in, forwarding EN4410001. The
            // app must therefore read it at start and show the shipment banner and the Add to
            // Shipment buttons.
            await using var app = await SignIn(box => box.CreateShipment(new CreateShipmentModel
            {
                MailId = box.Mail.Single(m => m.Barcode == "EN4410001").ID,
                AddressId = Guid.Parse("ad000000-0000-0000-0000-000000000001"),
                ForwardingOptionId = Guid.Parse("c0000000-0000-0000-0000-000000000002")
            }));

            // This cancels the Open and Scan task of an item that is not part of the shipment, as
            // a first, plain case.
            await TapInCard(app, "EN4410014", "Cancel");
            await app.WaitUntil(() => !CardText("EN4410014").Contains("Open and Scan"));
            Assert.Empty(Mail(app, "EN4410014").Tasks);

            await app.WaitForText("You have an outstanding shipment request.");
            Assert.Contains("[Add to Shipment]", await Shows(app, "EN4410003"));
            // The forward task sits where Skip(4) lands on the card, right after the shred-date
            // labels.
            Assert.Equal(new[] { "Forward", "[Cancel]" }, (await Shows(app, "EN4410001")).Skip(4).Take(2));
            await TapInCard(app, "EN4410001", "Cancel");

            await app.WaitUntil(() => !CardText("EN4410001").Contains("Forward"));
            await app.WaitUntil(() => !AppHarness.Shown<Label>("You have an outstanding shipment request.").Any());
            // Cancelling the only shipped item clears the open shipment in the app's Shipping
            // state and on the server. The banner and Add to Shipment then go away.
            Assert.Null(Shipping.OpenShipment);
            Assert.Null(app.Box.OpenShipment);
            Assert.DoesNotContain("[Add to Shipment]", await Shows(app, "EN4410003"));
        }

        [Fact]
        public async Task Images_TheGalleryShowsEveryImageEnvelopeFirst_AndSavesTheImageAndThePdf()
        {
            await using var app = await SignIn();
            var mail = Mail(app, "EN4410002");

            await app.Tap(await app.OnMain(() => InCard<Image>("EN4410002").Single()));
            var gallery = await app.WaitForPage<ImageGalleryPage>();
            var images = (ImageGalleryViewModel)gallery.BindingContext;
            await app.WaitUntil(() => !images.IsBusy);
            Assert.Equal("EN4410002", gallery.Title);
            // OrderBy on !isEnvelope puts envelope images first, since false sorts before true,
            // and ThenBy keeps each group in its Order.
            Assert.Equal(mail.MailImages.OrderBy(i => !i.isEnvelope).ThenBy(i => i.Order).Select(i => i.ID), images.ImageSources.Select(i => i.Id));
            Assert.True(mail.MailImages.First(i => i.ID == images.ImageSources[0].Id).isEnvelope);
            Assert.Same(images.ImageSources[0], images.SelectedImage);
            Assert.Equal(3, (await app.FindAll<Frame>()).Count); // the thumbnails

            // Toolbar item 1 saves the shown image. The file name is the barcode plus _0, and the
            // bytes must equal the server's stored file.
            await app.Tap(await app.OnMain(() => gallery.ToolbarItems[1]));
            await app.WaitForOutput("[Toast] Saved EN4410002_0.jpg");
            var folder = Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "imagesFolder");
            Assert.Equal(ApiServer.Store.File(app.Box.ImageFiles[images.ImageSources[0].Id]), File.ReadAllBytes(Path.Combine(folder, "EN4410002_0.jpg")));

            // Toolbar item 0 saves the scan PDF to the same folder and hands it to the launcher.
            // The file must equal the server's document for the item.
            await app.Tap(await app.OnMain(() => gallery.ToolbarItems[0]));
            await app.WaitForOutput("[Launcher] " + Path.Combine(folder, "EN4410002.pdf"));
            Assert.Equal(app.Box.Document(mail.ID), File.ReadAllBytes(Path.Combine(folder, "EN4410002.pdf")));
        }

        [Fact]
        public async Task ScanPdf_ViewSavesAndOpensIt_AndShareSendsItToTheChosenRecipientOrIntegration()
        {
            await using var app = await SignIn();
            var mail = Mail(app, "EN4410002");

            // "View" answers the action sheet that View opens when share targets exist. The PDF is
            // then saved and launched.
            app.Answer("View");
            await TapInCard(app, "EN4410002", "View");
            var file = Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "imagesFolder", "EN4410002.pdf");
            await app.WaitForOutput("[Launcher] " + file);
            Assert.Equal(app.Box.Document(mail.ID), File.ReadAllBytes(file));

            // The second answer picks a recipient from the share sheet. The output check below
            // shows the sheet lists integrations first, then email recipients, numbered from 1.
            app.Answer("Share", "accountant@example.com");
            await TapInCard(app, "EN4410002", "View");
            await app.WaitForOutput("[Toast] Shared to accountant@example.com");
            Assert.Contains("  1. Dropbox\n  2. Google\n  3. accountant@example.com\n", app.Output.Replace("\r", ""));

            app.Answer("Share", "Dropbox");
            await TapInCard(app, "EN4410002", "View");
            await app.WaitForOutput("[Toast] Shared to Dropbox");
            // The server records each share as the item ID and its target, in the order sent.
            Assert.Equal(new[] { mail.ID + " to accountant@example.com", mail.ID + " to Dropbox" }, app.Box.Shared);
        }

        [Fact]
        public async Task ScanPdf_WithNothingToShareTo_ViewOpensItWithoutAMenu()
        {
            await using var app = await SignIn(box =>
            {
                // With no recipients and no integrations, View has no menu to offer.
                box.Sharing.PDF2EmailRecipients.Clear();
                box.Sharing.HasDropbox = box.Sharing.HasGoogle = false;
            });

            await TapInCard(app, "EN4410002", "View");

            await app.WaitForOutput("[Launcher] " + Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "imagesFolder", "EN4410002.pdf"));
            // The output has no action sheet at all, so the PDF opened straight away.
            Assert.DoesNotContain("[ActionSheet]", app.Output);
        }

        [Fact]
        public async Task PackageReturn_ALabelFromAFileIsSent_AndTheCardShowsTheReturn()
        {
            await using var app = await SignIn();
            await Request(app, "PK4410005", "Return", "yes");
            await app.WaitForPage<PackageReturnPage>();

            var label = Path.Combine(AppContext.BaseDirectory, "label.pdf");
            // The label file is written where the picker answer can point to it. The queued path
            // is returned by the file picker, which the glyph button opens.
            File.WriteAllBytes(label, ApiServer.Store.File("label.pdf"));
            app.Answer(label);
            await app.Tap("\uf07c");
            await app.WaitForText("label.pdf");
            await app.Tap("Submit return");

            await app.WaitForPage<InboxPage>();
            await app.WaitForOutput("[Toast] Return requested.");
            await app.WaitUntil(() => CardText("PK4410005").Contains("Return"));
            var task = Mail(app, "PK4410005").Tasks.Single();
            Assert.Equal(TaskNameId.Return, task.Type);
            // The server's note records the attached label's size in bytes and its type, so it
            // matches the file written above.
            Assert.Equal($"Return label: {new FileInfo(label).Length} bytes, PDF", app.Box.TaskNotes[task.ID]);
        }

        [Fact]
        public async Task PackageReturn_AnEmptyLabel_IsRefusedByTheServer_AndItsMessageShows()
        {
            await using var app = await SignIn();
            await Request(app, "PK4410005", "Return", "yes");
            await app.WaitForPage<PackageReturnPage>();

            var empty = Path.Combine(AppContext.BaseDirectory, "empty.png");
            // A zero-byte file is picked so the server refuses the request.
            File.WriteAllBytes(empty, new byte[0]);
            app.Answer(empty);
            await app.Tap("\uf07c");
            await app.Tap("Submit return");

            // The server's message appears in an alert, and the return page stays open with no
            // task created.
            await app.WaitForOutput("[Alert] Error: The request is invalid.\nAttach the return label.");
            Assert.IsType<PackageReturnPage>(await app.OnMain(() => Phone.Handset.CurrentPage));
            Assert.Empty(Mail(app, "PK4410005").Tasks);
        }
    }
}
