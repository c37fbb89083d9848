/*
 * Drives the app's check-deposit screens through AppHarness and then reads the mailbox state that
 * ApiServer holds to confirm what the app sent. Some tests start from the seeded mailbox. Others
 * first seed a check shipment with Deposit inside the setup callback that SignInAsync runs before
 * the app signs in. The UI helpers (MarkChecks, FillChecks, FillAccount) find and edit
 * Xamarin.Forms elements inside app.OnMain, so every element read or write happens on the main
 * thread. Every class in the AppHarness.Collection collection shares that xUnit collection, so
 * xUnit does not run their tests in parallel with each other.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using TorneVex.MobileApp.ViewModels;
using TorneVex.MobileApp.Views;
using TorneVex.Models;
using TorneVex.Models.Api;
using TorneVex.Types.Models.Requests;
using Xamarin.Forms;
using Xunit;

namespace TorneVex.Tests
{
    [Collection(AppHarness.Collection)]
    public class CheckJobTests
    {
        // Mail 03 holds the check image 06 and a page 07; mail 04 holds the check image 09; mail 02 two pages.
        static readonly Guid Mail02 = Guid.Parse("a0000000-0000-0000-0000-000000000002");
        /// <summary>
        /// Mail02 is the item whose two pages become the extra checks added to an open shipment.
        /// Mail03 is the item that most tests mark and deposit.
        /// </summary>
        static readonly Guid Mail03 = Guid.Parse("a0000000-0000-0000-0000-000000000003");
        static readonly Guid Image06 = Guid.Parse("b0000000-0000-0000-0000-000000000006");
        static readonly Guid Image09 = Guid.Parse("b0000000-0000-0000-0000-000000000009");

        // A check shipment to the first bank, its checks to the account "Checking": open with the checks
        // 1001 ($50, image 06) and 1002 ($75, image 09), or submitted with the first.
        static ApiUserCheckShipment Deposit(ApiServer.Mailbox box, bool open)
        {
            // Takes the first bank among the check options, and that bank's first carrier and
            // first option. Tests that compare the bank or carrier later read the choice back from
            // the server rather than assuming it.
            var bank = box.CheckOptions().Options.First();
            // Take keeps both checks when the shipment stays open, and only 1001 when it is
            // submitted at once. The returned shipment is the one tests read Id and Submitted
            // from.
            return box.CreateCheckShipment(new CreateCheckShipmentRequest
            {
                AddressId = bank.id,
                ForwardingOptionId = bank.Carriers[0].Options[0].id,
                CreateShipment = open,
                CheckEditModels = new[]
                {
                    new CheckEditModel { CheckImageID = Image06, CheckNumber = 1001, CheckValue = 50, UserDepositAccount = bank.id },
                    new CheckEditModel { CheckImageID = Image09, CheckNumber = 1002, CheckValue = 75, UserDepositAccount = bank.id }
                }.Take(open ? 2 : 1)
            });
        }

        // Taps the Checks tab and there the inner tab with the given title.
        static async Task ShowChecks(AppHarness app, string tab)
        {
            // The inner tabs exist only once ChecksPage is shown, so the wait between the two taps
            // keeps TapInnerTab from looking before the page is there.
            await app.TapTab("Checks");
            await app.WaitForPage<ChecksPage>();
            await app.TapInnerTab(tab);
        }

        /// <summary>
        /// Signs in with an open two-check shipment already seeded and shows its Current Shipment
        /// tab. Waiting for both editors means checks 1001 and 1002 are on screen before the caller
        /// acts. The caller owns the returned harness and disposes it with await using.
        /// </summary>
        static async Task<AppHarness> ShowOpenDeposit()
        {
            // The lambda runs against the server mailbox before sign-in, so the app loads the
            // shipment as existing data.
            var app = await AppHarness.SignInAsync(box => Deposit(box, true));
            await ShowChecks(app, "Current Shipment");
            await app.WaitUntil(() => AppHarness.Shown<CheckEditorControl>().Count() == 2);
            return app;
        }

        // Request Action > Check Deposit on the item, tick every image but the envelope, and go on.
        static async Task MarkChecks(AppHarness app, Guid mailId)
        {
            // The inbox cards load asynchronously, so this polls until a Request Action button
            // bound to this mail item is shown. Only then is the button looked up and tapped.
            await app.WaitUntil(() => AppHarness.Shown<Button>("Request Action").Any(b => (b.BindingContext as MailItem)?.ID == mailId));
            await app.Tap((await app.FindAll<Button>("Request Action")).First(b => ((MailItem)b.BindingContext).ID == mailId));
            await app.WaitForPage<RequestTaskPopupPage>();
            await app.TapTask("Check Deposit");
            var page = await app.WaitForPage<CheckImagesRequestPage>();
            // Copies the image list on the main thread, so the loop below walks a fixed snapshot
            // while selection changes the view model.
            var images = await app.OnMain(() => ((CheckImagesRequestViewModel)page.BindingContext).Images.ToList());
            // Skip(1) leaves the first image, the envelope, unticked. For Mail03 that means images
            // 06 and 07 get marked, which the first test checks through MailImages.Skip(1).
            foreach (var image in images.Skip(1))
            {
                // The page has a single CheckBox that acts on the selected image, so the image is
                // selected before the box is read or tapped.
                await app.OnMain(() => ((CheckImagesRequestViewModel)page.BindingContext).SelectedImage = image);
                // A tap toggles the box, so an image that is already ticked is left alone rather
                // than unticked.
                if (!image.IsChecked)
                    await app.Tap(await app.Find<CheckBox>());
            }
            // The go-on button is taken to be the last button shown on the page.
            await app.Tap(await app.OnMain(() => AppHarness.Shown<Button>().Last()));
        }

        // The accounts the pickers show, in their order (read on the main thread).
        static IEnumerable<string> Accounts() => AppHarness.Shown<Picker>().Select(p => ((UserDepositAccountEditor)p.SelectedItem)?.Nickname);

        /// <summary>
        /// Writes Text the way a platform renderer does when the user types. A Text binding then
        /// updates its view model as it would for real input, which a plain Text assignment on a
        /// two-way binding would also do, but this keeps the path identical.
        /// </summary>
        static void SetText(InputView input, string text) => ((IElementController)input).SetValueFromRenderer(InputView.TextProperty, text);

        // Types each check's number and value and picks its account, in the order the editors show.
        static Task FillChecks(AppHarness app, params (string Number, string Value, string Account)[] checks) => app.OnMain(() =>
        {
            // Editors and pickers are paired by position, so this relies on each editor having
            // exactly one picker and both lists being in the same order.
            var editors = AppHarness.Shown<CheckEditorControl>().ToList();
            var pickers = AppHarness.Shown<Picker>().ToList();
            // Fails at once if the page shows a different number of checks than the test means to
            // fill.
            Assert.Equal(checks.Length, editors.Count);
            for (int i = 0; i < checks.Length; i++)
            {
                SetText(editors[i].FindByName<Entry>("entryNumber"), checks[i].Number);
                SetText(editors[i].FindByName<Entry>("entryValue"), checks[i].Value);
                // If the nickname is not among the picker's items, IndexOf gives -1, and
                // SelectedIndex -1 leaves no account selected.
                pickers[i].SelectedIndex = pickers[i].Items.IndexOf(checks[i].Account);
            }
            // The result only satisfies OnMain's function signature.
            return true;
        });

        // Fills EditCheckAccountPage's entries in their order: routing, nickname, bank, account number,
        // owner, branch, address lines, city, zip, phone.
        static Task FillAccount(AppHarness app, params string[] values) => app.OnMain(() =>
        {
            // With fewer values than entries, only the first ones are overwritten.
            // AnAccountIsEdited passes just routing and nickname and keeps the rest of the saved
            // account.
            var entries = AppHarness.Shown<Entry>().ToList();
            for (int i = 0; i < values.Length; i++)
                SetText(entries[i], values[i]);
            return true;
        });

        /// <summary>
        /// Marking Mail03 ticks images 06 and 07. The deposit form then shows one editor per marked
        /// image, which is two.
        /// </summary>
        [Fact]
        public async Task MarkingCheckImagesSavesThemAndOpensTheDepositForm()
        {
            await using var app = await AppHarness.SignInAsync();
            await MarkChecks(app, Mail03);

            await app.WaitForPage<CheckDepositRequestPage>();
            // Reads the server's copy of the mail item, so the isCheck flags prove the marks were
            // saved and not only shown.
            Assert.All(app.Box.Mail.Single(m => m.ID == Mail03).MailImages.Skip(1), i => Assert.True(i.isCheck));
            Assert.Equal(2, (await app.FindAll<CheckEditorControl>()).Count);
        }

        [Fact]
        public async Task DepositNowSendsTheChecksToTheChosenBankByTheChosenCarrier()
        {
            await using var app = await AppHarness.SignInAsync();
            await MarkChecks(app, Mail03);
            var page = await app.WaitForPage<CheckDepositRequestPage>();
            // ForwardingDetails is captured once. The later WaitUntil calls read the same view
            // model object, whose SelectedAddress and SelectedCarrierOption change as the user
            // picks.
            var details = await app.OnMain(() => ((CheckDepositRequestViewModel)page.BindingContext).ForwardingDetails);

            // The bank: the one not chosen yet, from BanksPage.
            var bank = await app.OnMain(() => details.Addresses.First(a => a.id != details.SelectedAddress.id));
            // Tapping the currently chosen address text is what opens BanksPage.
            await app.Tap(await app.OnMain(() => details.SelectedAddress.Address));
            await app.WaitForPage<BanksPage>();
            await app.Tap(bank.Address);
            await app.WaitForPage<CheckDepositRequestPage>();
            // Returning to the form is not enough; the test also waits until the view model has
            // taken the new bank before going on.
            await app.WaitUntil(() => details.SelectedAddress.id == bank.id);

            // The carrier: another option than the one chosen.
            var option = await app.OnMain(() => details.CurrentOptions.First(o => o.id != details.SelectedCarrierOption.id));
            await app.Tap(await app.OnMain(() => details.SelectedCarrierOption.Description));
            await app.WaitForPage<ForwardingOptionsPage>();
            await app.Tap(option.Description);
            await app.WaitForPage<CheckDepositRequestPage>();
            await app.WaitUntil(() => details.SelectedCarrierOption.id == option.id);

            await FillChecks(app, ("4711", "125.50", "Savings"), ("4712", "80", "Checking"));
            await app.Tap("Deposit now");

            await app.WaitForOutput("Your check deposit has been submitted!");
            await app.WaitForPage<InboxPage>();
            // The seeded history already holds submitted deposit #1000, so the one this test
            // created is the shipment with any other id.
            var deposit = app.Box.CheckShipments.Single(s => s.Id != 1000);
            Assert.NotNull(deposit.Submitted);
            Assert.Equal(bank.id, deposit.Address.id);
            Assert.Equal(option.id, deposit.CarrierOptionId);
            // The typed texts are expected to arrive as decimals: "125.50" becomes 125.50m and
            // "80" becomes 80m. Each check keeps the account picked for it, in editor order.
            Assert.Equal(new[] { (4711, 125.50m, "Savings"), (4712, 80m, "Checking") },
                deposit.Items.Select(c => (c.CheckNumber, c.CheckValue, c.Account.Nickname)));
        }

        [Fact]
        public async Task AddingMoreChecksOpensACheckShipmentThatTheInboxBannerLeadsTo()
        {
            await using var app = await AppHarness.SignInAsync();
            await MarkChecks(app, Mail03);
            var page = await app.WaitForPage<CheckDepositRequestPage>();
            // The bank id is read before the checks are sent, so the open shipment's address can
            // be compared with what the form had selected.
            var bank = await app.OnMain(() => ((CheckDepositRequestViewModel)page.BindingContext).ForwardingDetails.SelectedAddress.id);
            await FillChecks(app, ("4711", "125.50", "Savings"), ("4712", "80", "Checking"));
            // Adding more checks leaves the shipment open instead of submitting it. That is why
            // open.Submitted is asserted null below.
            await app.Tap("I want to add more checks");

            await app.WaitForOutput("You have opened a check shipment");
            await app.WaitForPage<InboxPage>();
            await app.WaitForText("You have an outstanding check deposit.");
            var open = app.Box.OpenCheckShipment;
            Assert.Null(open.Submitted);
            Assert.Equal(bank, open.Address.id);
            Assert.Equal(new[] { 4711, 4712 }, open.Items.Select(c => c.CheckNumber));

            // "Deposit Now" with a capital N is the inbox banner's button. It is told apart from
            // the form's "Deposit now" by its case.
            await app.Tap("Deposit Now");
            await app.WaitForPage<ChecksCurrentShipmentPage>();
            await app.WaitUntil(() => AppHarness.Shown<CheckEditorControl>().Count() == 2);
        }

        [Fact]
        public async Task ChecksOfAnotherItemAreAddedToTheOpenCheckShipment()
        {
            // Mail02's two pages become two more editors on AddToCheckShipmentPage.
            await using var app = await AppHarness.SignInAsync(box => Deposit(box, true));
            await MarkChecks(app, Mail02);
            await app.WaitForPage<AddToCheckShipmentPage>();
            await FillChecks(app, ("2001", "10", "Checking"), ("2002", "20", "Checking"));
            await app.Tap("Add to shipment");

            await app.WaitForPage<InboxPage>();
            // The new checks are appended after the seeded 1001 and 1002, in the order they were
            // filled.
            Assert.Equal(new[] { 1001, 1002, 2001, 2002 }, app.Box.OpenCheckShipment.Items.Select(c => c.CheckNumber));
        }

        [Fact]
        public async Task TheChecksTabShowsTheOpenCheckShipment()
        {
            await using var app = await ShowOpenDeposit();
            var open = app.Box.OpenCheckShipment;

            // Texts gathers the shown texts once, and the Contains checks run against that
            // snapshot.
            var texts = await app.Texts();
            Assert.Contains(open.CarrierOption, texts);
            Assert.Contains("$" + open.EstimatedCost, texts);
            Assert.Contains(texts, t => t.Contains(open.Address.Address1));
            // The four entries read in order: number, then value, for each check. Parsing to
            // decimal makes "50" and "50.00" compare equal.
            Assert.Equal(new[] { 1001m, 50m, 1002m, 75m }, (await app.FindAll<Entry>()).Select(e => decimal.Parse(e.Text)));
            // A picker is shown its account, and an editor its image, after the checks appear.
            await app.WaitUntil(() => Accounts().SequenceEqual(new[] { "Checking", "Checking" }));
            await app.WaitUntil(() => AppHarness.Shown<CheckEditorControl>().Count(c => ((EditCheckViewModel)c.BindingContext).Image != null) == 2);
        }

        [Fact]
        public async Task UpdateChecksSavesAChangedCheck()
        {
            await using var app = await ShowOpenDeposit();
            // Edits in the first 3 seconds after the checks are shown count as the page's own.
            await Task.Delay(3100);
            await app.OnMain(() =>
            {
                // The last editor and the last picker belong to check 1002.
                var editor = AppHarness.Shown<CheckEditorControl>().Last();
                SetText(editor.FindByName<Entry>("entryValue"), "80");
                var picker = AppHarness.Shown<Picker>().Last();
                picker.SelectedIndex = picker.Items.IndexOf("Savings");
                return true;
            });
            await app.Tap("Update Checks");

            // Submit Shipment showing again is taken as the sign that the update round trip
            // finished before the server copy is read.
            await app.Find<Button>("Submit Shipment");
            var check = app.Box.OpenCheckShipment.Items.Last();
            Assert.Equal((80m, "Savings"), (check.CheckValue, check.Account.Nickname));
        }

        [Fact]
        public async Task ACheckOnTheSecondAccountKeepsItAcrossAReloadAndIsUpdatedWithIt()
        {
            // This id is the seed's Savings account, the same one AnAccountIsEdited changes.
            var savings = Guid.Parse("de000000-0000-0000-0000-000000000002");
            await using var app = await AppHarness.SignInAsync(box =>
            {
                // Check 1002 is moved to Savings on the server before sign-in. Both the id and the
                // Account object are set so the two agree.
                var check = Deposit(box, true).Items.Last();
                check.UserDepositAccount = savings;
                check.Account = box.DepositAccounts.Single(a => a.id == savings);
            });
            await ShowChecks(app, "Current Shipment");
            // Leaving for Accounts and coming back makes Current Shipment load the shipment again,
            // which is the reload the test name refers to.
            await app.TapInnerTab("Accounts");
            await app.TapInnerTab("Current Shipment");
            await app.WaitUntil(() => AppHarness.Shown<CheckEditorControl>().Count() == 2);

            // Confirms that after the reload the second picker shows Savings and has not fallen
            // back to the first account.
            await app.WaitUntil(() => Accounts().SequenceEqual(new[] { "Checking", "Savings" }));
            await Task.Delay(3100);
            // Only the value is edited. The assertion below shows that the untouched Savings
            // account survives Update Checks.
            await app.OnMain(() => { SetText(AppHarness.Shown<CheckEditorControl>().Last().FindByName<Entry>("entryValue"), "80"); return true; });
            await app.Tap("Update Checks");

            await app.Find<Button>("Submit Shipment");
            var updated = app.Box.OpenCheckShipment.Items.Last();
            Assert.Equal((80m, savings), (updated.CheckValue, updated.UserDepositAccount));
        }

        [Fact]
        public async Task SwipeDeleteRemovesOneCheckFromTheOpenShipment()
        {
            await using var app = await ShowOpenDeposit();
            // The last Delete swipe item belongs to check 1002, so only 1001 should remain.
            await app.Tap((await app.FindAll<SwipeItem>("Delete")).Last());

            await app.WaitUntil(() => AppHarness.Shown<CheckEditorControl>().Count() == 1);
            Assert.Equal(new[] { 1001 }, app.Box.OpenCheckShipment.Items.Select(c => c.CheckNumber));
        }

        [Fact]
        public async Task TheShipmentsBankAndCarrierAreChangedOnEditShipmentPage()
        {
            await using var app = await ShowOpenDeposit();
            // Tapping the carrier option's text on the checks page opens EditShipmentPage.
            await app.Tap(app.Box.OpenCheckShipment.CarrierOption);
            var page = await app.WaitForPage<EditShipmentPage>();
            // Picks any bank other than the one the page currently has selected.
            var bank = await app.OnMain(() => page._viewModel.Addresses.First(a => a.id != page._viewModel.SelectedAddress.id));
            await app.Tap(await app.OnMain(() => page._viewModel.SelectedAddress.Address));
            await app.WaitForPage<BanksPage>();
            await app.Tap(bank.Address);
            await app.WaitForPage<EditShipmentPage>();
            // The option is read after the bank change, because the expected option is whatever
            // the page holds once the new bank is set.
            var option = await app.OnMain(() => page._viewModel.SelectedCarrierOption);
            await app.Tap("Update shipment");

            await app.WaitForOutput("Shipment details updated.");
            await app.WaitForPage<ChecksPage>();
            var open = app.Box.OpenCheckShipment;
            Assert.Equal((bank.id, option.id), (open.Address.id, open.CarrierOptionId));
        }

        [Fact]
        public async Task SubmittingTheOpenShipmentClosesIt()
        {
            await using var app = await ShowOpenDeposit();
            // The id is kept so the submitted shipment can be found in CheckShipments once it is
            // no longer the open one.
            var id = app.Box.OpenCheckShipment.Id;
            await app.Tap("Submit Shipment");

            await app.WaitForOutput("Shipment submitted.");
            await app.WaitForText("You do not currently have an open shipment.");
            Assert.NotNull(app.Box.CheckShipments.Single(s => s.Id == id).Submitted);
        }

        [Fact]
        public async Task DeletingTheOpenShipmentRemovesIt()
        {
            await using var app = await ShowOpenDeposit();
            await app.Tap("\uf1f8");

            await app.WaitForOutput("Shipment deleted.");
            await app.WaitForText("You do not currently have an open shipment.");
            Assert.Null(app.Box.OpenCheckShipment);
        }

        [Fact]
        public async Task AnAccountIsAddedWithItsState()
        {
            // Waiting for a known account name ensures the list has loaded before Create account
            // is tapped.
            await using var app = await AppHarness.SignInAsync();
            await ShowChecks(app, "Accounts");
            await app.WaitForText("Second Example Credit Union");
            await app.Tap("Create account");
            await app.WaitForPage<EditCheckAccountPage>();
            // The values follow the order in FillAccount's comment. The empty string clears the
            // second address line.
            await FillAccount(app, "071000013", "Travel", "Third Bank", "55554444", "Alex Morgan", "Main Street", "9 Main Street", "", "Chicago", "60601", "3125550199");
            await app.OnMain(() =>
            {
                // The state picker is the only picker on this page. Choosing Illinois is expected
                // to store the code "IL".
                var state = AppHarness.Shown<Picker>().Single();
                state.SelectedIndex = state.Items.IndexOf("Illinois");
                return true;
            });
            await app.Tap("Add account");

            await app.WaitForOutput("Deposit account added");
            await app.WaitForPage<ChecksPage>();
            await app.WaitForText("Travel");
            var added = app.Box.DepositAccounts.Single(a => a.Nickname == "Travel");
            Assert.Equal(("Third Bank", "071000013", "IL"), (added.BankName, added.Routing, added.State));
        }

        [Fact]
        public async Task AnAccountIsEdited()
        {
            await using var app = await AppHarness.SignInAsync();
            await ShowChecks(app, "Accounts");
            // Tapping the Savings label opens that account in the editor with its saved values, so
            // its state stays IL.
            await app.Tap(await app.Find<Label>("Savings"));
            await app.WaitForPage<EditCheckAccountPage>();
            await FillAccount(app, "021000021", "Rainy day");
            await app.Tap("Save account");

            await app.WaitForOutput("Deposit account updated");
            await app.WaitForPage<ChecksPage>();
            await app.WaitForText("Rainy day");
            var edited = app.Box.DepositAccounts.Single(a => a.id == Guid.Parse("de000000-0000-0000-0000-000000000002"));
            Assert.Equal(("Rainy day", "IL", "021000021"), (edited.Nickname, edited.State, edited.Routing));
        }

        [Fact]
        public async Task AnAccountIsDeletedAfterConfirmation_ButNotOneTheOpenDepositUses()
        {
            await using var app = await AppHarness.SignInAsync(box => Deposit(box, true));
            await ShowChecks(app, "Accounts");
            await app.WaitForText("Savings");
            // Supplies the answer for the confirmation that the delete asks for. It is set again
            // before the second delete.
            app.Answer("ok");
            // Deletion of Checking is refused, because the seeded open deposit uses it.
            await app.Tap((await app.FindAll<SwipeItem>("Delete")).First(s => (s.BindingContext as UserDepositAccountViewModel)?.Nickname == "Checking"));

            await app.WaitForOutput("[Alert] Error: This account is used by your open check shipment.");
            // The refusal must not be followed by a deleted message, and the account must still be
            // listed.
            Assert.DoesNotContain("Checking deleted", app.Output);
            Assert.True(await app.OnMain(() => AppHarness.Shown<Label>("Checking").Any()));

            app.Answer("ok");
            // The last Delete swipe item is Savings, which no open check uses.
            await app.Tap((await app.FindAll<SwipeItem>("Delete")).Last());

            await app.WaitForOutput("Savings deleted");
            await app.WaitUntil(() => !AppHarness.Shown<Label>("Savings").Any());
            Assert.Equal(new[] { "Checking" }, app.Box.DepositAccounts.Select(a => a.Nickname));
        }

        [Fact]
        public async Task AFailedAccountSaveShowsTheServersMessage()
        {
            await using var app = await AppHarness.SignInAsync();
            await ShowChecks(app, "Accounts");
            await app.Tap("Create account");
            await app.WaitForPage<EditCheckAccountPage>();
            // "12-34" is a routing number the server refuses. The app has to show the server's
            // message and stay on the editor without saving.
            await FillAccount(app, "12-34", "Travel");
            await app.Tap("Add account");

            await app.WaitForOutput("The deposit account is not valid.");
            Assert.IsType<EditCheckAccountPage>(await app.OnMain(() => Phone.Handset.CurrentPage));
            Assert.DoesNotContain(app.Box.DepositAccounts, a => a.Nickname == "Travel");
        }

        [Fact]
        public async Task HistoryShowsASubmittedDepositWithItsChecksAndSavesItsLabels()
        {
            await using var app = await AppHarness.SignInAsync();
            await ShowChecks(app, "History");
            // #1000 is the seeded submitted deposit, whose check 4521 is on Checking.
            await app.Tap(await app.Find<Label>("#1000"));
            await app.WaitForPage<CheckShipmentPage>();

            var texts = await app.Texts();
            Assert.Contains("4521", texts);
            Assert.Contains("Checking", texts);
            // A submitted deposit from the seed is not offered for unsubmitting.
            Assert.DoesNotContain("Unsubmit", (await app.FindAll<Button>()).Select(b => b.Text));
            await app.Tap("Shipping Labels");
            await app.WaitForOutput("Check shipment #1000 labels.pdf");
            // The saved file's path is taken from the last output line that mentions labels.pdf,
            // with the launcher prefix stripped. Its bytes must equal the store's label.pdf.
            var path = app.Output.Split('\n').Last(l => l.Contains("labels.pdf")).Replace("[Launcher] ", "").Trim();
            Assert.Equal(ApiServer.Store.File("label.pdf"), File.ReadAllBytes(path));
        }

        [Fact]
        public async Task UnsubmitReopensASubmittedDeposit()
        {
            // The setup lambda assigns the shipment it seeds, so the test can find it by "#" + Id
            // and check its Submitted afterwards.
            ApiUserCheckShipment deposit = null;
            // Deposit with false seeds a submitted shipment holding only check 1001.
            await using var app = await AppHarness.SignInAsync(box => deposit = Deposit(box, false));
            await ShowChecks(app, "History");
            await app.Tap(await app.Find<Label>("#" + deposit.Id));
            await app.WaitForPage<CheckShipmentPage>();
            await app.Tap("Unsubmit");

            await app.WaitForPage<ChecksPage>();
            Assert.Null(deposit.Submitted);
            // The app-side Shipping service must now hold the reopened deposit as its open check
            // shipment.
            Assert.Equal(deposit.Id, TorneVex.MobileApp.Services.Shipping.OpenCheckShipment.Id);
        }

        [Fact]
        public async Task WithoutADepositAccountMarkingChecksLeadsToTheAccounts()
        {
            // Clearing the deposit accounts before sign-in means marking checks sends the user to
            // CheckAccountsPage instead of the deposit form.
            await using var app = await AppHarness.SignInAsync(box => box.DepositAccounts.Clear());
            await MarkChecks(app, Mail03);

            await app.WaitForPage<CheckAccountsPage>();
        }

        [Fact]
        public async Task ADepositWithAnIncompleteCheckShowsTheServersMessageAndStays()
        {
            await using var app = await AppHarness.SignInAsync();
            await MarkChecks(app, Mail03);
            await app.WaitForPage<CheckDepositRequestPage>();
            // The second check has an empty number. The server refuses the deposit, the form stays
            // open, and only seeded #1000 exists afterwards.
            await FillChecks(app, ("4711", "125.50", "Savings"), ("", "80", "Checking"));
            await app.Tap("Deposit now");

            await app.WaitForOutput("The checks are not valid.");
            Assert.IsType<CheckDepositRequestPage>(await app.OnMain(() => Phone.Handset.CurrentPage));
            Assert.Single(app.Box.CheckShipments);
        }
    }
}
