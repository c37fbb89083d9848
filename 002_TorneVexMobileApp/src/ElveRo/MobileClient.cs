/*
 * Wraps the mobile app's calls to the mail service behind one static facade over a single, lazily
 * created ElveRoClient. Each method names a relative endpoint and packs its arguments into a
 * request model or anonymous object. It passes these to the client's MobileGet or MobilePost and
 * returns the typed Response, so the caller decides what to do with a failure; HandleErrorResponse
 * turns a bad response into a dialog. Many methods raise the static OnLoading event with true
 * before the request and false after, so the UI can show progress. Sign-in goes through TryLogin
 * and TryPasscode, and LogOut clears the client's auth without replacing the client.
 */
using Acr.UserDialogs;
using Newtonsoft.Json;
using Plugin.FirebasePushNotification;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using SelteVex;
using ElveRo;
using TorneVex.Models;
using TorneVex.Models.Api;
using TorneVex.MobileApp;
using TorneVex.MobileApp.Helpers;
using TorneVex.MobileApp.Models;
using TorneVex.MobileApp.ViewModels;
using TorneVex.Types.Models;
using TorneVex.Types.Models.Api;
using TorneVex.Types.Models.Api.accountInfoResponses;
using TorneVex.Types.Models.Requests;
using TorneVex.Types.Models.Requests.AddressRequests;
using Xamarin.Essentials;

namespace ElveRo
{
    public static class MobileClient
    {
        /// <summary>
        /// Passed as the first constructor argument when the shared client is built.
        /// </summary>
        const string ClientName = "ElveRoApp";
        const bool Production = true;
        const string TestURL = "https://livetest.mailservice.example";
        const string ProductionURL = "https://my.mailservice.example";
        /// <summary>
        /// Every request and the billing link are built from this base address, so changing it
        /// moves the whole app to another server. The SERVICE_URL environment setting, when set,
        /// takes the place of the production address.
        /// </summary>
        public static string ServiceUrl => Environment.GetEnvironmentVariable("SERVICE_URL") is string url && url != "" ? url : ProductionURL;
        /// <summary>
        /// Recomputed from ServiceUrl on every read, so it follows SERVICE_URL even after the
        /// client exists. HandleErrorResponse opens it when the server reports a payment issue.
        /// </summary>
        public static string BillingRedirectUrl => ServiceUrl + "/Account/BillingRedirect";
        /// <summary>
        /// Backing field for Client; stays null until the first read of Client.
        /// </summary>
        private static ElveRoClient _Client;
        public static ElveRoClient Client
        {
            get
            {
                // The client is built once, on the first read, and reused afterwards. The base
                // address and the app version are captured at that moment, so a later change to
                // SERVICE_URL does not move requests already going through this instance.
                if (_Client == null)
                    _Client = new ElveRoClient(ClientName, "", VersionTracking.CurrentVersion, ServiceUrl, "api/v2", "login", "login/passcode");
                return _Client;
            }
        }
        public static async Task<ElveRoClient.Response<ApiMailItemsResponse>> GetMailItems(Guid? folderId)
        {
            // OnLoading(true) and OnLoading(false) bracket the request so subscribers can show and
            // hide a loading indicator around the folder fetch.
            OnLoad(true);
            // A null folderId is still sent as part of the anonymous query object; GetMail uses
            // the same endpoint but deserializes into ApiItemsResponse instead.
            var retval = await Client.MobileGet<ApiMailItemsResponse>("inbox/", new { folderId });
            OnLoad(false);
            return retval;
        }
        /// <summary>
        /// Fetches one item afresh, e.g. after one of its tasks changed.
        /// </summary>
        public static async Task<ElveRoClient.Response<MailItem>> GetMailItem(Guid id)
        {
            // No OnLoading events are raised here, so a refresh of a single item does not trigger
            // the loading indicator.
            return await Client.MobileGet<MailItem>("inbox/item", new { id });
        }
        public static async Task<ElveRoClient.Response<ApiMailItemsResponse>> GetMoreMail2(Guid compareID)
        {

            // The type is fixed to ItemType.New, so this method cannot ask the server for more
            // items of any other type. The result is read as ApiMailItemsResponse, while
            // GetMoreMail reads the same endpoint as ApiItemsResponse.
            return await Client.MobileGet<ApiMailItemsResponse>("inbox/more", new { compareID, type = ItemType.New });
        }
        public static async Task<ElveRoClient.Response<ApiMailItemsResponse>> GetDeleted2()
        {
            OnLoad(true);
            // Same endpoint as GetDeleted, read into the MailItem-based response type.
            var retval = await Client.MobileGet<ApiMailItemsResponse>("inbox/deleted");
            OnLoad(false);
            return retval;
        }
        public static async Task<ElveRoClient.Response<ApiMailItemsResponse>> GetHolds2()
        {
            OnLoad(true);
            // Same endpoint as GetHolds, read into the MailItem-based response type.
            var retval = await Client.MobileGet<ApiMailItemsResponse>("inbox/holds");
            OnLoad(false);
            return retval;
        }
        public static async Task<ElveRoClient.Response<MailItem>> RequestTask2(TaskRequest request)
        {
            // Only the mail ID and the task ID are taken from the request. request.IMail must not
            // be null, or reading its ID throws before anything is sent. The updated item comes
            // back as a MailItem, whereas RequestTask reads the same endpoint as UserApiMailItem.
            return await Client.MobilePost<MailItem>("task/create", model: new TaskRequestModel()
            {
                MailId = request.IMail.ID,
                TaskType = request.TaskId
            });
        }

