using System.Linq;
using System.Threading.Tasks;
using TorneVex.MobileApp.Utilities.Helpers;
using TorneVex.MobileApp.Views;
using Xunit;

namespace TorneVex.Tests
{
    [Collection(AppHarness.Collection)]
    public class StartJobTests
    {
        [Fact]
        public async Task StartShowsLoginAndSigningInShowsTheInboxWithTheSeededMail()
        {
            await using var app = await AppHarness.StartAsync();
            await app.WaitForPage<LoginPage>();

            await app.Type("Email", AppHarness.User);
            await app.Type("Password", AppHarness.Password);
            await app.Tap("Login");

            await app.WaitForPage<InboxPage>();
            var newest = app.Store.Accounts.Single(a => a.User == AppHarness.User).Box.Mail
                .Where(m => m.FolderId == null && !m.deleted)
                .OrderByDescending(m => m.CreateDate).ThenBy(m => m.ID)
                .Take(10).Select(m => m.CreateDate.ToString("d")).ToList();
            await app.WaitUntil(() => AppHarness.Shown<ResponsiveLabel>().Count() == newest.Count);
            Assert.Equal(newest, (await app.FindAll<ResponsiveLabel>()).Select(l => l.Text));
        }
    }
}
