/*
 * Decides whether a video can play and, when it cannot yet, fetches a licence from the service and
 * then acquires the content key, reporting through OnLicenceOk, OnLicenceFailed or OnLicenceError.
 * Validate either raises OK at once or calls PlayerEST_DownloadGetLicense, whose reply comes back
 * through the DataProvider events. On success the video is found by key, given the licence data
 * and saved, then an OOBLicenseAcquirer requests the key asynchronously and its completion raises
 * OK or failed. Service error codes are mapped to failure message types. The Users set and
 * DataProvider passed in are shared with the caller, and Users is saved at several points.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Browser;
using System.Windows.Media.Animation;
using System.Windows.Media;
using PlayerOOB.Helper;
using PlayerOOB.Data;
using PlayerOOB.UI.Entity;

namespace PlayerOOB.UI.Service
{
    public class MediaLicenser
    {
        #region EVENTS
        /// <summary>
        /// OK carries the video, its owning user and the device id; Failed carries a MessageType;
        /// Error carries the service message text.
        /// </summary>
        public event EventHandler<MediaLiceseOkEventArgs>       OnLicenceOk;
        public event EventHandler<MediaLiceseFailedEventArgs>   OnLicenceFailed;
        public event EventHandler<MediaLiceseErrorEventArgs>    OnLicenceError;
        #endregion

        #region ATTRIBUTES
        private Dictionary<APIServicesType, ProviderType> dicAPI;
        private Dictionary<ProviderType, string> dicProviderTypeUrl;

        #endregion

        #region PROPERTIES
        private Users Users { get; set; }

        private DataProvider DataProvider { get; set; }
        #endregion

        #region CONSTRUCTORS
        public MediaLicenser(Users users, DataProvider dataProvider)
        {
            Users = users;
            DataProvider = dataProvider;

            DataProvider.PlayerEstGetLicenser_Ok -= DataProvider_PlayerEstGetLicenser_Ok;
            DataProvider.PlayerEstGetLicenser_Error -= DataProvider_PlayerEstGetLicenser_Error;

            DataProvider.PlayerEstGetLicenser_Ok += DataProvider_PlayerEstGetLicenser_Ok;
            DataProvider.PlayerEstGetLicenser_Error += DataProvider_PlayerEstGetLicenser_Error;



            // Routes the playerestgetlicense call to the configured MicroFwk address.
            dicProviderTypeUrl = new Dictionary<ProviderType, string>();
            dicProviderTypeUrl.Add(ProviderType.MicroFwk, Config.CurrentConfig.MicroFwk);

            dicAPI = new Dictionary<APIServicesType, ProviderType>();
            dicAPI.Add(APIServicesType.playerestgetlicense, ProviderType.MicroFwk);

        }
        #endregion

        #region METHODS
        public void Validate(Video video)
        {
            LogHelper.SaveLog("MediaLicenser:validatePlay");
            // Users is saved before the check; the owning user supplies the credentials for the
            // licence request.
            DataService.SaveUsers(Users);
            User u = Users.GetUser(video);

            bool HasUsableLicense = video.hasUsableLicense();
            //Ejecutar el servicio que consulta la licencia
            // Si no tiene CKID o no tiene licencia vigente se dispara el servicio

            if (!video.HasKID || !HasUsableLicense)
            {
                LogHelper.SaveLog("MediaLicenser:Validate: playerestgetlicense ...");
                // Runs when the video has no KID or its licence is not usable; the result arrives
                // later in the Ok or Error handler, not here.
                DataProvider.PlayerEST_DownloadGetLicense(dicAPI[APIServicesType.playerestgetlicense], video.Identifier,
                                                          u.Identifier, u.Hash, u.HKS,
                                                          video.Group_id, video.Content_id, video.Dubsub, video.VideoQuality,
                                                          video.Download_id, "smooth_streaming", u.UserToken, u.Region);
            }
            else if (HasUsableLicense)
            {

                LogHelper.SaveLog("MediaLicenser:Validate: play");
                // A video with a KID and a usable licence plays without any server call.
                raiseLicenceOk(video);
            }
            else
            {
                LogHelper.SaveLog("MediaLicenser:Validate: renewLicense");
                video.VideoStatus = Video.Status.RenewLicense;
                DataService.SaveUsers(Users);
                raiseLicenseFailed(video, MessageType.ExpiredRent);

            }
        }
        #endregion

        #region EVENTS HANDLES
        private void DataProvider_PlayerEstGetLicenser_Error(object sender, PlayerRoutedEventArgs e)
        {
            // The video is looked up by the identifier carried in the error and may be null; codes
            // are compared with case-sensitive Equals.
            Video video = Users.GetVideo(e.ErrorException.Identifier);
            try
            {
                if (e.ErrorException.Code.Equals("attach_error_accountattachraiselimit"))
                {
                    raiseLicenseFailed(video, MessageType.AttachRaiseLimit);
                }
                else if (e.ErrorException.Code.Equals("attach_error_purchaseattachraiselimit"))
                {
                    raiseLicenseFailed(video, MessageType.PurchaseAttachRaiseLimit);
                }
                else if (e.ErrorException.Code.Equals("media_not_purchase") || e.ErrorException.Code.Equals("PLY_PLY_00007"))
                {
                    // A video with neither PlayerMedia nor a title is only marked Error and raises
                    // no event; any other known video goes to RenewLicense with an ExpiredRent
                    // failure, and no video at all gives an error event.
                    if (video != null && (video.PlayerMedia == null && string.IsNullOrEmpty(video.Title)))
                    {
                        video.VideoStatus = Video.Status.Error;
                    }
                    else if (video != null)
                    {
                        LogHelper.SaveLog("MediaLicenser:DataProvider_DataProviderGetLicenseError: RenewLicense " + e.ErrorException.Identifier);
                        video.VideoStatus = Video.Status.RenewLicense;
                        raiseLicenseFailed(video, MessageType.ExpiredRent);
                    }
                    else
                    {
                        raiseLicenseError(video, e.ErrorException.Message);
                        LogHelper.SaveLog("MediaLicenser:DataProvider_DataProviderGetLicenseError: RenewLicense No Video " + e.ErrorException.Identifier, e.ErrorException);
                    }
                }
                else
                {
                    //raise event raiseLicenceEventError
                    raiseLicenseError(video, e.ErrorException.Message);
                    LogHelper.SaveLog("MediaLicenser:DataProvider_DataProviderGetLicenseError: " + e.ErrorException.Identifier, e.ErrorException);
                }
            }
            catch (Exception error)
            {
                //raise event raiseLicenceEventError
                raiseLicenseError(video, e.ErrorException.Message);
                LogHelper.SaveLog("MediaLicenser:DataProvider_DataProviderGetLicenseError catch: ", error);
            }
        }

        private void DataProvider_PlayerEstGetLicenser_Ok(PlayerMediaLicenser playermedialicenser, RoutedEventArgs e)
        {
            // Without Entry and Response the reply is only logged and no event is raised, so
            // listeners waiting on this video hear nothing.
            if (playermedialicenser != null && playermedialicenser.Entry != null && playermedialicenser.Response != null)
            {
                LogHelper.SaveLog("MediaLicenser:DataProvider_DataProviderGetLicenseOk");

                Video video = Users.GetVideo(Video.GenerateKey(playermedialicenser.Entry.group_id, playermedialicenser.Entry.content_id, playermedialicenser.Entry.Quality));

                if (video == null)
                {
                    // Retries the lookup with an empty content id when the full group, content and
                    // quality key finds nothing.
                    video = Users.GetVideo(Video.GenerateKey(playermedialicenser.Entry.group_id, "", playermedialicenser.Entry.Quality));
                }
                // The video may have been removed while the licence was asked for.
                if (video == null) return;

                // The licence data and acquisition date are stored and saved before key
                // acquisition starts, so they persist even if acquisition fails.
                video.setMediaLicense(playermedialicenser);
                video.AdquisitionDate = playermedialicenser.Response.purchase.Adquisition_date;
                DataService.SaveUsers(Users);

                GetLicensePreDelivery(video, DataProvider.DeviceId);

            }
            else
            {
                LogHelper.SaveLog("MediaLicenser:DataProvider_DataProviderGetLicenseOk: playermedia.Response NULL");
            }
        }

        private void GetLicensePreDelivery(Video video, string DeviceId)
        {
            // Use this GUID
            Guid kid = new Guid(Convert.FromBase64String(video.KID));
            Uri uri = new Uri(video.Server_url);
            // Set up the acquirer
            LicenseAcquirer acquirer = new OOBLicenseAcquirer(video, DeviceId);
            // Challenge is inserted as a raw JSON value while the device id is quoted. Example:
            // Challenge {"a":1} and device D1 give {"customdata": {"a":1}, "device_id":"D1"}.
            acquirer.ChallengeCustomData = "{\"customdata\": " + video.Challenge + ", \"device_id\":\"" + DeviceId + "\"}";
            acquirer.LicenseServerUriOverride = uri;
            acquirer.AcquireLicenseCompleted += acquirer_AcquireLicenseCompleted;
            // The acquirer keeps the video and device id so the completion handler can recover
            // them from the sender.
            acquirer.AcquireLicenseAsync(kid, ContentKeyType.Aes128Bit, Guid.Empty);
        }

        void acquirer_AcquireLicenseCompleted(object sender, AcquireLicenseCompletedEventArgs e)
        {
            // Completions from any other acquirer type are ignored.
            if (sender is OOBLicenseAcquirer)
            {
                Video v = ((OOBLicenseAcquirer)sender).CurrentVideo;
                string deviceId = ((OOBLicenseAcquirer)sender).CurrentDeviceId;

                // Both an error and a cancellation are reported as LicenseAcquisitionProblem.
                if (e.Error != null || e.Cancelled)
                {
                    LogHelper.SaveLog("MediaLicenser:acquirer_AcquireLicenseCompleted Error/Canceled: " + e.Cancelled, e.Error);
                    raiseLicenseFailed(v, MessageType.LicenseAcquisitionProblem);
                }
                else
                {
                    LogHelper.SaveLog("MediaLicenser:acquirer_AcquireLicenseCompleted Success " + v.Identifier);
                    raiseLicenceOk(v);
                }
            }
        }

        #endregion

        #region PRIVATE METHODS
        //EVENTS LAUNCHERS
        private void raiseLicenseFailed(Video video, MessageType message)
        {
            // The raise helpers do nothing when no handler is attached.
            if (OnLicenceFailed != null)
                OnLicenceFailed(this, new MediaLiceseFailedEventArgs(video, message));

        }

        private void raiseLicenceOk(Video video)
        {
            // The owning user is looked up at raise time, not taken from the request.
            if (OnLicenceOk != null)
                OnLicenceOk(this, new MediaLiceseOkEventArgs(video, Users.GetUser(video), DataProvider.DeviceId));
        }

        private void raiseLicenseError(Video video, string message)
        {
            if (OnLicenceError != null)
                OnLicenceError(this, new MediaLiceseErrorEventArgs(video, message));
        }
        #endregion
    }
}