        public static async Task<ElveRoClient.Response<MailItem>> RequestTaskWithNotes2(TaskRequest request, string Notes)
        {
            // Like RequestTask2, but the notes text is sent along with the task on a separate
            // endpoint.
            return await Client.MobilePost<MailItem>("task/createwithnotes", model: new TaskRequestWithNotesModel()
            {
                MailId = request.IMail.ID,
                TaskType = request.TaskId,
                Notes = Notes
            });
        }
        public static async Task<ElveRoClient.Response<MailItem>> RequestRescan(RescanRequestModel request)
        {
            // The caller's model is posted as given, with no fields added here.
            return await Client.MobilePost<MailItem>("task/rescan", model: request);
        }

        public static async Task<ElveRoClient.Response<UserApiMailItem>> RequestPackageReturn(PackageReturnRequestModel request)
        {
            // Unlike the other task calls, the result is read as UserApiMailItem.
            return await Client.MobilePost<UserApiMailItem>("task/packagereturn", model: request);
        }
        public static async Task<ElveRoClient.Response<MailItem>> CancelTask2(TaskCancelModel model)
        {
            // Same endpoint as CancelTask; only the response type differs.
            return await Client.MobilePost<MailItem>("task/cancel", model: model);
        }
        public static async Task<ElveRoClient.Response<ApiMailFolders>> GetMailFolders2()
        {
            // Duplicate of GetMailFolders on the same endpoint and with the same result type.
            return await Client.MobileGet<ApiMailFolders>("folders");
        }
        public static async Task HandleErrorResponse(ElveRoClient.BadResponseInfo response)
        {
            // The payment check comes first, so a payment problem shows the billing prompt
            // whatever the HTTP status is.
            if (response.PaymentIssue)
            {
                // ConfirmAsync returns true only when "Open billing" is chosen; "Close" dismisses
                // the prompt without opening anything.
                if (await UserDialogs.Instance.ConfirmAsync("Payment failed.", "Payment failed", "Open billing", "Close"))
                {
                    await Browser.OpenAsync(new Uri(BillingRedirectUrl), BrowserLaunchMode.SystemPreferred);
                }
            }
            else if (response.Status == System.Net.HttpStatusCode.BadRequest)
            {
                string errorMessage = response.Message;

                // The null-conditional makes a missing ModelState behave like an empty one, so
                // only the server message is shown.
                if (response.ModelState?.Any() == true)
                {
                    foreach (var kvp in response.ModelState)
                    {
                        // Only the first message for each key is appended, each on its own line.
                        // For example, Message "Invalid request" with ModelState { Zip:
                        // ["Required"], City: ["Too long", "Bad"] } gives "Invalid
                        // request\nRequired\nToo long".
                        errorMessage += "\n" + kvp.Value[0];
                    }
                }
                await UserDialogs.Instance.AlertAsync(errorMessage, "Error", "OK");
            }
            else if (response.Status != System.Net.HttpStatusCode.Unauthorized)
            {
                await UserDialogs.Instance.AlertAsync("Error, please try again", "Error", "OK");
            }
        }

