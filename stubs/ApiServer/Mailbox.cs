// Stands in for the mail service's data behind its web API: one account's mailbox, held in memory and
// changed by the calls the app makes (see Program.cs).
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Newtonsoft.Json;
using TorneVex;
using TorneVex.Models;
using TorneVex.Models.Api;
using TorneVex.Types;
using TorneVex.Types.Models.Api;
using TorneVex.Types.Models.Api.accountInfoResponses;
using TorneVex.Types.Models.Requests;
using TorneVex.Types.Models.Requests.AddressRequests;

namespace ApiServer
{
    /// <summary>
    /// A way to forward, priced as a base cost plus a cost per ounce.
    /// </summary>
    public class CarrierOption
    {
        public Guid id { get; set; }
        public ShippingCarrierType Carrier { get; set; }
        public string Description { get; set; }
        public decimal BaseCost { get; set; }
        public decimal CostPerOz { get; set; }
        public byte? MinDeliveryTime { get; set; }
        public byte? MaxDeliveryTime { get; set; }
        public int MaxItems { get; set; }
        public bool International { get; set; }
        public bool Packages { get; set; }
        public bool Checks { get; set; }
    }

    public class Mailbox
    {
        public const int PageSize = 10;

        public AccountTypeInfo AccountTypeInfo { get; set; }
        public List<AccountUsage.UsageMonth> UsageData { get; set; }
        public HowToAddress HowToAddress { get; set; }
        public NotificationOptionsViewModel NotificationSettings { get; set; }
        public Sharing Sharing { get; set; }
        public List<ApiFolder> Folders { get; set; }
        public List<UserApiMailItem> Mail { get; set; }
        public Dictionary<Guid, string> ImageFiles { get; set; }
        public Dictionary<Guid, string> Documents { get; set; }
        public string LabelFile { get; set; }
        public List<ApiUserAddress> Addresses { get; set; }
        public List<CarrierOption> Carriers { get; set; }
        public List<UserDepositAccountEditor> DepositAccounts { get; set; }
        public List<ApiUserMailShipment> Shipments { get; set; }
        public List<ApiUserCheckShipment> CheckShipments { get; set; }
        public int NextTaskId { get; set; }
        public int NextShipmentId { get; set; }
        public HashSet<string> Devices { get; } = new HashSet<string>();
        public Dictionary<int, string> TaskNotes { get; } = new Dictionary<int, string>();
        public List<string> Shared { get; } = new List<string>();
        Account account;

        public void Init(Account owner)
        {
            account = owner;
            // Shipped items are the mailbox's own mail items.
            foreach (var item in Shipments.SelectMany(s => s.Items))
                item.MailItem = Find(item.MailItem.ID);
            foreach (var deposit in DepositAccounts)
                deposit.UserID = owner.UserId;
            foreach (var shipment in CheckShipments)
            {
                shipment.MailItems = shipment.MailItems.Select(m => Find(m.ID)).ToList();
                foreach (var check in shipment.Items)
                    check.Account = DepositAccount(check.UserDepositAccount);
                shipment.Address = shipment.Address ?? BankAddress(shipment.Items[0].Account);
            }
            Refresh();
        }

        public static ApiError Bad(string message, string field = null, string fieldMessage = null) =>
            new ApiError(400, message, field == null ? null : new Dictionary<string, string[]> { { field, new[] { fieldMessage } } });

        static ApiError NotFound(string what) => new ApiError(404, what + " was not found.");

