using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using TorneVex.MobileApp.Services;
using TorneVex.Models;
using TorneVex.Models.Api;
using Xamarin.Forms;

namespace TorneVex.MobileApp.ViewModels
{
    /// <summary>
    /// One check being entered or shown: its image, number, value and deposit account.
    /// </summary>
    public class EditCheckViewModel : BaseViewModel, ICheckEditModel
    {
        public Guid CheckImageID { get; set; }
        public int CheckNumber { get; set; }
        public decimal CheckValue { get; set; }
        public Guid UserDepositAccount { get; set; }
        public Guid SelectedBank { get; set; }

        /// <summary>
        /// The account as the service sent it.
        /// </summary>
        public UserDepositAccountEditor Account { get; set; }

        UserDepositAccountEditor _SelectedAccount { get; set; }
        /// <summary>
        /// A picker clears its choice when its list arrives after it; the account is kept and shown
        /// again once the picker has filled its list.
        /// </summary>
        [JsonIgnore]
        public UserDepositAccountEditor SelectedAccount
        {
            get
            {
                return _SelectedAccount;
            }
            set
            {
                if (value != null)
                {
                    _SelectedAccount = value;
                    UserDepositAccount = value.id;
                    OnPropertyChanged(nameof(SelectedAccount));
                }
                else
                {
                    Device.BeginInvokeOnMainThread(() => OnPropertyChanged(nameof(SelectedAccount)));
                }
            }
        }

        ImageSource _Image { get; set; }
        [JsonIgnore]
        public ImageSource Image
        {
            get
            {
                return _Image;
            }
            set
            {
                _Image = value;
                OnPropertyChanged(nameof(Image));
            }
        }

        public EditCheckViewModel(Guid checkImageId)
        {
            CheckImageID = checkImageId;
            GetImage();
        }

        /// <summary>
        /// The check's account is taken from accounts by id, so a picker over them shows it.
        /// </summary>
        public EditCheckViewModel(ApiUserDepositedCheck check, IEnumerable<UserDepositAccountEditor> accounts = null) : this(check.CheckImageID)
        {
            CheckNumber = check.CheckNumber;
            CheckValue = check.CheckValue;
            SelectedBank = check.SelectedBank;
            Account = check.Account;
            SelectedAccount = accounts?.FirstOrDefault(m => m.id == check.UserDepositAccount) ?? check.Account;
            UserDepositAccount = check.UserDepositAccount;
        }

        private async Task GetImage()
        {
            Image = await ImageService.GetImage(CheckImageID);
        }
    }
}