        public static async Task<ElveRoClient.Response<MailItem>> SetCheckImages(CheckImagesRequest request)
        {
            // Posts the check image request and returns the refreshed item.
            return await Client.MobilePost<MailItem>("checks/images", model: request);
        }

        /// <summary>
        /// Receives true when a request starts and false when it ends.
        /// </summary>
        public delegate void LoadingEventHandler(bool loading);
        /// <summary>
        /// The event is static, so handlers stay attached for the life of the app until they are
        /// removed.
        /// </summary>
        public static event LoadingEventHandler OnLoading;
        /// <summary>
        /// Target type for GetImage's response: the raw bytes together with their MIME type.
        /// </summary>
        public class ImageResponse
        {
            public byte[] ImageData { get; set; }
            public string MimeType { get; set; }
        }
        #region login
        /// <summary>
        /// Raises OnLoading(true) before signing in and OnLoading(false) after. Any exception from
        /// the sign-in call is turned into a ConnectFailed response whose Message is "Network
        /// failure", so callers never see the exception.
        /// </summary>
        public static async Task<LogInResponse> TryLogin(string Username, string Password, Guid? mfa = null)
        {
            OnLoad(true);

            try
            {
                // The optional mfa value is passed straight to the client's login call.
                return await Client.DoLogin(Username, Password, mfa);
            }
            catch
            {
                return new LogInResponse()
                {
                    State = LogInState.ConnectFailed,
                    Message = "Network failure"
                };
            }
            finally
            {
                // Because this runs in finally, OnLoading(false) is raised on success, on failure
                // and when the catch builds its fallback response.
                OnLoad(false);
            }
        }
        /// <summary>
        /// Unlike TryLogin, exceptions from the passcode call are not caught and reach the caller.
        /// The finally still raises OnLoading(false).
        /// </summary>
        public static async Task<LogInResponse> TryPasscode(string Username, string Password, string code, bool remember)
        {
            OnLoad(true);
            try
            {
                return await Client.DoPasscode(Username, code, remember);
            }
            finally
            {
                OnLoad(false);
            }
        }
        public static async Task<ElveRoClient.Response<bool>> ResendCode(string username)
        {
            OnLoad(true);

            // The username is sent under the name accountId.
            var result = await Client.MobilePost<bool>("login/resendcode", new
            {
                accountId = username
            });

            OnLoad(false);
            return result;
        }

        #endregion

        #region inbox

        public static async Task<ElveRoClient.Response<ApiItemsResponse>> GetMail(Guid? folderId)
        {
            OnLoad(true);

            // Same request as GetMailItems, read into the older ApiItemsResponse shape.
            var retval = await Client.MobileGet<ApiItemsResponse>("inbox/", new { folderId });
            OnLoad(false);
            return retval;
        }

        public static async Task<ElveRoClient.Response<ApiItemsResponse>> GetMoreMail(Guid compareID)
        {
            // Same request as GetMoreMail2, with the type also fixed to ItemType.New.
            return await Client.MobileGet<ApiItemsResponse>("inbox/more", new { compareID, type = ItemType.New });
        }

        public static async Task<ElveRoClient.Response<ApiItemsResponse>> GetDeleted()
        {
            OnLoad(true);
            var result = await Client.MobileGet<ApiItemsResponse>("inbox/deleted");
            OnLoad(false);
            return result;
        }

        public static async Task<ElveRoClient.Response<ApiItemsResponse>> GetHolds()
        {
            OnLoad(true);
            var result = await Client.MobileGet<ApiItemsResponse>("inbox/holds");
            OnLoad(false);
            return result;
        }

        public static async Task<ElveRoClient.Response<ImageResponse>> GetImage(Guid id)
        {
            // Asks for the image by ID and reads the body into ImageResponse.
            return await Client.MobileGet<ImageResponse>("image", new { id });
        }

        public static async Task<ElveRoClient.Response<UserApiMailItem>> RequestTask(TaskRequest request)
        {
            // Same endpoint and payload as RequestTask2, but the server's answer is read as
            // UserApiMailItem.
            return await Client.MobilePost<UserApiMailItem>("task/create", model: new TaskRequestModel()
            {
                MailId = request.IMail.ID,
                TaskType = request.TaskId
            });
        }