        static T Copy<T>(T value) => JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value));

        /// <summary>
        /// Brings what is worked out from the state up to date before an answer is sent.
        /// </summary>
        public void Refresh()
        {
            foreach (var mail in Mail)
                mail.RequestableTasks = Requestable(mail);
            foreach (var folder in AllFolders(Folders))
                folder.ItemCount = Mail.Count(m => !m.deleted && m.FolderId == folder.id);
        }

        #region mail
        public UserApiMailItem Find(Guid id) => Mail.FirstOrDefault(m => m.ID == id) ?? throw NotFound("The mail item");

        static bool Pending(UserApiMailItem mail, TaskNameId type) => mail.Tasks.Any(t => t.Type == type && t.CompleteDate == null);

        List<TaskNameId> Requestable(UserApiMailItem mail)
        {
            if (mail.deleted)
                return new List<TaskNameId> { TaskNameId.Undelete, TaskNameId.Delete };
            var tasks = new List<TaskNameId>();
            bool gone = (mail.Status & (MailStatus.Forwarded | MailStatus.Destroyed | MailStatus.Returned)) != 0;
            bool opened = mail.Status.HasFlag(MailStatus.InternalsScanned);
            if (!gone)
            {
                if (!opened)
                    tasks.AddRange(mail.isPackage
                        ? new[] { TaskNameId.OpenScan, TaskNameId.ScanForContentsOnly, TaskNameId.DescribeContents }
                        : new[] { TaskNameId.OpenScan, TaskNameId.OpenScanAndShred, TaskNameId.QuickScan, TaskNameId.FlexScan });
                if (mail.HasDocument)
                    tasks.Add(TaskNameId.Rescan);
                if (opened && mail.MailImages.Any(i => !i.isEnvelope))
                    tasks.Add(TaskNameId.CheckDeposit);
                tasks.AddRange(new[] { TaskNameId.Forward, TaskNameId.Return, TaskNameId.Shred, TaskNameId.ShredAndDelete, TaskNameId.Junk });
                if (!mail.Status.HasFlag(MailStatus.Hold))
                    tasks.Add(TaskNameId.Hold);
            }
            tasks.AddRange(new[] { TaskNameId.Delete, TaskNameId.MoveMail });
            return tasks.Where(t => t == TaskNameId.CheckDeposit || !Pending(mail, t)).ToList();
        }

        public object Page(IEnumerable<UserApiMailItem> items, int skip)
        {
            var list = items.OrderByDescending(m => m.CreateDate).ThenBy(m => m.ID).Skip(skip).ToList();
            return new { Items = list.Take(PageSize), MoreToLoad = list.Count > PageSize };
        }

        public object Inbox(Guid? folderId)
        {
            if (folderId.HasValue && !AllFolders(Folders).Any(f => f.id == folderId))
                throw NotFound("The folder");
            return Page(Mail.Where(m => !m.deleted && m.FolderId == folderId), 0);
        }

        /// <summary>
        /// The page after the given item, in the list that item is shown in.
        /// </summary>
        public object More(Guid compareId)
        {
            var last = Find(compareId);
            var list = Mail.Where(m => m.deleted == last.deleted && (last.deleted || m.FolderId == last.FolderId))
                .OrderByDescending(m => m.CreateDate).ThenBy(m => m.ID).ToList();
            return Page(list, list.IndexOf(last) + 1);
        }

        /// <summary>
        /// Moves the item to Deleted; deleting it again removes it for good.
        /// </summary>
        public bool Delete(Guid mailId)
        {
            var mail = Find(mailId);
            if (Pending(mail, TaskNameId.Forward))
                throw Bad("This item is in a shipment; remove it from the shipment first.");
            if (mail.deleted)
                Mail.Remove(mail);
            mail.deleted = true;
            return true;
        }

        public bool Move(MoveToFolderRequest request)
        {
            var mail = Find(request.itemID);
            if (request.folderID == Guid.Empty)
                request.folderID = null;
            if (request.folderID.HasValue && !AllFolders(Folders).Any(f => f.id == request.folderID))
                throw NotFound("The folder");
            mail.FolderId = request.folderID;
            return true;
        }

        public object Image(Guid id)
        {
            if (!Mail.Any(m => m.Images.Any(i => i.ID == id)) || !ImageFiles.TryGetValue(id, out var file))
                throw NotFound("The image");
            return new { ImageData = Store.File(file), MimeType = file.EndsWith(".png") ? "image/png" : "image/jpeg" };
        }

        public byte[] Document(Guid mailId)
        {
            var mail = Find(mailId);
            if (!mail.HasDocument || !Documents.TryGetValue(mail.ID, out var file))
                throw NotFound("The document");
            return Store.File(file);
        }

        public UserApiMailItem AddTask(Guid mailId, TaskNameId type, string notes)
        {
            var mail = Find(mailId);
            if (type == TaskNameId.Forward || type == TaskNameId.CheckDeposit)
                throw Bad("Request this through a shipment.");
            if (!Requestable(mail).Contains(type))
                throw Bad($"{type.GetDescription()} can't be requested for this item.");
            AddTask(mail, type, notes);
            return mail;
        }

        UserApiMailTask AddTask(UserApiMailItem mail, TaskNameId type, string notes = null)
        {
            var task = new UserApiMailTask { ID = NextTaskId++, Type = type, RequestDate = DateTime.Now };
            mail.Tasks.Add(task);
            if (!string.IsNullOrEmpty(notes))
                TaskNotes[task.ID] = notes;
            return task;
        }

        static void RemoveTask(UserApiMailItem mail, TaskNameId type) =>
            mail.Tasks.Remove(mail.Tasks.FirstOrDefault(t => t.Type == type && t.CompleteDate == null));

        public UserApiMailItem PackageReturn(PackageReturnRequestModel request)
        {
            var mail = Find(request.MailId);
            if (request.LabelData == null || request.LabelData.Length == 0)
                throw Bad("The request is invalid.", "LabelData", "Attach the return label.");
            return AddTask(mail.ID, TaskNameId.Return, $"Return label: {request.LabelData.Length} bytes, {(request.IsImageFile ? "image" : "PDF")}");
        }

        /// <summary>
        /// Withdraws a task not yet accepted; withdrawing a Forward task takes the item out of its shipment.
        /// </summary>
        public UserApiMailItem CancelTask(int taskId)
        {
            var mail = Mail.FirstOrDefault(m => m.Tasks.Any(t => t.ID == taskId)) ?? throw NotFound("The task");
            var task = mail.Tasks.First(t => t.ID == taskId);
            if (task.AcceptDate != null || task.CompleteDate != null)
                throw Bad("This task has already been accepted and can no longer be cancelled.");
            if (task.Type == TaskNameId.Forward)
            {
                var shipment = OpenShipment;
                if (shipment == null || !shipment.Items.Any(i => i.MailItem.ID == mail.ID))
                    throw Bad("This item's shipment has been submitted and can no longer be changed.");
                RemoveFromShipment(new RemoveFromShipmentModel { MailId = mail.ID, ShipmentId = shipment.Id });
            }
            else
                mail.Tasks.Remove(task);
            return mail;
        }

        public UserApiMailItem SetCheckImages(CheckImagesRequest request)
        {
            var mail = Find(request.MailId);
            foreach (var image in request.Images ?? new CheckImage[0])
                (mail.MailImages.FirstOrDefault(i => i.ID == image.ImageId) ?? throw NotFound("The image")).isCheck = image.IsCheck;
            return mail;
        }

        public string ShareToEmail(ShareToEmail request)
        {
            Document(request.docId);
            if (request.Email == null || !request.Email.Contains("@"))
                throw Bad("The request is invalid.", "Email", "Enter a valid email address.");
            Shared.Add($"{request.docId} to {request.Email}");
            return "Sent to " + request.Email;
        }

        public IntegrationUploadResponse ShareToIntegration(ShareToIntegration request)
        {
            Document(request.docId);
            bool linked = request.Integration == IntegrationType.Box ? Sharing.HasBox
                : request.Integration == IntegrationType.Dropbox ? Sharing.HasDropbox
                : request.Integration == IntegrationType.Evernote ? Sharing.HasEvernote
                : request.Integration == IntegrationType.GoogleDrive ? Sharing.HasGoogle
                : request.Integration == IntegrationType.OneDrive && Sharing.HasOneDrive;
            var name = request.Integration.GetDescription();
            if (!linked)
                return new IntegrationUploadResponse { Message = name + " is not linked to your account.", Result = IntegrationUploadResponse.Status.Error };
            Shared.Add($"{request.docId} to {name}");
            return new IntegrationUploadResponse { Message = "Uploaded to " + name, Result = IntegrationUploadResponse.Status.Success };
        }
        #endregion

        #region folders
        static IEnumerable<ApiFolder> AllFolders(IEnumerable<ApiFolder> folders) =>
            folders.SelectMany(f => new[] { f }.Concat(AllFolders(f.Children ?? Enumerable.Empty<ApiFolder>())));

        ApiFolder Folder(Guid id) => AllFolders(Folders).FirstOrDefault(f => f.id == id) ?? throw NotFound("The folder");

        public ApiMailFolders GetFolders() => new ApiMailFolders
        {
            Folders = Folders.OrderBy(f => f.Order).ToList(),
            Inbox = Mail.Count(m => !m.deleted && m.FolderId == null),
            Holds = Mail.Count(m => !m.deleted && m.Status.HasFlag(MailStatus.Hold)),
            Deleted = Mail.Count(m => m.deleted)
        };

        public ApiFolder CreateFolder(FolderCreateRequest request)
        {
            if (string.IsNullOrWhiteSpace(request.Name))
                throw Bad("The request is invalid.", "Name", "Enter a name for the folder.");
            var parent = request.ParentID.HasValue ? Folder(request.ParentID.Value) : null;
            var siblings = parent == null ? Folders : parent.Children ?? new List<ApiFolder>();
            if (siblings.Any(f => string.Equals(f.Name, request.Name.Trim(), StringComparison.OrdinalIgnoreCase)))
                throw Bad("The request is invalid.", "Name", "A folder with this name already exists.");
            var folder = new ApiFolder
            {
                id = Guid.NewGuid(),
                Name = request.Name.Trim(),
                Order = request.Order,
                Type = request.Type == ItemType.Invalid ? ItemType.Mail : request.Type,
                Children = new List<ApiFolder>()
            };
            if (parent == null)
                Folders.Add(folder);
            else
                parent.Children = siblings.Append(folder).ToList();
            return folder;
        }

        public ApiFolder RenameFolder(FolderRenameRequest request)
        {
            if (string.IsNullOrWhiteSpace(request.Name))
                throw Bad("The request is invalid.", "Name", "Enter a name for the folder.");
            var folder = Folder(request.id);
            folder.Name = request.Name.Trim();
            return folder;
        }

        /// <summary>
        /// Removes the folder and those inside it; their items go back to the inbox.
        /// </summary>
        public bool DeleteFolder(Guid id)
        {
            var folder = Folder(id);
            var gone = AllFolders(new[] { folder }).Select(f => f.id).ToList();
            foreach (var mail in Mail.Where(m => m.FolderId.HasValue && gone.Contains(m.FolderId.Value)))
                mail.FolderId = null;
            if (folder.Parent == null)
                Folders.Remove(folder);
            else
                folder.Parent.Children = folder.Parent.Children.Where(f => f != folder).ToList();
            return true;
        }
        #endregion

        #region account and addresses
        public GetAll GetAll() => new GetAll
        {
            AccountInfo = new AccountInfo { BoxNumber = account.BoxNumber, PrimaryEmail = account.User },
            AccountTypeInfo = new AccountTypeInfo
            {
                Type = AccountTypeInfo.Type,
                Flags = AccountTypeInfo.Flags,
                AccountLimits = AccountTypeInfo.AccountLimits
            },
            AccountUsage = new AccountUsage { AccountLimits = AccountTypeInfo.AccountLimits, UsageData = UsageData },
            HowToAddress = new HowToAddress
            {
                Mail = HowToAddress.Mail.Select(m => string.Format(m, account.BoxNumber)).ToList(),
                Packages = string.Format(HowToAddress.Packages, account.BoxNumber),
                Fax = HowToAddress.Fax
            },
            NotificationSettings = NotificationSettings,
            Sharing = Sharing
        };

        /// <summary>
        /// Stores the settings sent; one left null keeps its value.
        /// </summary>
        public NotificationOptionsViewModel SaveSettings(NotificationOptionsViewModel settings)
        {
            var stored = Newtonsoft.Json.Linq.JObject.FromObject(NotificationSettings);
            stored.Merge(Newtonsoft.Json.Linq.JObject.FromObject(settings), new Newtonsoft.Json.Linq.JsonMergeSettings { MergeNullValueHandling = Newtonsoft.Json.Linq.MergeNullValueHandling.Ignore });
            return NotificationSettings = stored.ToObject<NotificationOptionsViewModel>();
        }

        public static AddressOptions AddressOptions() => new AddressOptions
        {
            USStates = Enum.GetValues(typeof(StateCode)).Cast<StateCode>().Distinct().ToDictionary(s => s.ToString(), s => s.GetDescription()),
            Countries = Enum.GetValues(typeof(Country)).Cast<Country>().Distinct().ToDictionary(c => c.ToString(), c => c.GetDescription())
        };

        ApiUserAddress Address(Guid id) => Addresses.FirstOrDefault(a => a.id == id) ?? throw NotFound("The address");

        static Dictionary<string, string[]> Validate(object model, IEnumerable<ValidationResult> more = null)
        {
            var results = new List<ValidationResult>();
            Validator.TryValidateObject(model, new ValidationContext(model), results, true);
            var errors = results.Concat(more ?? Enumerable.Empty<ValidationResult>())
                .GroupBy(r => r.MemberNames.FirstOrDefault() ?? "")
                .ToDictionary(g => g.Key, g => g.Select(r => r.ErrorMessage).ToArray());
            return errors.Count == 0 ? null : errors;
        }

        /// <summary>
        /// Adds or updates an address after checking it as the service's address rules say.
        /// </summary>
        public AddressUpdated SaveAddress(AddressEdit edit, bool add)
        {
            var address = add ? new ApiUserAddress { id = Guid.NewGuid() } : Address(edit.id);
            if (!Enum.TryParse(edit.Country, true, out Country country) || !Enum.IsDefined(typeof(Country), country))
                throw Bad("The request is invalid.", "Country", "Choose a country.");
            var check = new BaseAddress { Address1 = edit.Address1, Address2 = edit.Address2, City = edit.City, State = edit.State, Zip = edit.Zip, Country = country, TelNumber = edit.TelNumber };
            var errors = Validate(check, check.Address1 == null || check.Zip == null || check.State == null ? null : BaseAddress.Validate(check).ToList());
            if (string.IsNullOrWhiteSpace(edit.FirstName) || string.IsNullOrWhiteSpace(edit.LastName))
                (errors = errors ?? new Dictionary<string, string[]>())["FirstName"] = new[] { "Enter the first and last name." };
            if (errors != null)
                throw new ApiError(400, "The address is not valid.", errors);

            address.FirstName = edit.FirstName;
            address.LastName = edit.LastName;
            address.Address1 = edit.Address1;
            address.Address2 = edit.Address2;
            address.City = edit.City;
            address.State = edit.State;
            address.Zip = edit.Zip;
            address.Country = country.ToString();
            address.CountryDescription = country.GetDescription();
            address.TelNumber = edit.TelNumber;
            address.RequiresCustoms = check.requiresCustoms;
            address.isValidated = true;
            if (add)
                Addresses.Add(address);
            if (edit.isPrimary || Addresses.Count == 1)
                foreach (var other in Addresses)
                    other.isPrimary = other == address;
            return new AddressUpdated { Address = address, Suggestions = new List<ApiUserAddress>() };
        }

        public bool DeleteAddress(Guid id)
        {
            var address = Address(id);
            if (OpenShipment?.Address.id == id)
                throw Bad("This address is used by your open shipment.");
            Addresses.Remove(address);
            if (address.isPrimary && Addresses.Any())
                Addresses[0].isPrimary = true;
            return true;
        }

        UserDepositAccountEditor DepositAccount(Guid id) => DepositAccounts.FirstOrDefault(a => a.id == id) ?? throw NotFound("The deposit account");

        public UserDepositAccountEditor SaveDepositAccount(UserDepositAccountEditor edit, bool add)
        {
            var errors = Validate(edit, edit.Zip == null || edit.State == null ? null : BaseAddress.Validate(edit).ToList());
            if (errors != null)
                throw new ApiError(400, "The deposit account is not valid.", errors);
            var old = add ? null : DepositAccount(edit.id);
            edit.id = add ? Guid.NewGuid() : old.id;
            edit.UserID = account.UserId;
            edit.verified = !add && old.verified && old.AccountNumber == edit.AccountNumber && old.Routing == edit.Routing;
            if (add)
                DepositAccounts.Add(edit);
            else
                DepositAccounts[DepositAccounts.IndexOf(old)] = edit;
            return edit;
        }

        public bool DeleteDepositAccount(Guid id)
        {
            var deposit = DepositAccount(id);
            if (OpenCheckShipment != null && (OpenCheckShipment.Address.id == id || OpenCheckShipment.Items.Any(c => c.UserDepositAccount == id)))
                throw Bad("This account is used by your open check shipment.");
            DepositAccounts.Remove(deposit);
            return true;
        }
        #endregion

        #region forwarding
        /// <summary>
        /// Whether same-day shipping is offered to this account's mailbox.
        /// </summary>
        public bool SameDayAvailable { get; set; }

        static bool International(ApiUserAddress address) => address.Country != Country.US.ToString() || address.RequiresCustoms;

        /// <summary>
        /// The cost of sending these items with this option, or null where it can't take them.
        /// </summary>
        static decimal? Cost(CarrierOption option, ApiUserAddress address, ICollection<UserApiMailItem> items, int checks = 0)
        {
            if (option.International != International(address) || items.Count + checks > option.MaxItems
                || (!option.Packages && items.Any(m => m.isPackage)) || (checks > 0 && !option.Checks))
                return null;
            return Math.Round(option.BaseCost + option.CostPerOz * (items.Sum(m => m.WeightOz ?? 1m) + checks), 2);
        }

        ApiAddressForwardingOption Options(ApiUserAddress address, ICollection<UserApiMailItem> items, int checks, IEnumerable<ApiUserAddress> all)
        {
            var check = new BaseAddress { Country = Enum.Parse<Country>(address.Country), State = address.State };
            return new ApiAddressForwardingOption
            {
                Address = address.ToFormattedString(),
                Country = check.Country,
                id = address.id,
                isPrimary = address.isPrimary,
                isInternational = check.isInternational,
                requiresCustoms = address.RequiresCustoms,
                Carriers = Carriers.Where(o => Cost(o, address, items, checks).HasValue).GroupBy(o => o.Carrier).Select(g => new ApiCarrier
                {
                    Name = g.Key.ToString(),
                    Options = g.Select(o => new ApiCarrierOption
                    {
                        id = o.id,
                        Description = o.Description,
                        EstimatedCost = Cost(o, address, items, checks).Value,
                        MinDeliveryTime = o.MinDeliveryTime,
                        MaxDeliveryTime = o.MaxDeliveryTime,
                        MaxItems = o.MaxItems,
                        CostByAddressId = all.ToDictionary(a => a.id, a => Cost(o, a, items, checks))
                    }).ToList()
                }).ToList()
            };
        }

        public List<ApiAddressForwardingOption> ForwardingOptions(List<Guid> mailIds)
        {
            var items = mailIds.Count > 0 ? mailIds.Select(Find).ToList() : OpenShipment?.Items.Select(i => i.MailItem).ToList() ?? new List<UserApiMailItem>();
            return Addresses.Select(a => Options(a, items, 0, Addresses)).Where(o => o.Carriers.Count > 0).ToList();
        }

        public ApiCheckDepositForwardingOptions CheckOptions()
        {
            var banks = DepositAccounts.Select(BankAddress).ToList();
            int checks = Math.Max(1, OpenCheckShipment?.Items.Count ?? 0);
            return new ApiCheckDepositForwardingOptions
            {
                Options = banks.Select(b => Options(b, new List<UserApiMailItem>(), checks, banks)).ToList(),
                Accounts = DepositAccounts
            };
        }

        /// <summary>
        /// The costs to the primary address with insurance for the item's new value ($1.50 per $100).
        /// </summary>
        public List<ApiCarrierOption> EstimateInsurance(Guid mailId, decimal value)
        {
            var address = OpenShipment?.Address ?? Addresses.FirstOrDefault(a => a.isPrimary) ?? throw Bad("Add an address first.");
            var insurance = Math.Ceiling(value / 100m) * 1.50m;
            return Options(address, new List<UserApiMailItem> { Find(mailId) }, 0, new[] { address }).Carriers.SelectMany(c => c.Options)
                .Select(o => { o.EstimatedCost += insurance; return o; }).ToList();
        }

        static ApiUserAddress BankAddress(UserDepositAccountEditor bank) => new ApiUserAddress
        {
            id = bank.id,
            FirstName = bank.BankName,
            LastName = bank.BranchName,
            Address1 = bank.Address1,
            Address2 = bank.Address2,
            City = bank.City,
            State = bank.State,
            Zip = bank.Zip,
            Country = bank.Country.ToString(),
            CountryDescription = bank.Country.GetDescription(),
            TelNumber = bank.TelNumber,
            isValidated = true,
            RequiresCustoms = bank.requiresCustoms
        };

        /// <summary>
        /// Sets the shipment's address and carrier option and prices it.
        /// </summary>
        void Route(IApiUserShipment shipment, ApiUserAddress address, Guid optionId, ICollection<UserApiMailItem> items, int checks)
        {
            var option = Carriers.FirstOrDefault(o => o.id == optionId) ?? throw Bad("The request is invalid.", "ForwardingOptionId", "Choose a forwarding option.");
            shipment.EstimatedCost = Cost(option, address, items, checks)
                ?? throw Bad($"{option.Description} can't take this shipment to this address.");
            shipment.Address = Copy(address);
            shipment.Carrier = option.Carrier;
            shipment.CarrierOption = option.Description;
            shipment.CarrierOptionId = option.id;
        }

        void Reprice(IApiUserShipment shipment)
        {
            if (shipment is ApiUserMailShipment mail)
                Route(mail, mail.Address, mail.CarrierOptionId, mail.Items.Select(i => i.MailItem).ToList(), 0);
            else if (shipment is ApiUserCheckShipment checks)
                Route(checks, checks.Address, checks.CarrierOptionId, new List<UserApiMailItem>(), checks.Items.Count);
        }

        public ApiUserMailShipment OpenShipment => Shipments.FirstOrDefault(s => s.Submitted == null);
        public ApiUserCheckShipment OpenCheckShipment => CheckShipments.FirstOrDefault(s => s.Submitted == null);

        public T Open<T>(List<T> shipments, int id) where T : class, IApiUserShipment
        {
            var shipment = shipments.FirstOrDefault(s => s.Id == id);
            if (shipment == null)
                throw NotFound("The shipment");
            if (shipment.Submitted != null)
                throw Bad("This shipment has been submitted and can no longer be changed.");
            return shipment;
        }

        ApiUserShipmentMailItem ShipItem(ApiUserAddress address, UserApiMailItem mail, string description, decimal? value, InternationalContentsType type, Country? madeIn)
        {
            if (mail.deleted || Pending(mail, TaskNameId.Forward) || (mail.Status & (MailStatus.Forwarded | MailStatus.Destroyed | MailStatus.Returned)) != 0)
                throw Bad("This item can't be forwarded.");
            var item = new ApiUserShipmentMailItem { MailItem = mail, Description = description, Value = value, CustomsType = type, CountryOfManufacture = madeIn };
            CheckCustoms(address, item);
            return item;
        }

        /// <summary>
        /// At submit it asks no more than the app's rule for a complete item (ShipmentMailItem.NeedsDetails):
        /// a value and a description; a contents type is asked when the details are entered.
        /// </summary>
        static void CheckCustoms(ApiUserAddress address, ApiUserShipmentMailItem item, bool submitting = false)
        {
            if (!address.RequiresCustoms)
                return;
            var errors = new Dictionary<string, string[]>();
            if (string.IsNullOrWhiteSpace(item.Description))
                errors["ItemDescription"] = new[] { "Describe the contents for customs." };
            if (submitting ? item.Value == null : !(item.Value > 0))
                errors["ItemValue"] = new[] { "Enter the value of the contents for customs." };
            if (!submitting && item.CustomsType == InternationalContentsType.Invalid)
                errors["ContentsType"] = new[] { "Choose the type of contents for customs." };
            if (errors.Count > 0)
                throw new ApiError(400, "Customs details are needed for " + address.CountryDescription + ".", errors);
        }

        public ApiUserMailShipment CreateShipment(CreateShipmentModel request)
        {
            if (OpenShipment != null)
                throw Bad("You already have an open shipment.");
            if (request.SameDay && !SameDayAvailable)
                throw Bad("Same-day shipping is not available now.");
            var address = Address(request.AddressId);
            var mail = Find(request.MailId);
            var shipment = new ApiUserMailShipment
            {
                Items = new List<ApiUserShipmentMailItem> { ShipItem(address, mail, request.ItemDescription, request.ItemValue, request.ContentsType, request.CountryOfManufacture) },
                SameDay = request.SameDay
            };
            Route(shipment, address, request.ForwardingOptionId, new[] { mail }, 0);
            shipment.Id = NextShipmentId++;
            AddTask(mail, TaskNameId.Forward);
            if (request.SubmitShipment)
                shipment.Submitted = DateTime.Now;
            Shipments.Add(shipment);
            return shipment;
        }

        public T UpdateShipment<T>(T shipment, IUpdateShipmentModel request) where T : IApiUserShipment
        {
            if (shipment is ApiUserMailShipment mail)
            {
                var address = Address(request.AddressId);
                Route(mail, address, request.ForwardingOptionId, mail.Items.Select(i => i.MailItem).ToList(), 0);
            }
            else if (shipment is ApiUserCheckShipment checks)
                Route(checks, BankAddress(DepositAccount(request.AddressId)), request.ForwardingOptionId, new List<UserApiMailItem>(), checks.Items.Count);
            return shipment;
        }

        public ApiUserShipmentMailItem AddToShipment(AddToShipmentModel request)
        {
            var shipment = OpenShipment ?? throw Bad("You have no open shipment.");
            var mail = Find(request.MailId);
            var item = ShipItem(shipment.Address, mail, request.ItemDescription, request.ItemValue, request.ContentsType, request.CountryOfManufacture);
            shipment.Items.Add(item);
            try
            {
                Reprice(shipment);
            }
            catch
            {
                shipment.Items.Remove(item);
                throw;
            }
            AddTask(mail, TaskNameId.Forward);
            return item;
        }

        /// <summary>
        /// Takes the item out of the open shipment; a shipment left empty is deleted.
        /// </summary>
        public UserApiMailItem RemoveFromShipment(IRemoveFromShipmentModel request)
        {
            var shipment = Open(Shipments, request.ShipmentId);
            var item = shipment.Items.FirstOrDefault(i => i.MailItem.ID == request.MailId) ?? throw NotFound("The item in this shipment");
            shipment.Items.Remove(item);
            RemoveTask(item.MailItem, TaskNameId.Forward);
            if (shipment.Items.Count == 0)
                Shipments.Remove(shipment);
            else
                Reprice(shipment);
            return item.MailItem;
        }

        public ApiUserShipmentMailItem UpdateShipmentItem(UpdateShipmentItemModel request)
        {
            var shipment = OpenShipment ?? throw Bad("You have no open shipment.");
            var item = shipment.Items.FirstOrDefault(i => i.MailItem.ID == request.MailId) ?? throw NotFound("The item in this shipment");
            var edited = new ApiUserShipmentMailItem { MailItem = item.MailItem, Description = request.ItemDescription, Value = request.ItemValue, CustomsType = request.ContentsType, CountryOfManufacture = request.CountryOfManufacture };
            CheckCustoms(shipment.Address, edited);
            shipment.Items[shipment.Items.IndexOf(item)] = edited;
            return edited;
        }

        public bool SetSameDay(SameDayShippingModel request)
        {
            IApiUserShipment shipment = Shipments.FirstOrDefault(s => s.Id == request.Id) as IApiUserShipment
                ?? CheckShipments.FirstOrDefault(s => s.Id == request.Id) ?? throw NotFound("The shipment");
            if (shipment.Submitted != null)
                throw Bad("This shipment has been submitted and can no longer be changed.");
            if (request.SameDay && !SameDayAvailable)
                throw Bad("Same-day shipping is not available now.");
            shipment.SameDay = request.SameDay;
            return true;
        }

        public bool Submit(IApiUserShipment shipment)
        {
            if (shipment is ApiUserMailShipment mail)
                foreach (var item in mail.Items)
                    CheckCustoms(mail.Address, item, true);
            shipment.Submitted = DateTime.Now;
            return true;
        }

        /// <summary>
        /// Reopens a submitted shipment that has not been accepted yet.
        /// </summary>
        public T Unsubmit<T>(List<T> shipments, int id) where T : class, IApiUserShipment
        {
            var shipment = shipments.FirstOrDefault(s => s.Id == id) ?? throw NotFound("The shipment");
            if (shipment.Submitted == null)
                throw Bad("This shipment has not been submitted.");
            if (shipment.Accepted != null)
                throw Bad("This shipment has already been accepted and can no longer be changed.");
            if (shipments.Any(s => s.Submitted == null))
                throw Bad("You already have an open shipment.");
            shipment.Submitted = null;
            return shipment;
        }

        public bool DeleteShipment<T>(List<T> shipments) where T : class, IApiUserShipment
        {
            var shipment = shipments.FirstOrDefault(s => s.Submitted == null);
            if (shipment == null)
                throw Bad("You have no open shipment.");
            if (shipment is ApiUserMailShipment mail)
                foreach (var item in mail.Items)
                    RemoveTask(item.MailItem, TaskNameId.Forward);
            if (shipment is ApiUserCheckShipment checks)
                foreach (var item in checks.MailItems)
                    RemoveTask(item, TaskNameId.CheckDeposit);
            shipments.Remove(shipment);
            return true;
        }

        public byte[] Labels(int id)
        {
            IApiUserShipment shipment = Shipments.FirstOrDefault(s => s.Id == id) as IApiUserShipment ?? CheckShipments.FirstOrDefault(s => s.Id == id);
            if (shipment == null || !shipment.HasShippingLabels)
                throw NotFound("The shipping label");
            return Store.File(LabelFile);
        }
        #endregion

        #region checks
        UserApiMailItem CheckMail(Guid imageId) => Mail.FirstOrDefault(m => !m.deleted && m.MailImages.Any(i => i.ID == imageId && i.isCheck));

        /// <summary>
        /// Checks the deposits as the check form's rules say and finds their images and accounts.
        /// </summary>
        List<ApiUserDepositedCheck> Deposits(IEnumerable<ICheckEditModel> checks, ApiUserCheckShipment into)
        {
            var list = (checks ?? Enumerable.Empty<ICheckEditModel>()).ToList();
            if (list.Count == 0)
                throw Bad("The request is invalid.", "CheckEditModels", "Add at least one check.");
            var errors = new Dictionary<string, string[]>();
            var deposits = new List<ApiUserDepositedCheck>();
            for (int i = 0; i < list.Count; i++)
            {
                var c = list[i];
                foreach (var error in Validate(new CheckEditModel { CheckImageID = c.CheckImageID, CheckNumber = c.CheckNumber, CheckValue = c.CheckValue, UserDepositAccount = c.UserDepositAccount, SelectedBank = c.SelectedBank }) ?? new Dictionary<string, string[]>())
                    errors[$"CheckEditModels[{i}].{error.Key}"] = error.Value;
                if (CheckMail(c.CheckImageID) == null)
                    errors[$"CheckEditModels[{i}].CheckImageID"] = new[] { "Invalid mail image" };
                else if (CheckShipments.Any(s => s != into && s.Items.Any(d => d.CheckImageID == c.CheckImageID)) || list.Take(i).Any(d => d.CheckImageID == c.CheckImageID))
                    errors[$"CheckEditModels[{i}].CheckImageID"] = new[] { "This check is already in a deposit." };
                var deposit = DepositAccounts.FirstOrDefault(a => a.id == c.UserDepositAccount);
                if (deposit == null)
                    errors[$"CheckEditModels[{i}].UserDepositAccount"] = new[] { "Choose a deposit account." };
                deposits.Add(new ApiUserDepositedCheck { CheckImageID = c.CheckImageID, CheckNumber = c.CheckNumber, CheckValue = c.CheckValue, UserDepositAccount = c.UserDepositAccount, Account = deposit, SelectedBank = c.SelectedBank });
            }
            if (errors.Count > 0)
                throw new ApiError(400, "The checks are not valid.", errors);
            return deposits;
        }

        void Deposit(ApiUserCheckShipment shipment, List<ApiUserDepositedCheck> checks)
        {
            var before = shipment.MailItems?.ToList() ?? new List<UserApiMailItem>();
            shipment.Items = checks;
            shipment.MailItems = checks.Select(c => CheckMail(c.CheckImageID)).Distinct().ToList();
            foreach (var mail in before.Except(shipment.MailItems))
                RemoveTask(mail, TaskNameId.CheckDeposit);
            foreach (var mail in shipment.MailItems.Except(before))
                AddTask(mail, TaskNameId.CheckDeposit);
        }

        public ApiUserCheckShipment CreateCheckShipment(CreateCheckShipmentRequest request)
        {
            if (request.CreateShipment && OpenCheckShipment != null)
                throw Bad("You already have an open check shipment.");
            if (request.SameDay && !SameDayAvailable)
                throw Bad("Same-day shipping is not available now.");
            var shipment = new ApiUserCheckShipment { SameDay = request.SameDay, MailItems = new List<UserApiMailItem>() };
            var checks = Deposits(request.CheckEditModels, shipment);
            Route(shipment, BankAddress(DepositAccount(request.AddressId)), request.ForwardingOptionId, new List<UserApiMailItem>(), checks.Count);
            Deposit(shipment, checks);
            shipment.Id = NextShipmentId++;
            if (!request.CreateShipment)
                shipment.Submitted = DateTime.Now;
            CheckShipments.Add(shipment);
            return shipment;
        }

        /// <summary>
        /// Replaces the shipment's checks, or adds to them.
        /// </summary>
        public ApiUserCheckShipment SetChecks(ApiUserCheckShipment shipment, IEnumerable<ICheckEditModel> checks, bool add)
        {
            var list = Deposits(add ? shipment.Items.Cast<ICheckEditModel>().Concat(checks ?? Enumerable.Empty<ICheckEditModel>()) : checks, shipment);
            Route(shipment, shipment.Address, shipment.CarrierOptionId, new List<UserApiMailItem>(), list.Count);
            Deposit(shipment, list);
            return shipment;
        }
        #endregion
    }
}
