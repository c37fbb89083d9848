using System;
using System.Linq;
using System.Threading.Tasks;
using TorneVex.MobileApp.ViewModels;
using TorneVex.MobileApp.Views;
using TorneVex.Models.Api;
using Xamarin.Forms;
using Xunit;

namespace TorneVex.Tests
{
    [Collection(AppHarness.Collection)]
    public class CheckJobTests
    {
        // Mail 03 holds one check image (06) and one other page (07); mail 04 likewise (09, 10).
        static readonly Guid Mail03 = Guid.Parse("a0000000-0000-0000-0000-000000000003");
        static readonly Guid Mail04 = Guid.Parse("a0000000-0000-0000-0000-000000000004");

        static async Task<AppHarness> SignIn()
        {
            var app = await AppHarness.StartAsync();
            await app.WaitForPage<LoginPage>();
            await app.Type("Email", AppHarness.User);
            await app.Type("Password", AppHarness.Password);
            await app.Tap("Login");
            await app.WaitForPage<InboxPage>();
            return app;
        }

        static ApiServer.Mailbox Box(AppHarness app) => app.Store.Accounts.Single(a => a.User == AppHarness.User).Box;

        // Request Action > Check Deposit on the item, tick every image but the envelope, and go on.
        static async Task MarkChecks(AppHarness app, Guid mailId)
        {
            await app.WaitUntil(() => AppHarness.Shown<Button>("Request Action").Any(b => (b.BindingContext as MailItem)?.ID == mailId));
            await app.Tap((await app.FindAll<Button>("Request Action")).First(b => ((MailItem)b.BindingContext).ID == mailId));
            await app.WaitForPage<RequestTaskPopupPage>();
            await app.Tap("Check Deposit");
            var page = await app.WaitForPage<CheckImagesRequestPage>();
            var images = await app.OnMain(() => ((CheckImagesRequestViewModel)page.BindingContext).Images.ToList());
            foreach (var image in images.Skip(1))
            {
                await app.OnMain(() => ((CheckImagesRequestViewModel)page.BindingContext).SelectedImage = image);
                if (!image.IsChecked)
                    await app.Tap(await app.Find<CheckBox>());
            }
            await app.Tap(await app.OnMain(() => AppHarness.Shown<Button>().Last()));
        }


        // Types each check's number and value and picks its account, in the order the editors show.
        static Task FillChecks(AppHarness app, params (string Number, string Value, string Account)[] checks) => app.OnMain(() =>
        {
            var editors = AppHarness.Shown<CheckEditorControl>().ToList();
            var pickers = AppHarness.Shown<Picker>().ToList();
            Assert.Equal(checks.Length, editors.Count);
            for (int i = 0; i < checks.Length; i++)
            {
                ((IElementController)editors[i].FindByName<Entry>("entryNumber")).SetValueFromRenderer(Entry.TextProperty, checks[i].Number);
                ((IElementController)editors[i].FindByName<Entry>("entryValue")).SetValueFromRenderer(Entry.TextProperty, checks[i].Value);
                pickers[i].SelectedIndex = pickers[i].Items.IndexOf(checks[i].Account);
            }
            return true;
        });

        [Fact]
        public async Task MarkingCheckImagesSavesThemAndOpensTheDepositForm()
        {
            await using var app = await SignIn();
            await MarkChecks(app, Mail03);

            await app.WaitForPage<CheckDepositRequestPage>();
            Assert.All(Box(app).Mail.Single(m => m.ID == Mail03).MailImages.Skip(1), i => Assert.True(i.isCheck));
            Assert.Equal(2, (await app.FindAll<CheckEditorControl>()).Count);
        }
    
        [Fact]
        public async Task DepositNowSendsTheChecksToTheChosenBankByTheChosenCarrier()
        {
            await using var app = await SignIn();
            await MarkChecks(app, Mail03);
            var page = await app.WaitForPage<CheckDepositRequestPage>();
            var details = await app.OnMain(() => ((CheckDepositRequestViewModel)page.BindingContext).ForwardingDetails);

            // The bank: the one not chosen yet, from BanksPage.
            var bank = await app.OnMain(() => details.Addresses.First(a => a.id != details.SelectedAddress.id));
            await app.Tap(await app.OnMain(() => details.SelectedAddress.Address));
            await app.WaitForPage<BanksPage>();
            await app.Tap(bank.Address);
            await app.WaitForPage<CheckDepositRequestPage>();
            await app.WaitUntil(() => details.SelectedAddress.id == bank.id);

            // The carrier: another option than the one chosen.
            var option = await app.OnMain(() => details.CurrentOptions.First(o => o.id != details.SelectedCarrierOption.id));
            await app.Tap(await app.OnMain(() => details.SelectedCarrierOption.Description));
            await app.WaitForPage<ForwardingOptionsPage>();
            await app.Tap(option.Description);
            await app.WaitForPage<CheckDepositRequestPage>();
            await app.WaitUntil(() => details.SelectedCarrierOption.id == option.id);

            await FillChecks(app, ("4711", "125.50", "Savings"));
            await app.Tap("Deposit now");

            await app.WaitForOutput("Your check deposit has been submitted!");
            await app.WaitForPage<InboxPage>();
            var deposit = Box(app).CheckShipments.Single(s => s.Id != 1000);
            Assert.NotNull(deposit.Submitted);
            Assert.Equal(bank.id, deposit.Address.id);
            Assert.Equal(option.id, deposit.CarrierOptionId);
            var check = Assert.Single(deposit.Items);
            Assert.Equal((4711, 125.50m, "Savings"), (check.CheckNumber, check.CheckValue, check.Account.Nickname));
        }
    }
}