        public static async Task<ElveRoClient.Response<UserApiMailItem>> RequestTaskWithNotes(TaskRequest request, string Notes)
        {
            // Same payload as RequestTaskWithNotes2, read as UserApiMailItem.
            return await Client.MobilePost<UserApiMailItem>("task/createwithnotes", model: new TaskRequestWithNotesModel()
            {
                MailId = request.IMail.ID,
                TaskType = request.TaskId,
                Notes = Notes
            });
        }

        public static async Task<ElveRoClient.Response<UserApiMailItem>> CancelTask(TaskCancelModel model)
        {
            // Posts the caller's cancel model and returns the item in its updated state.
            return await Client.MobilePost<UserApiMailItem>("task/cancel", model: model);
        }

        public static async Task<ElveRoClient.Response<bool>> Delete(MailRequest request)
        {
            // The request goes as the third positional argument, with null as the second, as it
            // does for the other inbox and address writes.
            return await Client.MobilePost<bool>("inbox/delete", null, request);
        }
        public static async Task<ElveRoClient.Response<bool>> Undelete(MailRequest request)
        {
            // Mirror of Delete on its own endpoint, with the same argument layout.
            return await Client.MobilePost<bool>("inbox/undelete", null, request);
        }

        public static async Task<ElveRoClient.Response<ApiMailFolders>> GetMailFolders()
        {
            return await Client.MobileGet<ApiMailFolders>("folders");
        }

        #endregion

        #region addresses
        public static async Task<List<ApiUserAddress>> GetAddresses()
        {
            OnLoad(true);
            // Uses Client.Get rather than MobileGet and returns the bare list. Callers get no
            // Response wrapper to pass to HandleErrorResponse.
            var retval = await Client.Get<List<ApiUserAddress>>("address");
            OnLoad(false);
            return retval;
        }

        public static async Task<ElveRoClient.Response<AddressUpdated>> AddAddress(AddressEdit edit)
        {
            // Returns the AddressUpdated result for the new address.
            return await Client.MobilePost<AddressUpdated>("address/add", null, edit);
        }
        public static async Task<ElveRoClient.Response<AddressUpdated>> EditAddress(ApiUserAddress edit)
        {
            // This overload and the next one post to the same endpoint. Which one runs depends on
            // the compile-time type of the argument.
            return await Client.MobilePost<AddressUpdated>("address/edit", null, edit);
        }
        public static async Task<ElveRoClient.Response<AddressUpdated>> EditAddress(AddressEdit edit)
        {
            return await Client.MobilePost<AddressUpdated>("address/edit", null, edit);
        }
        public static async Task<ElveRoClient.Response<bool>> DeleteAddress(AddressDeleteRequest request)
        {
            return await Client.MobilePost<bool>("address/delete", null, request);
        }
        public static async Task<ElveRoClient.Response<AddressOptions>> GetAddressOptions()
        {
            // Fetches the choices the address editor can offer.
            return await Client.MobileGet<AddressOptions>("address/options");
        }
        #endregion

        #region accountInfo
        public static async Task<ElveRoClient.Response<GetAll>> GetAccountInfo()
        {
            // Returns everything the account screen needs in one GetAll response.
            return await Client.MobileGet<GetAll>("accountInfo");
        }
        public static async Task SetNotificationSettings(NotificationOptionsViewModel model)
        {
            // The response is awaited but then discarded, so callers learn nothing about whether
            // the settings were accepted.
            await Client.MobilePost<HttpResponseMessage>("accountInfo/settings", model: model);
        }
        #endregion

        #region shipments

        public static async Task<ElveRoClient.Response<List<ApiAddressForwardingOption>>> GetForwardingOptions(Guid[] MailId, int? shipmentId = null)
        {
            OnLoad(true);

            // The array of mail IDs and the optional shipment ID travel together in one query
            // object. A null shipmentId is still included in it.
            var result = await Client.MobileGet<List<ApiAddressForwardingOption>>("forwardingOptions", new { MailId, shipmentId });
            OnLoad(false);

            return result;
        }

