using System.IO;
using System.Threading.Tasks;
using ElveRo;
using TorneVex.MobileApp.Services;
using Xamarin.Forms;

namespace TorneVex.MobileApp.ViewModels
{
    /// <summary>
    /// The account header: who is signed in, read from the session that login stored.
    /// </summary>
    public class AccountViewModel : BaseViewModel
    {
        public class Link
        {
            public string Route { get; set; }
        }

        ImageSource gravatar;
        public ImageSource Gravatar
        {
            get => gravatar;
            set => SetProperty(ref gravatar, value);
        }

        public string Username => AccountService.Username;
        public string Name => $"{AccountService.LogInResponse?.AccountOwnerFirstName} {AccountService.LogInResponse?.AccountOwnerLastName}".Trim();
        public int? BoxNumber => AccountService.AccountInfo?.AccountInfo?.BoxNumber;
        public string AccountType => AccountService.AccountInfo?.AccountTypeInfo?.Type;

        public AccountViewModel()
        {
            _ = LoadGravatar(AccountService.AccountInfo?.AccountInfo?.PrimaryEmail);
        }

        /// <summary>
        /// An empty answer from the avatar service leaves the picture empty.
        /// </summary>
        async Task LoadGravatar(string email)
        {
            if (string.IsNullOrEmpty(email))
                return;
            var image = await MobileClient.GetAvatar(email);
            if (image.Length > 0)
                Gravatar = ImageSource.FromStream(() => new MemoryStream(image));
        }
    }
}
