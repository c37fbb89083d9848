/*
 * Runs the forwarding flows end to end through AppHarness: forwarding from inbox cards, the
 * Forwarding tab's current shipment, addresses and history, and the pages these open. Seeding goes
 * through Open and the mailbox API in SignInAsync's setup callback, and results are checked in
 * both app.Box on the server and the app-side Shipping service. Several pages can be alive at
 * once, so On and Within limit element searches to one page by walking each element's Parent
 * chain. The later tests build ForwardingShipmentViewModel, ShipmentSubmittedViewModel and
 * ForwardingDetailsViewModel directly from API models, to check their rules without navigating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TorneVex.MobileApp.Services;
using TorneVex.MobileApp.ViewModels;
using TorneVex.MobileApp.Views;
using TorneVex.Models;
using TorneVex.Models.Api;
using TorneVex.Types;
using TorneVex.Types.Models.Api;
using Xamarin.Forms;
using Xunit;

namespace TorneVex.Tests
{
    // The forwarding jobs as the user does them: forwarding an item from the inbox, the Forwarding tab (current
    // shipment, addresses, history) and the pages these open, against the seeded mailbox of the password account.
    [Collection(AppHarness.Collection)]
    public class ForwardingJobTests
    {
        // The seed's addresses: home (primary, United States) and Toronto (Canada, needs customs).
        static readonly Guid Home = Guid.Parse("ad000000-0000-0000-0000-000000000001");
        /// <summary>
        /// Option(n) puts n into the last 12 digits. For example, Option(8) gives
        /// c0000000-0000-0000-0000-000000000008.
        /// </summary>
        static readonly Guid Toronto = Guid.Parse("ad000000-0000-0000-0000-000000000002");
        // Carrier options 1 First-Class Mail (no packages), 2 Priority Mail, 4 UPS Ground, 8 UPS Worldwide Saver.
        static Guid Option(int n) => Guid.Parse($"c0000000-0000-0000-0000-{n:D12}");
        // Mail 01, 03, 14 are letters and 05, 18 packages on the inbox's first pages.
        static Guid Mail(int n) => Guid.Parse($"a0000000-0000-0000-0000-{n:D12}");

        // An open shipment of the items, to the address by the carrier option.
        static ApiUserMailShipment Open(ApiServer.Mailbox box, Guid address, Guid option, params int[] mail)
        {
            // The first item creates the shipment and every further item is added to it. An empty
            // mail list would fail at mail[0].
            var shipment = box.CreateShipment(new CreateShipmentModel { MailId = Mail(mail[0]), AddressId = address, ForwardingOptionId = option });
            foreach (var m in mail.Skip(1))
                box.AddToShipment(new AddToShipmentModel { MailId = Mail(m) });
            return shipment;
        }

        // Taps the button with the text on the inbox card of the item.
        static async Task TapOnCard(AppHarness app, int mail, string text)
        {
            // Inbox cards load asynchronously. This waits for a button with that text bound to the
            // item, then looks it up again on the main thread to tap it.
            await app.WaitUntil(() => AppHarness.Shown<Button>(text).Any(b => (b.BindingContext as MailItem)?.ID == Mail(mail)));
            await app.Tap(await app.OnMain(() => AppHarness.Shown<Button>(text).First(b => ((MailItem)b.BindingContext).ID == Mail(mail))));
        }

        /// <summary>
        /// Opens the action popup on the item's card, chooses Forward, and returns the forwarding
        /// request page once it is shown.
        /// </summary>
        static async Task<ForwardingRequestPage> Forward(AppHarness app, int mail)
        {
            await TapOnCard(app, mail, "Request Action");
            await app.WaitForPage<RequestTaskPopupPage>();
            await app.TapTask("Forward");
            return await app.WaitForPage<ForwardingRequestPage>();
        }

        // Taps the Forwarding tab and there the inner tab with the given title; returns that page.
        static async Task<T> ShowForwarding<T>(AppHarness app, string tab) where T : Page
        {
            await app.TapTab("Forwarding");
            await app.TapInnerTab(tab);
            // ForwardingPage's CurrentPage is the inner tab's page. Asking for the wrong T throws
            // InvalidCastException.
            return (T)(await app.WaitForPage<ForwardingPage>()).CurrentPage;
        }

        // The visible elements of type T with the text inside the page (read on the main thread).
        static IEnumerable<T> On<T>(Page page, string text = null) where T : Element =>
            AppHarness.Shown<T>(text).Where(e => Within(e, page));

        static bool Within(Element e, Element container)
        {
            // The walk starts at the element itself, so the container counts as within itself. It
            // stops at the root, whose Parent is null.
            for (; e != null; e = e.Parent)
                if (e == container)
                    return true;
            return false;
        }

        /// <summary>
        /// Labels without text are skipped, so the predicate never sees null.
        /// </summary>
        static bool ShowsLabel(Page page, Func<string, bool> text) => On<Label>(page).Any(l => l.Text != null && text(l.Text));

        /// <summary>
        /// Waits until a matching element is shown inside the page, then taps the first one.
        /// </summary>
        static async Task TapOn<T>(AppHarness app, Page page, string text) where T : Element
        {
            await app.WaitUntil(() => On<T>(page, text).Any());
            await app.Tap(await app.OnMain(() => On<T>(page, text).First()));
        }

        static void SetText(InputView input, string text) => ((IElementController)input).SetValueFromRenderer(InputView.TextProperty, text);

        // Types the customs details shown on the page: description, value and contents type.
        static Task FillCustoms(AppHarness app, Page page, string description, string value, InternationalContentsType type) => app.OnMain(() =>
        {
            // Single throws when the page shows no entry, or more than one, with that placeholder.
            // That makes a missing customs form fail here.
            SetText(On<Entry>(page).Single(e => e.Placeholder == "Description"), description);
            SetText(On<Entry>(page).Single(e => e.Placeholder == "Value"), value);
            // The picker's SelectedItem is set to the enum value itself.
            On<Picker>(page).Single(p => p.Title == "Contents type").SelectedItem = type;
            return true;
        });

        [Fact]
        public async Task ForwardingOneItem_ShipsIt_OrOpensAShipmentThatOtherCardsCanJoin()
        {
            await using var app = await AppHarness.SignInAsync();

            // A letter forwarded with no choices goes to the primary home address by First-Class
            // Mail, its first option.
            var request = await Forward(app, 1);
            // The address label joins its lines with \n.
            await app.WaitUntil(() => ShowsLabel(request, t => t.StartsWith("120 Main Street\nApt 4B\nSpringfield, IL, 62701")));
            await app.WaitForText("First-Class Mail");
            await app.WaitUntil(() => On<CheckBox>(request).Any());
            // A domestic letter asks for no customs details.
            Assert.False(await app.OnMain(() => On<ItemCustomsDetailsControl>(request).Any()));
            await app.Tap("Ship this single item");
            await app.WaitForOutput("Your shipment request has been submitted!");
            await app.WaitForPage<InboxPage>();
            // The new shipment is the last one in the list; it was submitted at once and holds
            // only mail 1.
            var shipped = app.Box.Shipments.Last();
            Assert.NotNull(shipped.Submitted);
            Assert.Equal((Home, Option(1), Mail(1)), (shipped.Address.id, shipped.CarrierOptionId, shipped.Items.Single().MailItem.ID));

            request = await Forward(app, 14);
            // The button can start disabled, so the test waits until an enabled one is shown
            // before tapping it.
            await app.WaitUntil(() => On<Button>(request, "I want to add more items").Any(b => b.IsEnabled));
            await app.Tap(await app.OnMain(() => On<Button>(request, "I want to add more items").First(b => b.IsEnabled)));
            await app.WaitForOutput("You have opened a shipment");
            await app.WaitForPage<InboxPage>();
            await app.WaitForText("You have an outstanding shipment request.");
            // Once a shipment is open, other cards such as mail 3 offer Add to Shipment instead of
            // starting a new request.
            await app.WaitUntil(() => AppHarness.Shown<Button>("Add to Shipment").Any(b => ((MailItem)b.BindingContext).ID == Mail(3)));
            Assert.Null(app.Box.OpenShipment.Submitted);
            Assert.Equal(Mail(14), app.Box.OpenShipment.Items.Single().MailItem.ID);
        }

        [Fact]
        public async Task ChoosingTheAddressAndTheCarrierOption_ShowsThemOnTheRequest_AndTheShipmentTakesThem()
        {
            await using var app = await AppHarness.SignInAsync();
            // Mail 5 is a package, so the default is Priority Mail; First-Class Mail carries no
            // packages.
            var request = await Forward(app, 5);
            await app.WaitForText("Priority Mail");

            await app.Tap(await app.OnMain(() => On<Label>(request).First(l => l.Text?.StartsWith("120 Main Street") == true)));
            var addresses = await app.WaitForPage<AddressesPage>();
            await app.WaitUntil(() => ShowsLabel(addresses, t => t.StartsWith("45 King Street West")));
            await app.Tap(await app.OnMain(() => On<Label>(addresses).First(l => l.Text?.StartsWith("45 King Street West") == true)));
            await app.WaitForPage<ForwardingRequestPage>();
            await app.WaitUntil(() => ShowsLabel(request, t => t.StartsWith("45 King Street West")));
            // Moving the request to Toronto changes the shown option to Priority Mail
            // International.
            await app.WaitForText("Priority Mail International");

            await app.Tap("Priority Mail International");
            var options = await app.WaitForPage<ForwardingOptionsPage>();
            await TapOn<Label>(app, options, "UPS Worldwide Saver");
            await app.WaitForPage<ForwardingRequestPage>();
            await app.WaitForText("UPS Worldwide Saver");

            // Toronto needs customs: the details show, and they go with the item.
            await app.WaitUntil(() => On<ItemCustomsDetailsControl>(request).Any());
            await FillCustoms(app, request, "wool sweater", "40", InternationalContentsType.Gift);
            await app.Tap(await app.OnMain(() => On<Button>(request, "I want to add more items").First(b => b.IsEnabled)));
            await app.WaitForOutput("You have opened a shipment");
            var shipment = app.Box.OpenShipment;
            // Option(8) is UPS Worldwide Saver.
            Assert.Equal((Toronto, Option(8)), (shipment.Address.id, shipment.CarrierOptionId));
            // The customs details typed on the request are stored on the shipment's first item.
            Assert.Equal(("wool sweater", 40m, InternationalContentsType.Gift), (shipment.Items[0].Description, shipment.Items[0].Value.Value, shipment.Items[0].CustomsType));
        }

        [Fact]
        public async Task AddingToTheOpenShipment_Directly_OrThroughTheCustomsDetails_PutsTheItemsInTheCurrentShipment()
        {
            // The seeded shipment holds letter 1, going home by Priority Mail.
            await using var app = await AppHarness.SignInAsync(box => Open(box, Home, Option(2), 1));
            await app.WaitForText("You have an outstanding shipment request.");

            await TapOnCard(app, 14, "Add to Shipment");
            await app.WaitForOutput("Added to shipment.");
            // Letter 14 is added without a popup, making two items.
            Assert.Equal(2, app.Box.OpenShipment.Items.Count);

            // A package needs its customs details first.
            await TapOnCard(app, 5, "Add to Shipment");
            var popup = await app.WaitForPage<AddToShipmentDetailsPage>();
            await FillCustoms(app, popup, "leather boots", "60", InternationalContentsType.Merchandise);
            await app.Tap("Add to shipment");
            await app.WaitForPage<InboxPage>();
            // Split on the message gives one more part than it has occurrences, so a length of 3
            // means "Added to shipment." has now been written twice.
            await app.WaitUntil(() => app.Output.Split("Added to shipment.").Length == 3);
            var package = app.Box.OpenShipment.Items.Single(i => i.MailItem.ID == Mail(5));
            Assert.Equal(("leather boots", 60m), (package.Description, package.Value.Value));

            var current = await ShowForwarding<CurrentShipmentPage>(app, "Current Shipment");
            // Items 1, 14 and 5 each show as one swipe view.
            await app.WaitUntil(() => On<SwipeView>(current).Count() == 3);
        }

        [Fact]
        public async Task CurrentShipment_ShowsTheOpenShipment_AndDeletingItShowsTheEmptyMessage()
        {
            await using var app = await AppHarness.SignInAsync(box => Open(box, Home, Option(2), 1, 5));
            // The cost is read before navigating, and the page is expected to show it as "$"
            // followed by the decimal's default text.
            var cost = app.Box.OpenShipment.EstimatedCost;

            var current = await ShowForwarding<CurrentShipmentPage>(app, "Current Shipment");
            await app.WaitUntil(() => ShowsLabel(current, t => t.StartsWith("120 Main Street")));
            await app.WaitUntil(() => On<Label>(current, "Priority Mail").Any() && On<Label>(current, $"${cost}").Any());
            await app.WaitUntil(() => On<SwipeView>(current).Count() == 2);
            // The package has no customs details yet; the letter needs none.
            Assert.Single(await app.OnMain(() => On<Button>(current, "Missing information !").ToList()));
            Assert.False(await app.OnMain(() => On<Label>(current, "You do not currently have an open shipment.").Any()));

            await TapOn<Button>(app, current, "\uf1f8");
            await app.WaitForOutput("Shipment deleted.");
            await app.WaitUntil(() => On<Label>(current, "You do not currently have an open shipment.").Any());
            Assert.Null(app.Box.OpenShipment);
            // The app-side Shipping service must drop the open shipment too, not only the server.
            Assert.Null(Shipping.OpenShipment);
        }

        [Fact]
        public async Task EditingTheShipment_ChangesItsCarrierAndSameDay()
        {
            await using var app = await AppHarness.SignInAsync(box => Open(box, Home, Option(2), 1));
            var current = await ShowForwarding<CurrentShipmentPage>(app, "Current Shipment");

            await TapOn<Label>(app, current, "Priority Mail");
            var edit = await app.WaitForPage<EditShipmentPage>();
            await TapOn<Label>(app, edit, "Priority Mail");
            var options = await app.WaitForPage<ForwardingOptionsPage>();
            await TapOn<Label>(app, options, "UPS Ground");
            await app.WaitForPage<EditShipmentPage>();
            await app.WaitUntil(() => On<Label>(edit, "UPS Ground").Any());
            // The only check box on the edit page is the same-day choice. Tapping it turns SameDay
            // on.
            await app.Tap(await app.OnMain(() => On<CheckBox>(edit).Single()));
            await app.Tap("Update shipment");

            await app.WaitForOutput("Shipment details updated.");
            // Waits both for the return to ForwardingPage and for the current shipment page to
            // show the new carrier.
            await app.WaitUntil(() => Phone.Handset.CurrentPage is ForwardingPage && On<Label>(current, "UPS Ground").Any());
            var shipment = app.Box.OpenShipment;
            // Option(4) is UPS Ground.
            Assert.Equal((Option(4), true), (shipment.CarrierOptionId, shipment.SameDay));
        }

        [Fact]
        public async Task FixingAnItemsCustomsDetails_SavesThem_AndTheItemNoLongerAsksForThem()
        {
            // The shipment holds package 5 alone, without customs details.
            await using var app = await AppHarness.SignInAsync(box => Open(box, Home, Option(2), 5));
            var current = await ShowForwarding<CurrentShipmentPage>(app, "Current Shipment");

            await TapOn<Button>(app, current, "Missing information !");
            var popup = await app.WaitForPage<UpdateCustomsDetailsPage>();
            await FillCustoms(app, popup, "leather boots", "60", InternationalContentsType.Merchandise);
            await app.Tap("Update details");

            await app.WaitForPage<ForwardingPage>();
            await app.WaitUntil(() => On<SwipeView>(current).Count() == 1 && !On<Button>(current, "Missing information !").Any());
            // Switching to History and back makes the current shipment load again, confirming that
            // the details were stored and not only shown.
            await app.TapInnerTab("History");
            await app.TapInnerTab("Current Shipment");
            await app.WaitUntil(() => On<SwipeView>(current).Count() == 1);
            Assert.False(await app.OnMain(() => On<Button>(current, "Missing information !").Any()));
            var item = app.Box.OpenShipment.Items.Single();
            Assert.Equal(("leather boots", 60m, InternationalContentsType.Merchandise), (item.Description, item.Value.Value, item.CustomsType));
        }

        [Fact]
        public async Task RemovingItems_TakesThemOut_AndTheLastOneRemovesTheShipment()
        {
            await using var app = await AppHarness.SignInAsync(box => Open(box, Home, Option(2), 1, 14));
            var current = await ShowForwarding<CurrentShipmentPage>(app, "Current Shipment");
            await app.WaitUntil(() => On<SwipeView>(current).Count() == 2);

            // Finds the Delete swipe item bound to that mail item on the current shipment page and
            // taps it.
            async Task Remove(int mail) => await app.Tap(await app.OnMain(() =>
                On<SwipeItem>(current, "Delete").First(s => ((MailItem)s.BindingContext).ID == Mail(mail))));

            await Remove(1);
            await app.WaitUntil(() => On<SwipeView>(current).Count() == 1);
            Assert.Equal(Mail(14), app.Box.OpenShipment.Items.Single().MailItem.ID);

            // Removing the last item removes the whole shipment, on the server and in the app.
            await Remove(14);
            await app.WaitUntil(() => On<Label>(current, "You do not currently have an open shipment.").Any());
            Assert.Null(app.Box.OpenShipment);
            Assert.Null(Shipping.OpenShipment);
        }

        [Fact]
        public async Task ConsolidatingPackages_IsOfferedForSeveralPackages_AndSaved()
        {
            // Packages 5 and 18 together make the consolidation option appear, initially off, as
            // the view-model test below also expects.
            await using var app = await AppHarness.SignInAsync(box => Open(box, Home, Option(2), 5, 18));
            var current = await ShowForwarding<CurrentShipmentPage>(app, "Current Shipment");

            await app.WaitForText("Consolidate packages");
            var consolidate = await app.OnMain(() => On<CheckBox>(current).Single());
            Assert.False(consolidate.IsChecked);
            await app.Tap(consolidate);
            // Waits for the server's shipment to record the choice.
            await app.WaitUntil(() => app.Box.OpenShipment.ConsolidatePackages);
        }

        [Fact]
        public async Task SubmittingTheShipment_ShowsTheDeliveryEstimate_AndTheInboxBannerGoes()
        {
            await using var app = await AppHarness.SignInAsync(box => Open(box, Home, Option(2), 1));
            // The id is kept because the shipment stops being the open one once submitted.
            var id = app.Box.OpenShipment.Id;
            var current = await ShowForwarding<CurrentShipmentPage>(app, "Current Shipment");

            await TapOn<Button>(app, current, "Submit Shipment");
            var submitted = await app.WaitForPage<ShipmentSubmittedPage>();
            await app.WaitForText($"Shipment #{id} submitted.");
            // Priority Mail takes 1 to 3 days.
            await app.WaitUntil(() => On<Label>(submitted, "Estimated delivery").Any() && ShowsLabel(submitted, t => t.Contains(" - ")));
            Assert.NotNull(app.Box.Shipments.Single(s => s.Id == id).Submitted);

            await app.Tap("View shipment history");
            var history = await app.WaitForPage<ShipmentHistoryPage>();
            await app.WaitUntil(() => On<Label>(history, $"#{id}").Any());
            await app.TapTab("Inbox");
            await app.WaitForPage<InboxPage>();
            // With no open shipment left, the inbox banner must go away.
            await app.WaitUntil(() => !AppHarness.Shown<Label>("You have an outstanding shipment request.").Any());
        }

        [Fact]
        public async Task History_ListsSubmittedShipments_AndUnsubmittingOneMakesItTheOpenShipment()
        {
            int id = 0;
            // The setup creates a shipment of mail 1 that is already submitted and keeps its id.
            await using var app = await AppHarness.SignInAsync(box => id = box.CreateShipment(new CreateShipmentModel
            {
                MailId = Mail(1), AddressId = Home, ForwardingOptionId = Option(2), SubmitShipment = true
            }).Id);

            var history = await ShowForwarding<ShipmentHistoryPage>(app, "History");
            // Both seeded #1001 and the new shipment are listed before one is opened.
            await app.WaitUntil(() => On<Label>(history, "#1001").Any() && On<Label>(history, $"#{id}").Any());
            await TapOn<Label>(app, history, $"#{id}");
            var page = await app.WaitForPage<ShipmentPage>();
            await TapOn<Button>(app, page, "Unsubmit");

            await app.WaitForPage<ForwardingPage>();
            // Unsubmitting makes the shipment the open one on both the server and the app side. It
            // then drops out of the history list.
            await app.WaitUntil(() => app.Box.OpenShipment?.Id == id && Shipping.OpenShipment?.Id == id);
            await app.WaitUntil(() => !On<Label>(history, $"#{id}").Any());
        }

        [Fact]
        public async Task AShipmentsLabels_AreSaved_AndAnAcceptedShipmentCannotBeUnsubmitted()
        {
            await using var app = await AppHarness.SignInAsync();
            var history = await ShowForwarding<ShipmentHistoryPage>(app, "History");

            // #1001 is the seeded shipment. Its labels can be saved, and it offers no Unsubmit.
            await TapOn<Label>(app, history, "#1001");
            var page = await app.WaitForPage<ShipmentPage>();
            await TapOn<Button>(app, page, "Shipping Labels");
            await app.WaitForOutput("Shipment #1001 labels.pdf");
            Assert.False(await app.OnMain(() => On<Button>(page, "Unsubmit").Any()));
        }

        [Fact]
        public async Task Addresses_AreListed_AndOneIsAddedEditedAndDeleted()
        {
            await using var app = await AppHarness.SignInAsync();
            var addresses = await ShowForwarding<AddressesPage>(app, "Addresses");
            await app.WaitUntil(() => ShowsLabel(addresses, t => t.StartsWith("120 Main Street")) && ShowsLabel(addresses, t => t.StartsWith("45 King Street West")));

            // Add: a Canadian address, its country picked from the list.
            await TapOn<Button>(app, addresses, "Create address");
            var edit = await app.WaitForPage<EditAddressPage>();
            // New addresses start in the United States. Tapping the country opens the searchable
            // list.
            await TapOn<Label>(app, edit, "United States");
            var countries = await app.WaitForPage<CountryListPage>();
            await app.Type("Search countries...", "cana");
            await TapOn<Label>(app, countries, "Canada");
            await app.WaitForPage<EditAddressPage>();
            // For Canada the Province entry appears, so FillAddress below gets eight values for
            // eight entries.
            await app.WaitForText("Province*");
            await FillAddress(app, edit, "Jamie", "Lee", "9 Bay Street", "", "Vancouver", "BC", "V6B 1A1", "6045550100");
            await TapOn<Button>(app, edit, "Create address");
            await app.WaitForPage<ForwardingPage>();
            await app.WaitUntil(() => ShowsLabel(addresses, t => t.StartsWith("9 Bay Street\nVancouver, BC, V6B 1A1\nCanada")));
            // The chosen country is stored as its code "CA".
            Assert.Contains(app.Box.Addresses, a => a.Address1 == "9 Bay Street" && a.Country == "CA");

            // Edit: left without saving, the address keeps its values and opens again.
            async Task<EditAddressPage> OpenHome()
            {
                // Tapping the home address label opens it for editing.
                await app.Tap(await app.OnMain(() => On<Label>(addresses).First(l => l.Text?.StartsWith("120 Main Street") == true)));
                return await app.WaitForPage<EditAddressPage>();
            }
            edit = await OpenHome();
            // The null province drops out, leaving seven values for a United States address. Back
            // leaves without saving.
            await FillAddress(app, edit, "Alex", "Morgan", "77 Pine Road", "", "Peoria", null, "61602", "2175550142");
            await app.Back();
            await app.WaitForPage<ForwardingPage>();
            edit = await OpenHome();
            // The third entry is the first address line. It still holds the saved street, so the
            // unsaved edit was discarded.
            Assert.Equal("120 Main Street", await app.OnMain(() => On<Entry>(edit).ElementAt(2).Text));
            // Saved, the home address moves within the state picked from the list.
            await app.OnMain(() => On<Picker>(edit).Single().SelectedItem = ((EditAddressViewModel)edit.BindingContext).StateCodeViewModels.Single(s => s.Name == "Indiana"));
            await FillAddress(app, edit, "Alex", "Morgan", "5 Oak Lane", "", "Gary", null, "46402", "2175550142");
            await TapOn<Button>(app, edit, "Save address");
            await app.WaitForPage<ForwardingPage>();
            await app.WaitUntil(() => ShowsLabel(addresses, t => t.StartsWith("5 Oak Lane\nGary, IN, 46402")));
            // The saved home address now has Gary and the state code IN.
            Assert.Equal(("Gary", "IN"), app.Box.Addresses.Where(a => a.id == Home).Select(a => (a.City, a.State)).Single());

            // Delete, once confirmed.
            app.Answer("y");
            await app.Tap(await app.OnMain(() => On<SwipeItem>(addresses, "Delete").First(s => ((AddressViewModel)s.BindingContext).id == Toronto)));
            await app.WaitForOutput("Address deleted.");
            await app.WaitUntil(() => !ShowsLabel(addresses, t => t.StartsWith("45 King Street West")));
            Assert.DoesNotContain(app.Box.Addresses, a => a.id == Toronto);
        }

        [Fact]
        public async Task AnAddressTheServiceRejects_ShowsItsMessage_AndStaysOnThePage()
        {
            await using var app = await AppHarness.SignInAsync();
            var addresses = await ShowForwarding<AddressesPage>(app, "Addresses");

            await TapOn<Button>(app, addresses, "Create address");
            var edit = await app.WaitForPage<EditAddressPage>();
            await app.OnMain(() => On<Picker>(edit).Single().SelectedItem = ((EditAddressViewModel)edit.BindingContext).StateCodeViewModels.Single(s => s.Name == "Illinois"));
            // The four-digit zip "6270" is one the service refuses.
            await FillAddress(app, edit, "Jamie", "Lee", "9 Elm Street", "", "Springfield", null, "6270", "2175550100");
            await TapOn<Button>(app, edit, "Create address");

            // The message and its reason arrive as two lines joined by \n.
            await app.WaitForOutput("The address is not valid.\nInvalid zip code");
            Assert.Same(edit, await app.OnMain(() => Phone.Handset.CurrentPage));
            // No address was added; only the seed's two remain.
            Assert.Equal(2, app.Box.Addresses.Count);
        }

        [Fact]
        public async Task AShipmentTheServiceRefuses_ShowsWhy_AndStaysOpenUntilTheDetailsAreFixed()
        {
            // The letter went to Toronto without its customs details.
            await using var app = await AppHarness.SignInAsync(box => box.UpdateShipment(Open(box, Home, Option(2), 1),
                new UpdateShipmentModel { AddressId = Toronto, ForwardingOptionId = Option(7) }));
            var current = await ShowForwarding<CurrentShipmentPage>(app, "Current Shipment");

            await TapOn<Button>(app, current, "Submit Shipment");
            await app.WaitForOutput("Customs details are needed for Canada.");
            Assert.Null(app.Box.OpenShipment.Submitted);
            // The refused shipment stays open on the server and in the app.
            Assert.NotNull(Shipping.OpenShipment);

            await TapOn<Button>(app, current, "Missing information !");
            var popup = await app.WaitForPage<UpdateCustomsDetailsPage>();
            // Saving the popup with no details gives a validation message and keeps the popup
            // current.
            await app.Tap("Update details");
            await app.WaitForOutput("Describe the contents for customs.");
            Assert.Same(popup, await app.OnMain(() => Phone.Handset.CurrentPage));

            // With the details filled in, the popup closes and the shipment is submitted.
            await FillCustoms(app, popup, "paper documents", "1", InternationalContentsType.Documents);
            await app.Tap("Update details");
            await app.WaitForPage<ForwardingPage>();
            await TapOn<Button>(app, current, "Submit Shipment");
            await app.WaitForPage<ShipmentSubmittedPage>();
            Assert.NotNull(app.Box.Shipments.Last().Submitted);
        }

        [Fact]
        public async Task AnItemThePageCountsComplete_IsAcceptedAtSubmit_WithoutAContentsType()
        {
            // Described at home, with no contents type; the shipment then goes to Toronto.
            await using var app = await AppHarness.SignInAsync(box => box.UpdateShipment(box.CreateShipment(new CreateShipmentModel
            {
                MailId = Mail(6), AddressId = Home, ForwardingOptionId = Option(2), ItemDescription = "Garden tools", ItemValue = 55
            }), new UpdateShipmentModel { AddressId = Toronto, ForwardingOptionId = Option(7) }));
            var current = await ShowForwarding<CurrentShipmentPage>(app, "Current Shipment");
            await app.WaitUntil(() => On<SwipeView>(current).Count() == 1);
            // The page counts the item complete, since it asks for no missing information, and the
            // service accepts it at submit.
            Assert.False(await app.OnMain(() => On<Button>(current, "Missing information !").Any()));

            await TapOn<Button>(app, current, "Submit Shipment");
            await app.WaitForPage<ShipmentSubmittedPage>();
            Assert.NotNull(app.Box.Shipments.Last().Submitted);
        }

        /// <summary>
        /// Builds an item with a new id and empty image and task lists, marked as a package or a
        /// letter.
        /// </summary>
        static ApiUserShipmentMailItem ShipItem(bool package) => new ApiUserShipmentMailItem
        {
            MailItem = new UserApiMailItem { ID = Guid.NewGuid(), isPackage = package, Images = new(), Tasks = new(), RequestableTasks = new() }
        };

        /// <summary>
        /// Wraps the items in a shipment to the given address by the given carrier, and builds the
        /// view model the app uses for it.
        /// </summary>
        static ForwardingShipmentViewModel Shipment(ApiUserAddress address, ShippingCarrierType carrier, params ApiUserShipmentMailItem[] items) =>
            new ForwardingShipmentViewModel(new ApiUserMailShipment { Address = address, Carrier = carrier, Items = items.ToList() });

        /// <summary>
        /// Gives one item per flag, true for a package, sent by USPS to an empty address.
        /// </summary>
        static ForwardingShipmentViewModel Shipment(params bool[] packages) =>
            Shipment(new ApiUserAddress(), ShippingCarrierType.USPS, packages.Select(ShipItem).ToArray());

        /// <summary>
        /// Sets value, description and country of manufacture on one item, and returns the single
        /// ShipmentMailItem the view model built from it.
        /// </summary>
        static ShipmentMailItem Item(ApiUserAddress address, ShippingCarrierType carrier, bool package, decimal? value = null, string description = null, Country? madeIn = null)
        {
            var item = ShipItem(package);
            (item.Value, item.Description, item.CountryOfManufacture) = (value, description, madeIn);
            return Shipment(address, carrier, item).MailItems.Single();
        }

        [Fact]
        public void AnItemNeedsDetails_ForCustomsOrAPackage_UntilItHasAValueAndATwoWordDescription_AndForDHLItsCountry()
        {
            var domestic = new ApiUserAddress { RequiresCustoms = false };
            var abroad = new ApiUserAddress { RequiresCustoms = true };

            // A domestic letter needs nothing, but a domestic package does.
            Assert.False(Item(domestic, ShippingCarrierType.USPS, false).NeedsDetails);
            Assert.True(Item(domestic, ShippingCarrierType.USPS, true).NeedsDetails);
            // Abroad, a one-word description or a missing value still needs details. A value with
            // the two-word "wool sweater" is complete.
            Assert.True(Item(abroad, ShippingCarrierType.USPS, false, 20, "sweater").NeedsDetails);
            Assert.True(Item(abroad, ShippingCarrierType.USPS, false, null, "wool sweater").NeedsDetails);
            Assert.False(Item(abroad, ShippingCarrierType.USPS, false, 20, "wool sweater").NeedsDetails);
            // DHL also needs the country of manufacture.
            Assert.True(Item(domestic, ShippingCarrierType.DHL, true, 20, "wool sweater").NeedsDetails);
            Assert.False(Item(domestic, ShippingCarrierType.DHL, true, 20, "wool sweater", Country.CA).NeedsDetails);
        }

        [Fact]
        public void PackagesWithLetters_MustBeConsolidated_WhileSeveralPackagesMayBe()
        {
            // A package with a letter must be consolidated, so consolidation is forced on while
            // the option stays shown.
            var mixed = Shipment(true, false);
            Assert.Equal((true, true, true), (mixed.MustConsolidate, mixed.ConsolidatePackages, mixed.ShowPackageConsolidationOption));
            var packages = Shipment(true, true);
            // Two packages may be consolidated, but it is off by default.
            Assert.Equal((false, false, true), (packages.MustConsolidate, packages.ConsolidatePackages, packages.ShowPackageConsolidationOption));
            // A single package, or letters only, are not offered consolidation.
            Assert.False(Shipment(true).ShowPackageConsolidationOption);
            Assert.False(Shipment(false, false).ShowPackageConsolidationOption);
        }

        [Fact]
        public void TheDeliveryEstimate_CountsTheCarriersDaysFromTodaysPosting_OrTomorrowsAfterFourPm()
        {
            var shipment = Shipment(false);
            // Builds the submitted-page view model for a USPS option with the given earliest and
            // latest delivery days.
            ShipmentSubmittedViewModel Submitted(byte? min, byte? max) => new ShipmentSubmittedViewModel(shipment,
                new CarrierOptionViewModel(new ApiCarrier { Name = "USPS" }, new ApiCarrierOption { MinDeliveryTime = min, MaxDeliveryTime = max }));
            // US time is taken as UTC minus four hours. The expected dates are worked out
            // independently of the view model.
            var usa = DateTime.UtcNow.AddHours(-4);
            // Hour > 15 means 16:00 or later. At 16:30, for example, posting counts from tomorrow;
            // at 15:59 it counts from today.
            var posted = usa.Hour > 15 ? usa.AddDays(1) : usa;
            string Day(int days) => posted.AddDays(days).ToString("dddd, MMMM d");

            // Differing days give a range; for (2, 5) that is the posting day plus 2, " - ", and
            // the posting day plus 5.
            Assert.Equal(Day(2) + " - " + Day(5), Submitted(2, 5).DeliveryEstimate);
            Assert.Equal(Day(3), Submitted(3, 3).DeliveryEstimate);
            // Equal days, or no latest day, give a single date.
            Assert.Equal(Day(3), Submitted(3, null).DeliveryEstimate);
            Assert.True(Submitted(3, null).HasDeliveryEstimate);
            // An earliest day of 0, or no days at all, gives no estimate.
            Assert.False(Submitted(0, 2).HasDeliveryEstimate);
            Assert.False(Submitted(null, null).HasDeliveryEstimate);
        }

        [Fact]
        public async Task TheDefaultChoice_IsThePrimaryAddressAndItsFirstOption_AndAnOptionTheNextAddressAlsoOffersIsKept()
        {
            // The details ask the service (at the address the harness sets) whether same-day shipping is offered.
            await using var app = await AppHarness.StartAsync();
            // Builds an address with one USPS carrier offering the listed options, each given as
            // an Option number and a cost.
            ApiAddressForwardingOption Address(string street, bool primary, params (int Option, decimal Cost)[] options) => new ApiAddressForwardingOption
            {
                id = Guid.NewGuid(),
                Address = street,
                isPrimary = primary,
                Carriers = new List<ApiCarrier>
                {
                    new ApiCarrier { Name = "USPS", Options = options.Select(o => new ApiCarrierOption { id = Option(o.Option), EstimatedCost = o.Cost }).ToList() }
                }
            };
            // The view model is built on the main thread.
            var details = await app.OnMain(() => new ForwardingDetailsViewModel(new[]
            {
                Address("1 Elm Street", false, (1, 5m)),
                Address("2 Elm Street", true, (2, 12m), (3, 8m)),
                Address("3 Elm Street", false, (4, 4m), (3, 9m))
            }));

            // The primary address, 2 Elm Street, is chosen with its first listed option,
            // Option(2). The cheaper Option(3) is not picked.
            Assert.Equal(("2 Elm Street", Option(2)), (details.SelectedAddress.Address, details.SelectedCarrierOption.id));
            details.SelectedCarrierOption = details.CurrentOptions.Single(o => o.id == Option(3));
            // 3 Elm Street also offers Option(3), so the chosen option is kept.
            details.SelectedAddress = details.Addresses.Single(a => a.Address == "3 Elm Street");
            Assert.Equal(Option(3), details.SelectedCarrierOption.id);
            // 1 Elm Street does not offer Option(3), so its first option, Option(1), is chosen.
            details.SelectedAddress = details.Addresses.Single(a => a.Address == "1 Elm Street");
            Assert.Equal(Option(1), details.SelectedCarrierOption.id);
        }

        // Fills EditAddressPage's entries in their order: first and last name, address lines, city, the province
        // (shown for addresses abroad; null for the United States), zip and phone.
        static Task FillAddress(AppHarness app, Page page, params string[] values) => app.OnMain(() =>
        {
            var entries = On<Entry>(page).ToList();
            // Nulls stand for entries that are not shown. For example, a United States address
            // passes eight values including one null, and fills seven entries.
            var shown = values.Where(v => v != null).ToList();
            // Fails if the page shows a different number of entries than the non-null values
            // given.
            Assert.Equal(shown.Count, entries.Count);
            for (int i = 0; i < shown.Count; i++)
                SetText(entries[i], shown[i]);
            return true;
        });
    }
}