        public static async Task<ElveRoClient.Response<ApiCheckDepositForwardingOptions>> GetCheckDepositOptions(int? shipmentId = null)
        {
            OnLoad(true);

            // Only the optional shipment ID is sent; the check options are not tied to particular
            // mail items.
            var result = await Client.MobileGet<ApiCheckDepositForwardingOptions>("forwardingOptions/checks", new { shipmentId });
            OnLoad(false);

            return result;
        }

        public static async Task<ElveRoClient.Response<List<ApiCarrierOption>>> GetInsuranceEstimate(Guid MailId, decimal NewValue)
        {
            OnLoad(true);

            // Asks for carrier options re-priced for NewValue as the item's declared value.
            var result = await Client.MobileGet<List<ApiCarrierOption>>("forwardingOptions/estimateinsurance", new { MailId, NewValue });
            OnLoad(false);

            return result;
        }

        public static async Task<ElveRoClient.Response<bool>> GetSameDayShippingAvailability()
        {
            OnLoad(true);

            var result = await Client.MobileGet<bool>("forwardingOptions/sameday");
            OnLoad(false);

            return result;
        }

        public static async Task<ElveRoClient.Response<bool>> SetSameDayShipping(int shipmentId, bool sameDay)
        {
            OnLoad(true);

            // The shipment ID and the flag are wrapped in SameDayShippingModel before posting.
            var result = await Client.MobilePost<bool>("shipments/sameday", model: new SameDayShippingModel()
            {
                Id = shipmentId,
                SameDay = sameDay
            });

            OnLoad(false);

            return result;
        }

        public static async Task<ElveRoClient.Response<ApiUserMailShipment>> CreateShipment(CreateShipmentModel model)
        {
            // Returns the shipment the server created from the caller's model.
            return await Client.MobilePost<ApiUserMailShipment>("shipments/create", model: model);
        }
        public static async Task<ElveRoClient.Response<ApiUserMailShipment>> UpdateShipment(UpdateShipmentModel model)
        {
            return await Client.MobilePost<ApiUserMailShipment>("shipments/update", model: model);
        }

        public static async Task<ElveRoClient.Response<ApiUserShipmentMailItem>> AddToShipment(AddToShipmentModel model)
        {
            // Returns the shipment line created for the added item.
            return await Client.MobilePost<ApiUserShipmentMailItem>("shipments/add", model: model);
        }

        public static async Task<ElveRoClient.Response<UserApiMailItem>> RemoveFromShipment(Guid MailId, int ShipmentId)
        {
            // The anonymous object's property names MailId and ShipmentId become the payload field
            // names. Renaming the parameters changes what is sent.
            return await Client.MobilePost<UserApiMailItem>("shipments/remove", model: new { MailId, ShipmentId });
        }

        public static async Task<ElveRoClient.Response<ApiUserShipmentMailItem>> UpdateShipmentItem(UpdateShipmentItemModel model)
        {
            // Posts changes to a single shipment line and returns that line.
            return await Client.MobilePost<ApiUserShipmentMailItem>("shipments/updateitem", model: model);
        }

        public static async Task<ElveRoClient.Response<ApiUserMailShipment>> SetShipmentConsolidate(ConsolidateShipmentModel model)
        {
            // Returns the whole shipment after the consolidation setting changes.
            return await Client.MobilePost<ApiUserMailShipment>("shipments/consolidate", model: model);
        }

        public static async Task<ElveRoClient.Response<bool>> SubmitShipment(int ShipmentId)
        {
            // Here the ID goes as ShipmentId in an anonymous object, while UnsubmitShipment wraps
            // it as Id in ShipmentOwnershipModel.
            return await Client.MobilePost<bool>("shipments/submit", model: new { ShipmentId });
        }

        public static async Task<ElveRoClient.Response<ApiUserMailShipment>> UnsubmitShipment(int ShipmentId)
        {
            return await Client.MobilePost<ApiUserMailShipment>("shipments/unsubmit", model: new ShipmentOwnershipModel()
            {
                Id = ShipmentId
            });
        }

        public static async Task<ElveRoClient.Response<bool>> DeleteShipment()
        {
            // Sends no model and no shipment ID, unlike SubmitShipment and UnsubmitShipment.
            return await Client.MobilePost<bool>("shipments/delete", model: null);
        }

        public static async Task<ElveRoClient.Response<ApiUserMailShipment>> GetOpenShipment()
        {
            // Reads the currently open shipment with no arguments.
            return await Client.MobileGet<ApiUserMailShipment>("shipments");
        }

        public static async Task<ElveRoClient.Response<List<ApiUserMailShipment>>> GetShipmentHistory()
        {
            return await Client.MobileGet<List<ApiUserMailShipment>>("shipments/history");
        }
        #endregion

        #region folders

        public static async Task<ElveRoClient.Response<ApiFolder>> CreateFolder(FolderCreateRequest request)
        {
            // Returns the folder as the server created it.
            return await Client.MobilePost<ApiFolder>("folders/create", model: request);
        }

        public static async Task<ElveRoClient.Response<bool>> DeleteFolder(Guid id)
        {
            // The bare Guid is wrapped in FolderDeleteRequest, whose property is the lowercase id.
            return await Client.MobilePost<bool>("folders/delete", model: new FolderDeleteRequest()
            {
                id = id
            });
        }

        public static async Task<ElveRoClient.Response<ApiFolder>> RenameFolder(FolderRenameRequest request)
        {
            return await Client.MobilePost<ApiFolder>("folders/rename", model: request);
        }

        public static async Task<ElveRoClient.Response<bool>> MoveToFolder(MoveToFolderRequest request)
        {
            // Moving mail lives under the inbox endpoints, even though it sits in the folders
            // region.
            return await Client.MobilePost<bool>("inbox/move", null, request);
        }

        #endregion
        #region Documents

        public static async Task<ElveRoClient.Response<byte[]>> GetDocument(Guid Id)
        {
            // The document body is deserialized straight into a byte array.
            return await Client.MobileGet<byte[]>("documents", new { Id });
        }

        public static async Task<ElveRoClient.Response<byte[]>> GetShippingLabels(int shipmentId)
        {
            // The shipment ID is sent through ShipmentOwnershipModel as the query object of a GET,
            // and the labels come back as raw bytes.
            return await Client.MobileGet<byte[]>("shipments/labels", new ShipmentOwnershipModel()
            {
                Id = shipmentId
            });
        }
        #endregion

        #region checks

        /// <summary>
        /// Check operations from here on are expression-bodied, but they follow the same pattern as
        /// the methods above.
        /// </summary>
        public static async Task<ElveRoClient.Response<IEnumerable<UserDepositAccountEditor>>> GetDepositAccounts() => await Client.MobileGet<IEnumerable<UserDepositAccountEditor>>("checks/accounts");

        public static async Task<ElveRoClient.Response<UserDepositAccountEditor>> AddAccount(IUserDepositAccount request) => await Client.MobilePost<UserDepositAccountEditor>("checks/addaccount", null, request);

        public static async Task<ElveRoClient.Response<UserDepositAccountEditor>> EditAccount(IUserDepositAccount request) => await Client.MobilePost<UserDepositAccountEditor>("checks/editaccount", null, request);

        /// <summary>
        /// Ownership of the deposit account is expressed by the request model posted here.
        /// </summary>
        public static async Task<ElveRoClient.Response<bool>> DeleteAccount(CheckAccountOwnershipModel request) => await Client.MobilePost<bool>("checks/deleteaccount", null, request);

        public static async Task<ElveRoClient.Response<ApiUserCheckShipment>> CreateCheckShipment(CreateCheckShipmentRequest request) => await Client.MobilePost<ApiUserCheckShipment>("checks/create", null, request);

        /// <summary>
        /// An explicit null query is passed where other GET calls omit the argument.
        /// </summary>
        public static async Task<ElveRoClient.Response<ApiUserCheckShipment>> GetOpenCheckShipment() => await Client.MobileGet<ApiUserCheckShipment>("checks", null);

        public static async Task<ElveRoClient.Response<ApiUserCheckShipment>> UpdateCheckShipment(UpdateShipmentModel model) => await Client.MobilePost<ApiUserCheckShipment>("checks/update", null, model);

        public static async Task<ElveRoClient.Response<ApiUserCheckShipment>> UpdateChecks(UpdateChecksRequest model) => await Client.MobilePost<ApiUserCheckShipment>("checks/updatechecks", null, model);

        /// <summary>
        /// The ID is wrapped in CheckShipmentSubmitModel as ShipmentId, while UnsubmitCheckShipment
        /// wraps it as Id in ShipmentOwnershipModel.
        /// </summary>
        public static async Task<ElveRoClient.Response<bool>> SubmitCheckShipment(int ShipmentId) => await Client.MobilePost<bool>("checks/submit", null, new CheckShipmentSubmitModel()
        {
            ShipmentId = ShipmentId
        });

        /// <summary>
        /// Both the second and third arguments are null, so nothing identifies the check shipment
        /// in the request.
        /// </summary>
        public static async Task<ElveRoClient.Response<bool>> DeleteCheckShipment() => await Client.MobilePost<bool>("checks/delete", null, null);

        /// <summary>
        /// The edit models are sent together as CheckEditModels in one AddCheckToShipmentRequest.
        /// </summary>
        public static async Task<ElveRoClient.Response<ApiUserCheckShipment>> AddToCheckShipment(IEnumerable<ICheckEditModel> checks) => await Client.MobilePost<ApiUserCheckShipment>("checks/addtoshipment", null, new AddCheckToShipmentRequest()
        {
            CheckEditModels = checks
        });

        public static async Task<ElveRoClient.Response<List<ApiUserCheckShipment>>> GetCheckHistory() => await Client.MobileGet<List<ApiUserCheckShipment>>("checks/history");

        public static async Task<ElveRoClient.Response<ApiUserCheckShipment>> UnsubmitCheckShipment(int ShipmentId)
        {
            // Returns the check shipment after it has been unsubmitted.
            return await Client.MobilePost<ApiUserCheckShipment>("checks/unsubmit", model: new ShipmentOwnershipModel()
            {
                Id = ShipmentId
            });
        }
        #endregion

        public static async Task DeviceAdd(DeviceAddRequest request)
        {
            // As in SetNotificationSettings, the result is awaited and then dropped.
            await Client.MobilePost<HttpResponseMessage>("device/add", model: request);

        }
        public static async Task DeviceRemove(DeviceRemoveRequest request)
        {
            // The result is dropped here as well, so callers get no status back.
            await Client.MobilePost<HttpResponseMessage>("device/remove", model: request);
        }

        public static async Task<ElveRoClient.Response<string>> ShareToEmail(Guid docId, string email)
        {
            // Returns the server's string reply to the email share.
            return await Client.MobilePost<string>("pdf/email", model: new ShareToEmail()
            {
                docId = docId,
                Email = email
            });
        }

        public static async Task<ElveRoClient.Response<IntegrationUploadResponse>> ShareToIntegration(Guid docId, IntegrationType integration)
        {
            // The chosen integration is sent along with the document ID.
            return await Client.MobilePost<IntegrationUploadResponse>("pdf/integration", model: new ShareToIntegration()
            {
                docId = docId,
                Integration = integration
            });
        }

        public static async Task<byte[]> GetAvatar(string email)
        {
            // The avatar address is built from the lowercased hash of the email. The query string
            // asks Gravatar for a 38-pixel image and for an identicon when the email has no
            // avatar.
            var uri = new Uri($"https://www.gravatar.com/avatar/" + StringExtensions.CalculateMD5Hash(email).ToLower() + "?s=38&d=identicon");
            // This goes through ExecuteHttpUri with an absolute URI, so the call bypasses
            // ServiceUrl.
            var response = await Client.ExecuteHttpUri(SelteVex.Client.HttpMethod.GET, uri);
            if (response.IsSuccessStatusCode)
            {
                return await response.Content.ReadAsByteArrayAsync();
            }
            // A non-success status gives an empty array rather than null, so callers can test
            // Length. Exceptions from the request itself are not caught.
            return new byte[0];
        }

        /// <summary>
        /// Every OnLoading notification in this class passes through here. The null-conditional
        /// lets calls run with no subscribers attached.
        /// </summary>
        private static void OnLoad(bool loading) => OnLoading?.Invoke(loading);

        internal static void LogOut()
        {
            // Only the stored auth is purged; the same client instance is kept and reused for the
            // next sign-in. If no client exists yet, reading Client here creates one first.
            Client.PurgeAuth();
        }
    }
}
