/*
 * Copies values from LINQ to XML element trees into player data objects: logins, licences,
 * downloads, playback responses, offers, series and related groups. Each public Load overload
 * checks that source and target are non-null, then switches on the provider type and calls one
 * private loader. Most private loaders read named child elements through XElementService helpers
 * and use "", 0, false or a listed fallback when an element is missing. Nested objects are built
 * through constructors that take the provider type and a child element. The season loader also
 * reads the shared PlayerMedia.Current response, so that response must already be loaded when a
 * season is marked current.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Linq;
using System.Windows.Resources;
using PlayerOOB.Data;

namespace PlayerOOB.Data
{
    public partial class LoadFromXmlService
    {
        /// <summary>
        /// Entry point for ResulStatus. Like the overloads that follow, a null source or target
        /// skips all work, so a missing element never overwrites existing values. Only MicroFwk and
        /// Unknown reach the loader; any other provider type falls through the switch and leaves
        /// target unchanged.
        /// </summary>
        public static void Load(ProviderType providerType, XElement source, ResulStatus target)
        {
            if (source != null && target != null)
            {
                // Unknown shares the MicroFwk case, so callers that cannot tell the provider still
                // get the MicroFwk element layout.
                switch (providerType)
                {
                    case ProviderType.MicroFwk:
                    case ProviderType.Unknown:
                        Load_ResulStatus_MicroFwk(providerType, source, target);
                        break;
                }
            }
        }

        /// <summary>
        /// Fills licence-server data (server URL, challenge, play and renew URLs) from a response
        /// element; provider handling matches the overload above.
        /// </summary>
        public static void Load(ProviderType providerType, XElement source, PlayerMediaLicenserResponse target)
        {
            if (source != null && target != null)
            {
                switch (providerType)
                {
                    case ProviderType.MicroFwk:
                    case ProviderType.Unknown:
                        Load_PlayerMediaLicenserResponse_MicroFwk(providerType, source, target);
                        break;
                }
            }
        }

        /// <summary>
        /// Reads the licence request entry (group, content, quality) into target.
        /// </summary>
        public static void Load(ProviderType providerType, XElement source, PlayerMediaLicenserEntry target)
        {
            if (source != null && target != null)
            {
                switch (providerType)
                {
                    case ProviderType.MicroFwk:
                    case ProviderType.Unknown:
                        Load_PlayerMediaLicenserEntry_MicroFwk(providerType, source, target);
                        break;
                }
            }
        }

        /// <summary>
        /// Used for one download item; the element names read by its loader differ from the
        /// property names they fill.
        /// </summary>
        public static void Load(ProviderType providerType, XElement source, MediaDownload target)
        {
            if (source != null && target != null)
            {
                switch (providerType)
                {
                    case ProviderType.MicroFwk:
                    case ProviderType.Unknown:
                        Load_MediaDownload_MicroFwk(providerType, source, target);
                        break;
                }
            }
        }

        /// <summary>
        /// Appends every child of the response element to target.DownloadList, so calling it twice
        /// on the same target adds the items twice.
        /// </summary>
        public static void Load(ProviderType providerType, XElement source, PlayerEstGetMediaEnabledResulResponse target)
        {
            if (source != null && target != null)
            {
                switch (providerType)
                {
                    case ProviderType.MicroFwk:
                    case ProviderType.Unknown:
                        Load_PlayerEstGetMediaEnabledResulResponse_MicroFwk(providerType, source, target);
                        break;
                }
            }
        }

        /// <summary>
        /// Reads only an integer user_id into the entry.
        /// </summary>
        public static void Load(ProviderType providerType, XElement source, PlayerEstGetMediaEnabledResulEntry target)
        {
            if (source != null && target != null)
            {
                switch (providerType)
                {
                    case ProviderType.MicroFwk:
                    case ProviderType.Unknown:
                        Load_PlayerEstGetMediaEnabledResulEntry_MicroFwk(providerType, source, target);
                        break;
                }
            }
        }

        /// <summary>
        /// Validates arguments and dispatches like the others; the loader it reaches reads no
        /// elements.
        /// </summary>
        public static void Load(ProviderType providerType, XElement source, PlayerEstRemoveMediaEnabledResulResponse target)
        {
            if (source != null && target != null)
            {
                switch (providerType)
                {
                    case ProviderType.MicroFwk:
                    case ProviderType.Unknown:
                        Load_PlayerEstRemoveMediaEnabledResulResponse_MicroFwk(providerType, source, target);
                        break;
                }
            }
        }

        /// <summary>
        /// Same argument checks and dispatch as the response overload above; its loader also reads
        /// no elements.
        /// </summary>
        public static void Load(ProviderType providerType, XElement source, PlayerEstRemoveMediaEnabledResulEntry target)
        {
            if (source != null && target != null)
            {
                switch (providerType)
                {
                    case ProviderType.MicroFwk:
                    case ProviderType.Unknown:
                        Load_PlayerEstRemoveMediaEnabledResulEntry_MicroFwk(providerType, source, target);
                        break;
                }
            }
        }

        /// <summary>
        /// Fills the login response from flat child elements, all read as strings.
        /// </summary>
        public static void Load(ProviderType providerType, XElement source, LoginResulResponse target)
        {
            if (source != null && target != null)
            {
                switch (providerType)
                {
                    case ProviderType.MicroFwk:
                    case ProviderType.Unknown:
                        Load_LoginResulResponse_MicroFwk(providerType, source, target);
                        break;
                }
            }
        }

        /// <summary>
        /// Copies username and password text from the entry element.
        /// </summary>
        public static void Load(ProviderType providerType, XElement source, LoginResulEntry target)
        {
            if (source != null && target != null)
            {
                switch (providerType)
                {
                    case ProviderType.MicroFwk:
                    case ProviderType.Unknown:
                        Load_LoginResulEntry_MicroFwk(providerType, source, target);
                        break;
                }
            }
        }

        /// <summary>
        /// The one overload keyed to ProviderType.DataProvider instead of MicroFwk; Unknown still
        /// reaches it, but a MicroFwk caller gets no values loaded.
        /// </summary>
        public static void Load(ProviderType providerType, XElement source, HKSResulResponse target)
        {
            if (source != null && target != null)
            {
                switch (providerType)
                {
                    case ProviderType.DataProvider:
                    case ProviderType.Unknown:
                        Load_HKSResulResponse_DataProvider(providerType, source, target);
                        break;
                }
            }
        }

        /// <summary>
        /// Reads the tracking token.
        /// </summary>
        public static void Load(ProviderType providerType, XElement source, TrackResulEntry target)
        {
            if (source != null && target != null)
            {
                switch (providerType)
                {
                    case ProviderType.MicroFwk:
                    case ProviderType.Unknown:
                        Load_TrackResulEntry_MicroFwk(providerType, source, target);
                        break;
                }
            }
        }

        /// <summary>
        /// Reads a single boolean success flag.
        /// </summary>
        public static void Load(ProviderType providerType, XElement source, TrackResulResponse target)
        {
            if (source != null && target != null)
            {
                switch (providerType)
                {
                    case ProviderType.MicroFwk:
                    case ProviderType.Unknown:
                        Load_TrackResulResponse_MicroFwk(providerType, source, target);
                        break;
                }
            }
        }

        /// <summary>
        /// Main playback response; its loader dereferences several required child elements (media,
        /// media/duration, user, tracking, group) without null checks.
        /// </summary>
        public static void Load(ProviderType providerType, XElement source, PlayerMediaResponse target)
        {
            if (source != null && target != null)
            {
                switch (providerType)
                {
                    case ProviderType.MicroFwk:
                    case ProviderType.Unknown:
                        Load_PlayerMediaResponse_MicroFwk(providerType, source, target);
                        break;
                }
            }
        }

        /// <summary>
        /// Parental-rating data: the validation flag and the PIN hash string.
        /// </summary>
        public static void Load(ProviderType providerType, XElement source, PlayerMediaParentalRating target)
        {
            if (source != null && target != null)
            {
                switch (providerType)
                {
                    case ProviderType.MicroFwk:
                    case ProviderType.Unknown:
                        Load_PlayerMediaParentalRating_MicroFwk(providerType, source, target);
                        break;
                }
            }
        }

        /// <summary>
        /// Purchase state flags plus optional purchase dates.
        /// </summary>
        public static void Load(ProviderType providerType, XElement source, WasPurchased target)
        {
            if (source != null && target != null)
            {
                switch (providerType)
                {
                    case ProviderType.MicroFwk:
                    case ProviderType.Unknown:
                        Load_WasPurchased_MicroFwk(providerType, source, target);
                        break;
                }
            }
        }

        /// <summary>
        /// Extended metadata: keywords, genres, format, roles, media details.
        /// </summary>
        public static void Load(ProviderType providerType, XElement source, ExtendedDataCommon target)
        {
            if (source != null && target != null)
            {
                switch (providerType)
                {
                    case ProviderType.MicroFwk:
                    case ProviderType.Unknown:
                        Load_ExtendedDataCommon_MicroFwk(providerType, source, target);
                        break;
                }
            }
        }

        /// <summary>
        /// Reads the enabled flag and the expiration hours.
        /// </summary>
        public static void Load(ProviderType providerType, XElement source, FirstTime target)
        {
            if (source != null && target != null)
            {
                switch (providerType)
                {
                    case ProviderType.MicroFwk:
                    case ProviderType.Unknown:
                        Load_FirstTime_MicroFwk(providerType, source, target);
                        break;
                }
            }
        }

        /// <summary>
        /// Quality type and bitrate, both kept as strings.
        /// </summary>
        public static void Load(ProviderType providerType, XElement source, PlayerMediaQuality target)
        {
            if (source != null && target != null)
            {
                switch (providerType)
                {
                    case ProviderType.MicroFwk:
                    case ProviderType.Unknown:
                        Load_PlayerMediaQuality_MicroFwk(providerType, source, target);
                        break;
                }
            }
        }

        /// <summary>
        /// Login-check response, read with the same missing-element defaults as the other loaders.
        /// </summary>
        public static void Load(ProviderType providerType, XElement source, IsLoggedInResulResponse target)
        {
            if (source != null && target != null)
            {
                switch (providerType)
                {
                    case ProviderType.MicroFwk:
                    case ProviderType.Unknown:
                        Load_IsLoggedInResulResponse_MicroFwk(providerType, source, target);
                        break;
                }
            }
        }

        /// <summary>
        /// Offer data; most fields are loaded only when the offer element has an id child.
        /// </summary>
        public static void Load(ProviderType providerType, XElement source, OneOffer target)
        {
            if (source != null && target != null)
            {
                switch (providerType)
                {
                    case ProviderType.MicroFwk:
                    case ProviderType.Unknown:
                        Load_OneOffer_MicroFwk(providerType, source, target);
                        break;
                }
            }
        }

        /// <summary>
        /// Reads the preview flag and quality string for a media request.
        /// </summary>
        public static void Load(ProviderType providerType, XElement source, PlayerMediaEntry target)
        {
            if (source != null && target != null)
            {
                switch (providerType)
                {
                    case ProviderType.MicroFwk:
                    case ProviderType.Unknown:
                        Load_PlayerMediaEntry_MicroFwk(providerType, source, target);
                        break;
                }
            }
        }

        /// <summary>
        /// Common item data; its loader accepts either a wrapped common element or a flat layout.
        /// </summary>
        public static void Load(ProviderType providerType, XElement source, DataCommon target)
        {
            if (source != null && target != null)
            {
                switch (providerType)
                {
                    case ProviderType.MicroFwk:
                    case ProviderType.Unknown:
                        Load_DataCommon_MicroFwk(providerType, source, target);
                        break;
                }
            }
        }

        /// <summary>
        /// One language option entry of the playback response.
        /// </summary>
        public static void Load(ProviderType providerType, XElement source, PlayerMediaLangOption target)
        {
            if (source != null && target != null)
            {
                switch (providerType)
                {
                    case ProviderType.MicroFwk:
                    case ProviderType.Unknown:
                        Load_PlayerMediaLangOption_MicroFwk(providerType, source, target);
                        break;
                }
            }
        }

        /// <summary>
        /// Viewing-time data with duration, last and max blocks.
        /// </summary>
        public static void Load(ProviderType providerType, XElement source, VisTime target)
        {
            if (source != null && target != null)
            {
                switch (providerType)
                {
                    case ProviderType.MicroFwk:
                    case ProviderType.Unknown:
                        Load_VisTime_MicroFwk(providerType, source, target);
                        break;
                }
            }
        }

        /// <summary>
        /// max limits how many groups are appended; the default of 20 applies when callers omit it.
        /// The limit is checked only after a group is added, so max values of 0 or below still add
        /// one group.
        /// </summary>
        public static void Load(ProviderType providerType, XElement source, RelatedGroups target, int max = 20)
        {
            if (source != null && target != null)
            {
                switch (providerType)
                {
                    case ProviderType.MicroFwk:
                    case ProviderType.Unknown:
                        Load_RelatedGroups_MicroFwk(providerType, source, target, max);
                        break;
                }
            }
        }

        /// <summary>
        /// Named differently from the Load overloads; it rebuilds target.Seasons from a response
        /// element when that element is present.
        /// </summary>
        public static void Load_SeasonsAndEpisodes(ProviderType providerType, XElement source, Serie target)
        {
            if (source != null && target != null)
            {
                switch (providerType)
                {
                    case ProviderType.MicroFwk:
                    case ProviderType.Unknown:
                        LoadSeasonsAndEpisodes_Serie_MicroFwk(providerType, source, target);
                        break;
                }
            }
        }

        /// <summary>
        /// Concurrence policy: stream id, tick interval and retry count.
        /// </summary>
        public static void Load(ProviderType providerType, XElement source, PlayerMediaConcurrence target)
        {
            if (source != null && target != null)
            {
                switch (providerType)
                {
                    case ProviderType.MicroFwk:
                    case ProviderType.Unknown:
                        Load_PlayerMediaConcurrence_MicroFwk(providerType, source, target);
                        break;
                }
            }
        }

    }
}

namespace PlayerOOB.Data
{
    public partial class LoadFromXmlService
    {
        /// <summary>
        /// Reads status as an integer and msg as text, then the optional errors block. When errors
        /// is absent, error, code, errorsCode, errorsMessasge and errorsException keep whatever
        /// values target already held.
        /// </summary>
        private static void Load_ResulStatus_MicroFwk(ProviderType providerType, XElement source, ResulStatus target)
        {
            //Status
            target.status = source.Element("status") != null ? XElementService.GetXElementIntValue(source.Element("status")) : 0;
            target.msg = source.Element("msg") != null ? XElementService.GetXElementStringValue(source.Element("msg")) : "";
            XElement elementErrors = source.Element("errors");
            if (elementErrors != null)
            {
                target.error = elementErrors.Element("error") != null ? XElementService.GetXElementStringValue(elementErrors.Element("error")) : "";
                target.code = elementErrors.Element("code") != null ? XElementService.GetXElementStringValue(elementErrors.Element("code")) : "";
                // errorsCode reads the same code element as code on the line above, so the two
                // always hold the same text after a load.
                target.errorsCode = elementErrors.Element("code") != null ? XElementService.GetXElementStringValue(elementErrors.Element("code")) : "";
                target.errorsMessasge = elementErrors.Element("message") != null ? XElementService.GetXElementStringValue(elementErrors.Element("message")) : "";
                target.errorsException = elementErrors.Element("exception") != null ? XElementService.GetXElementStringValue(elementErrors.Element("exception")) : "";
            }
        }
        /// <summary>
        /// Loads four flat string fields; region, session values and date stay "" when their
        /// elements are missing. The date is kept as raw text and not parsed.
        /// </summary>
        private static void Load_HKSResulResponse_DataProvider(ProviderType providerType, XElement source, HKSResulResponse target)
        {
            //Vars
            target.region = source.Element("region") != null ? XElementService.GetXElementStringValue(source.Element("region")) : "";
            target.session_stringvalue = source.Element("session_stringvalue") != null ? XElementService.GetXElementStringValue(source.Element("session_stringvalue")) : "";
            target.session_parametername = source.Element("session_parametername") != null ? XElementService.GetXElementStringValue(source.Element("session_parametername")) : "";
            target.date = source.Element("date") != null ? XElementService.GetXElementStringValue(source.Element("date")) : "";
        }
        /// <summary>
        /// Both values are copied as plain strings, "" when missing.
        /// </summary>
        private static void Load_LoginResulEntry_MicroFwk(ProviderType providerType, XElement source, LoginResulEntry target)
        {
            //Vars
            target.username = source.Element("username") != null ? XElementService.GetXElementStringValue(source.Element("username")) : "";
            target.password = source.Element("password") != null ? XElementService.GetXElementStringValue(source.Element("password")) : "";
        }
        /// <summary>
        /// Every field, including status, is read as a string. ResulStatus reads its status as an
        /// integer instead, so the two cannot be compared directly.
        /// </summary>
        private static void Load_LoginResulResponse_MicroFwk(ProviderType providerType, XElement source, LoginResulResponse target)
        {
            //Vars
            target.last_touch = source.Element("last_touch") != null ? XElementService.GetXElementStringValue(source.Element("last_touch")) : "";
            target.user_id = source.Element("user_id") != null ? XElementService.GetXElementStringValue(source.Element("user_id")) : "";
            target.username = source.Element("username") != null ? XElementService.GetXElementStringValue(source.Element("username")) : "";
            target.email = source.Element("email") != null ? XElementService.GetXElementStringValue(source.Element("email")) : "";
            target.firstname = source.Element("firstname") != null ? XElementService.GetXElementStringValue(source.Element("firstname")) : "";
            target.lastname = source.Element("lastname") != null ? XElementService.GetXElementStringValue(source.Element("lastname")) : "";
            target.country_code = source.Element("country_code") != null ? XElementService.GetXElementStringValue(source.Element("country_code")) : "";
            target.region = source.Element("region") != null ? XElementService.GetXElementStringValue(source.Element("region")) : "";
            target.session_servername = source.Element("session_servername") != null ? XElementService.GetXElementStringValue(source.Element("session_servername")) : "";
            target.session_stringvalue = source.Element("session_stringvalue") != null ? XElementService.GetXElementStringValue(source.Element("session_stringvalue")) : "";
            target.session_parametername = source.Element("session_parametername") != null ? XElementService.GetXElementStringValue(source.Element("session_parametername")) : "";
            target.session_userhash = source.Element("session_userhash") != null ? XElementService.GetXElementStringValue(source.Element("session_userhash")) : "";
            target.language = source.Element("language") != null ? XElementService.GetXElementStringValue(source.Element("language")) : "";
            target.status = source.Element("status") != null ? XElementService.GetXElementStringValue(source.Element("status")) : "";
            target.newWorkflow = source.Element("newWorkflow") != null ? XElementService.GetXElementStringValue(source.Element("newWorkflow")) : "";
            target.user_token = source.Element("user_token") != null ? XElementService.GetXElementStringValue(source.Element("user_token")) : "";
            target.user_session = source.Element("user_session") != null ? XElementService.GetXElementStringValue(source.Element("user_session")) : "";
        }
        /// <summary>
        /// user_id is parsed as an integer here, with 0 when the element is missing, while other
        /// loaders keep user_id as a string.
        /// </summary>
        private static void Load_PlayerEstGetMediaEnabledResulEntry_MicroFwk(ProviderType providerType, XElement source, PlayerEstGetMediaEnabledResulEntry target)
        {
            target.user_id = source.Element("user_id") != null ? XElementService.GetXElementIntValue(source.Element("user_id")) : 0;
        }
        /// <summary>
        /// The entry and response elements are dereferenced directly, so both must exist in source
        /// or a NullReferenceException is thrown before anything is added.
        /// </summary>
        private static void Load_PlayerEstGetMediaEnabledResulResponse_MicroFwk(ProviderType providerType, XElement source, PlayerEstGetMediaEnabledResulResponse target)
        {
            string user_id = source.Element("entry").Element("user_id") != null ? XElementService.GetXElementStringValue(source.Element("entry").Element("user_id")) : "";
            string user_hash = source.Element("entry").Element("user_hash") != null ? XElementService.GetXElementStringValue(source.Element("entry").Element("user_hash")) : "";
            // Every child of response is used whatever its element name, and DownloadList is not
            // cleared first. Each MediaDownload receives the same user_id and user_hash read
            // above.
            foreach (XElement element in source.Element("response").Elements())
            {
                target.DownloadList.Add(new MediaDownload(user_id, user_hash, providerType, element));
            }
        }
        private static void Load_PlayerEstRemoveMediaEnabledResulEntry_MicroFwk(ProviderType providerType, XElement source, PlayerEstRemoveMediaEnabledResulEntry target)
        {
        }
        private static void Load_PlayerEstRemoveMediaEnabledResulResponse_MicroFwk(ProviderType providerType, XElement source, PlayerEstRemoveMediaEnabledResulResponse target)
        {
        }
        /// <summary>
        /// The XML names map onto differently named properties: id_grupo to group_id, id_contenido
        /// to content_id, dubsub to preferred_dubsub_option, sdhd to quality, and img to img.
        /// </summary>
        private static void Load_MediaDownload_MicroFwk(ProviderType providerType, XElement source, MediaDownload target)
        {
            target.group_id = source.Element("id_grupo") != null ? XElementService.GetXElementStringValue(source.Element("id_grupo")) : "";
            target.content_id = source.Element("id_contenido") != null ? XElementService.GetXElementStringValue(source.Element("id_contenido")) : "";
            target.preferred_dubsub_option = source.Element("dubsub") != null ? XElementService.GetXElementStringValue(source.Element("dubsub")) : "";
            target.quality = source.Element("sdhd") != null ? XElementService.GetXElementStringValue(source.Element("sdhd")) : "";
            target.img = source.Element("img") != null ? XElementService.GetXElementStringValue(source.Element("img")) : "";
        }
        /// <summary>
        /// Element names match property names; each value is "" when its element is missing.
        /// </summary>
        private static void Load_PlayerMediaLicenserEntry_MicroFwk(ProviderType providerType, XElement source, PlayerMediaLicenserEntry target)
        {
            target.group_id = source.Element("group_id") != null ? XElementService.GetXElementStringValue(source.Element("group_id")) : "";
            target.content_id = source.Element("content_id") != null ? XElementService.GetXElementStringValue(source.Element("content_id")) : "";
            target.quality = source.Element("quality") != null ? XElementService.GetXElementStringValue(source.Element("quality")) : "";
        }
        /// <summary>
        /// Reads the four URL and challenge values from direct children of source; the playback
        /// response loader reads server_url and challenge from its media child instead.
        /// </summary>
        private static void Load_PlayerMediaLicenserResponse_MicroFwk(ProviderType providerType, XElement source, PlayerMediaLicenserResponse target)
        {
            target.server_url = source.Element("server_url") != null ? XElementService.GetXElementStringValue(source.Element("server_url")) : "";
            target.challenge = source.Element("challenge") != null ? XElementService.GetXElementStringValue(source.Element("challenge")) : "";
            target.content_play_url = source.Element("content_play_url") != null ? XElementService.GetXElementStringValue(source.Element("content_play_url")) : "";
            target.content_renew_url = source.Element("content_renew_url") != null ? XElementService.GetXElementStringValue(source.Element("content_renew_url")) : "";
        }
        /// <summary>
        /// Reads a single token string, "" when the element is missing.
        /// </summary>
        private static void Load_TrackResulEntry_MicroFwk(ProviderType providerType, XElement source, TrackResulEntry target)
        {
            target.token = source.Element("token") != null ? XElementService.GetXElementStringValue(source.Element("token")) : "";
        }
        /// <summary>
        /// Boolean parse through the helper; a missing element gives false.
        /// </summary>
        private static void Load_TrackResulResponse_MicroFwk(ProviderType providerType, XElement source, TrackResulResponse target)
        {
            target.success = source.Element("success") != null ? XElementService.GetXElementBoolValue(source.Element("success")) : false;
        }
        /// <summary>
        /// Builds the full playback response. Values come from both the root element and its media
        /// child, nested objects are created through their constructors, and series state is
        /// derived from the parsed group.
        /// </summary>
        private static void Load_PlayerMediaResponse_MicroFwk(ProviderType providerType, XElement source, PlayerMediaResponse target)
        {
            // A new dictionary on every load, so entries from an earlier load of the same target
            // are dropped. It also keeps the single Add at the end from meeting a duplicate key.
            target.TrackingList = new Dictionary<Track, string>();

            // media and media/duration are required: the lines below call Element on them without
            // checking for null.
            XElement elmMedia = source.Element("media");
            target.video_url = elmMedia.Element("video_url") != null ? XElementService.GetXElementStringValue(elmMedia.Element("video_url")) : "";
            target.durationstring = elmMedia.Element("duration").Element("string") != null ? XElementService.GetXElementStringValue(elmMedia.Element("duration").Element("string")) : "";
            target.durationsecond = elmMedia.Element("duration").Element("seconds") != null ? XElementService.GetXElementStringValue(elmMedia.Element("duration").Element("seconds")) : "";
            // A double, with 0 used when initial_playback_in_seconds is missing and 0 also passed
            // to the helper as its second argument.
            target.initialplaybacksecond = elmMedia.Element("initial_playback_in_seconds") != null ? XElementService.GetXElementDoubleValue(elmMedia.Element("initial_playback_in_seconds"), 0) : 0;
            // Unlike the other strings, a missing success element yields "OK" rather than "".
            target.success = source.Element("success") != null ? XElementService.GetXElementStringValue(source.Element("success")) : "OK";
            target.group_id = source.Element("group_id") != null ? XElementService.GetXElementStringValue(source.Element("group_id")) : "";
            target.content_id = source.Element("content_id") != null ? XElementService.GetXElementStringValue(source.Element("content_id")) : "";
            target.purchase_id = source.Element("purchase_id") != null ? XElementService.GetXElementStringValue(source.Element("purchase_id")) : "";
            // Starts from Unknown so any unmatched value leaves that result.
            target.purchase_type = PurchaseType.Unknown;
            // Exact, case-sensitive match on the purchase_type text: "sell" gives Sell and "rent"
            // gives Rent; "Sell", "buy" or empty text stay Unknown.
            switch (XElementService.GetXElementStringValue(source.Element("purchase_type")))
            {
                case "sell":
                    target.purchase_type = PurchaseType.Sell;
                    break;
                case "rent":
                    target.purchase_type = PurchaseType.Rent;
                    break;

            }
            target.purchase_hours = source.Element("purchase_hours") != null ? XElementService.GetXElementStringValue(source.Element("purchase_hours")) : "";
            target.offer_id = source.Element("offer_id") != null ? XElementService.GetXElementStringValue(source.Element("offer_id")) : "";
            target.device_id = source.Element("device_id") != null ? XElementService.GetXElementStringValue(source.Element("device_id")) : "";
            target.material_id = source.Element("material_id") != null ? XElementService.GetXElementStringValue(source.Element("material_id")) : "";
            target.preview_url = source.Element("preview_url") != null ? XElementService.GetXElementStringValue(source.Element("preview_url")) : "";
            target.adpreroll_url = source.Element("adpreroll_url") != null ? XElementService.GetXElementStringValue(source.Element("adpreroll_url")) : "";
            // server_url and challenge come from the media child here, whereas play_url and
            // renew_url below come from root-level content_play_url and content_renew_url.
            target.server_url = elmMedia.Element("server_url") != null ? XElementService.GetXElementStringValue(elmMedia.Element("server_url")) : "";
            target.challenge = elmMedia.Element("challenge") != null ? XElementService.GetXElementStringValue(elmMedia.Element("challenge")) : "";
            target.next_group_id = elmMedia.Element("next_group_id") != null ? XElementService.GetXElementStringValue(elmMedia.Element("next_group_id")) : "";
            // Requires a user element; first_view may be absent, and the FirstTime constructor
            // then receives null.
            target.FirstTime = new FirstTime(providerType, source.Element("user").Element("first_view"));
            target.play_url = source.Element("content_play_url") != null ? XElementService.GetXElementStringValue(source.Element("content_play_url")) : "";
            target.renew_url = source.Element("content_renew_url") != null ? XElementService.GetXElementStringValue(source.Element("content_renew_url")) : "";
            // The list is always replaced, so the response has an empty list rather than null when
            // no language element exists.
            target.langoptions = new List<PlayerMediaLangOption>();
            if (source.Element("language") != null)
            {
                foreach (XElement element in source.Element("language").Elements("options"))
                {
                    // An options element with no child elements is skipped, so an empty <options/>
                    // adds no entry.
                    if (!element.HasElements) { continue; }
                    PlayerMediaLangOption opt = new PlayerMediaLangOption(providerType, element);
                    target.langoptions.Add(opt);
                }
            }
            // user and tracking must both exist; parental_rating comes from user and concurrence
            // from tracking/policies.
            target.parental_rating = new PlayerMediaParentalRating(providerType, source.Element("user").Element("parental_rating"));
            target.concurrence = new PlayerMediaConcurrence(providerType, source.Element("tracking").Element("policies"));
            target.quality = new PlayerMediaQuality(providerType, source.Element("quality"));
            target.user_id = source.Element("user_id") != null ? XElementService.GetXElementStringValue(source.Element("user_id")) : "";
            // Derived from next_group_id: "" gives false, while any non-empty id such as "123"
            // gives true.
            target.isNextGroupAvailable = !string.IsNullOrEmpty(target.next_group_id);

            // Series detection walks group.ExtendedCommon.Media.Serie, so ExtendedCommon and Media
            // on the parsed group must be non-null for this check to run.
            target.group = new Group(providerType, source.Element("group"));
            if (target.group.ExtendedCommon.Media.Serie != null)
            {
                target.IsSerie = true;
                string ep_title = "";
                // Episode title rule: start from the group title, and if it is empty or exactly
                // "-", use EpisodeTitleNumber. For example, a title of "-" becomes the
                // EpisodeTitleNumber value, while a title such as "Pilot" is kept.
                if(target.group.ExtendedCommon.Media.Episode != null)
                {
                    ep_title = target.group.Title;
                    if (string.IsNullOrEmpty(ep_title) || ep_title.Equals("-"))
                    {
                        ep_title = target.group.ExtendedCommon.Media.Episode.EpisodeTitleNumber;
                    }
                }
                // Overwrites the group title in place; when the group has a Serie but no Episode,
                // ep_title is still "", so the title becomes empty.
                target.group.Title = ep_title;
                // The current season is built from the group whose title was just replaced.
                target.CurrentSeason = new Season(target.group);
                // A second Group is parsed from the same element, so the serie object does not
                // receive the title change made to target.group.
                target.CurrentSerie = new Serie(new Group(providerType, source.Element("group")));
            }
            else
            {
                target.IsSerie = false;
            }
            target.download_id = source.Element("download_id") != null ? XElementService.GetXElementStringValue(source.Element("download_id")) : "";
            // Only trackdownload is read from tracking_list and stored under Track.Download; no
            // other tracking entries are added.
            if (source.Element("tracking_list") != null)
            {
                if (source.Element("tracking_list").Element("trackdownload") != null)
                    target.TrackingList.Add(Track.Download, XElementService.GetXElementStringValue(source.Element("tracking_list").Element("trackdownload")));
            }            
        }
        /// <summary>
        /// Reads requires_validation as a boolean (false when missing) and sha1_pincode as a string
        /// (""); the hash is stored as given.
        /// </summary>
        private static void Load_PlayerMediaParentalRating_MicroFwk(ProviderType providerType, XElement source, PlayerMediaParentalRating target)
        {
            target.Requires_validation = source.Element("requires_validation") != null ? XElementService.GetXElementBoolValue(source.Element("requires_validation")) : false;
            target.Sha1_pincode = source.Element("sha1_pincode") != null ? XElementService.GetXElementStringValue(source.Element("sha1_pincode")) : "";

        }
        /// <summary>
        /// The three flags default to false when missing. The dates are read only when a purchase
        /// element exists, otherwise they keep their previous values.
        /// </summary>
        private static void Load_WasPurchased_MicroFwk(ProviderType providerType, XElement source, WasPurchased target)
        {
            target.Purchased = source.Element("purchased") != null ? XElementService.GetXElementBoolValue(source.Element("purchased")) : false;
            target.Consumed = source.Element("consumed") != null ? XElementService.GetXElementBoolValue(source.Element("consumed")) : false;
            target.ExistsRelatedPurchases = source.Element("existsrelatedpurchases") != null ? XElementService.GetXElementBoolValue(source.Element("existsrelatedpurchases")) : false;
            if (source.Element("purchase") != null)
            {
                // The date is read from the adquisition_date element and kept as raw text without
                // parsing.
                target.PurchaseDate = source.Element("purchase").Element("adquisition_date") != null ? XElementService.GetXElementStringValue(source.Element("purchase").Element("adquisition_date")) : "";
                target.PurchaseExpirationDate = source.Element("purchase").Element("expiration_date") != null ? XElementService.GetXElementStringValue(source.Element("purchase").Element("expiration_date")) : "";
            }
        }
        /// <summary>
        /// Rebuilds the keyword, genre and role collections and the Format object on every call, so
        /// they are never null afterwards. Media and its parts are created only when their elements
        /// exist.
        /// </summary>
        private static void Load_ExtendedDataCommon_MicroFwk(ProviderType providerType, XElement source, ExtendedDataCommon target)
        {
            target.IsEnabled = source.Element("enabled") != null ? XElementService.GetXElementBoolValue(source.Element("enabled")) : false;
            // Replaced, not cleared, so a collection bound elsewhere to the old instance does not
            // see the new items.
            target.Keywords = new ObservableCollection<ExtendedDataKeyword>();
            if (source.Element("keywords") != null)
            {
                foreach (XElement element in source.Element("keywords").Elements("keyword"))
                {
                    // Keyword elements with no children are skipped; an empty <keyword/> adds
                    // nothing.
                    if (!element.HasElements) { continue; }
                    ExtendedDataKeyword elem = new ExtendedDataKeyword();
                    elem.Desc = element.Element("desc") != null ? XElementService.GetXElementStringValue(element.Element("desc")) : "";
                    // A missing id gives -1 rather than 0, and -1 is also passed to the helper as
                    // its second argument; the genre, role and talent ids below follow the same
                    // rule.
                    elem.Id = element.Element("id") != null ? XElementService.GetXElementIntValue(element.Element("id"), -1) : -1;
                    elem.Name = element.Element("name") != null ? XElementService.GetXElementStringValue(element.Element("name")) : "";
                    target.Keywords.Add(elem);
                }
            }
            target.Genres = new ObservableCollection<ExtendedDataGenre>();
            if (source.Element("genres") != null)
            {
                foreach (XElement element in source.Element("genres").Elements("genre"))
                {
                    // Same skip rule as keywords: childless genre elements add nothing.
                    if (!element.HasElements) { continue; }
                    ExtendedDataGenre elem = new ExtendedDataGenre();
                    elem.Desc = element.Element("desc") != null ? XElementService.GetXElementStringValue(element.Element("desc")) : "";
                    elem.Id = element.Element("id") != null ? XElementService.GetXElementIntValue(element.Element("id"), -1) : -1;
                    elem.Name = element.Element("name") != null ? XElementService.GetXElementStringValue(element.Element("name")) : "";
                    target.Genres.Add(elem);
                }
            }
            // Format always exists after a load; its fields are filled only when a format element
            // is present.
            target.Format = new ExtendedDataFormat();
            if (source.Element("format") != null)
            {
                target.Format.Id = source.Element("format").Element("id") != null ? XElementService.GetXElementIntValue(source.Element("format").Element("id")) : 0;
                target.Format.Name = source.Element("format").Element("name") != null ? XElementService.GetXElementStringValue(source.Element("format").Element("name")) : "";
                // Splits the types text on commas with empty entries kept: "movie,serie" gives
                // ["movie","serie"], "movie," gives ["movie",""], and a missing element gives an
                // empty array.
                target.Format.Types = source.Element("format").Element("types") != null ? XElementService.GetXElementStringValue(source.Element("format").Element("types")).Split(Convert.ToChar(",")) : new string[0];
                target.Format.SellType = source.Element("format").Element("sell_type") != null ? XElementService.GetXElementStringValue(source.Element("format").Element("sell_type")) : "";
            }
            target.Roles = new ObservableCollection<ExtendedDataRole>();
            if (source.Element("roles") != null)
            {
                foreach (XElement element in source.Element("roles").Elements("role"))
                {
                    // Roles without child elements are skipped before any talent parsing.
                    if (!element.HasElements) { continue; }
                    ExtendedDataRole elem = new ExtendedDataRole();
                    elem.Desc = element.Element("desc") != null ? XElementService.GetXElementStringValue(element.Element("desc")) : "";
                    elem.Id = element.Element("id") != null ? XElementService.GetXElementIntValue(element.Element("id"), -1) : -1;
                    elem.Name = element.Element("name") != null ? XElementService.GetXElementStringValue(element.Element("name")) : "";
                    // Each role gets its own talent collection, empty when talents is missing.
                    elem.Talents = new ObservableCollection<ExtendedDataRoleTalent>();
                    if (element.Element("talents") != null)
                    {
                        foreach (XElement elem_talent in element.Element("talents").Elements("talent"))
                        {
                            // Talent elements with no children are skipped, matching the other
                            // lists.
                            if (!elem_talent.HasElements) { continue; }
                            ExtendedDataRoleTalent elemdata = new ExtendedDataRoleTalent();
                            elemdata.Id = elem_talent.Element("id") != null ? XElementService.GetXElementIntValue(elem_talent.Element("id"), -1) : -1;
                            elemdata.Name = elem_talent.Element("name") != null ? XElementService.GetXElementStringValue(elem_talent.Element("name")) : "";
                            elemdata.FullName = elem_talent.Element("fullname") != null ? XElementService.GetXElementStringValue(elem_talent.Element("fullname")) : "";
                            elemdata.SurName = elem_talent.Element("surname") != null ? XElementService.GetXElementStringValue(elem_talent.Element("surname")) : "";
                            elem.Talents.Add(elemdata);
                        }

                    }

                    target.Roles.Add(elem);
                }

            }
            // When there is no media element, target.Media is not assigned and keeps its previous
            // value, which may be null. The series checks in the playback loader depend on Media
            // being set.
            if (source.Element("media") != null)
            {

                XElement elm = source.Element("media");
                target.Media = new ExtendedDataMedia();
                target.Media.BoxOffice = elm.Element("boxoffice") != null ? XElementService.GetXElementIntValue(elm.Element("boxoffice")) : 0;
                target.Media.OriginalTitle = elm.Element("originaltitle") != null ? XElementService.GetXElementStringValue(elm.Element("originaltitle")) : "";
                target.Media.DescriptionExtended = elm.Element("description_extended") != null ? XElementService.GetXElementStringValue(elm.Element("description_extended")) : "";
                target.Media.PublishYear = elm.Element("publishyear") != null ? XElementService.GetXElementStringValue(elm.Element("publishyear")) : "";
                target.Media.IsLive = elm.Element("islive") != null ? XElementService.GetXElementBoolValue(elm.Element("islive")) : false;
                target.Media.Livetype = elm.Element("livetype") != null ? XElementService.GetXElementStringValue(elm.Element("livetype")) : "";
                target.Media.Liveref = elm.Element("liveref") != null ? XElementService.GetXElementStringValue(elm.Element("liveref")) : "";
                // HD is set only when both profile and profile/hd exist; otherwise it keeps its
                // previous value.
                if (elm.Element("profile") != null && elm.Element("profile").Element("hd") != null)
                {
                    target.Media.HD = elm.Element("profile").Element("hd").Element("enabled") != null ? XElementService.GetXElementBoolValue(elm.Element("profile").Element("hd").Element("enabled")) : false;
                }
                // Created whenever media exists, so CountryOfOrigin is non-null even without a
                // countryoforigin element.
                target.Media.CountryOfOrigin = new ExtendedDataMediaCountryOfOrigin();
                if (elm.Element("countryoforigin") != null)
                {
                    target.Media.CountryOfOrigin.Code = elm.Element("countryoforigin").Element("code") != null ? XElementService.GetXElementStringValue(elm.Element("countryoforigin").Element("code")) : "";
                    target.Media.CountryOfOrigin.Desc = elm.Element("countryoforigin").Element("desc") != null ? XElementService.GetXElementStringValue(elm.Element("countryoforigin").Element("desc")) : "";
                }
                // Episode stays unset (possibly null) without an episode element; the playback
                // loader tests it for null to pick the episode title.
                if (elm.Element("episode") != null)
                {
                    target.Media.Episode = new ExtendedDataMediaEpisode();
                    target.Media.Episode.Number = elm.Element("episode").Element("number") != null ? XElementService.GetXElementStringValue(elm.Element("episode").Element("number")) : "";
                    target.Media.Episode.OriginalTitle = elm.Element("episode").Element("originaltitle") != null ? XElementService.GetXElementStringValue(elm.Element("episode").Element("originaltitle")) : "";
                    target.Media.Episode.Season = elm.Element("episode").Element("season") != null ? XElementService.GetXElementStringValue(elm.Element("episode").Element("season")) : "";
                    target.Media.Episode.Sequence = elm.Element("episode").Element("sequence") != null ? XElementService.GetXElementIntValue(elm.Element("episode").Element("sequence")) : 0;
                    target.Media.Episode.Title = elm.Element("episode").Element("title") != null ? XElementService.GetXElementStringValue(elm.Element("episode").Element("title")) : "";
                }
                // A non-null Serie is what marks a playback response as a series, so this object
                // is created only when a serie element exists.
                if (elm.Element("serie") != null)
                {
                    target.Media.Serie = new ExtendedDataMediaSerie();
                    target.Media.Serie.Title = elm.Element("serie").Element("title") != null ? XElementService.GetXElementStringValue(elm.Element("serie").Element("title")) : "";
                    target.Media.Serie.Name = elm.Element("serie").Element("name") != null ? XElementService.GetXElementStringValue(elm.Element("serie").Element("name")) : "";
                    target.Media.Serie.Desc = elm.Element("serie").Element("desc") != null ? XElementService.GetXElementStringValue(elm.Element("serie").Element("desc")) : "";
                    target.Media.Serie.Id = elm.Element("serie").Element("id") != null ? XElementService.GetXElementIntValue(elm.Element("serie").Element("id")) : 0;
                    target.Media.Serie.EpisodesCount = elm.Element("serie").Element("episodes_count") != null ? XElementService.GetXElementIntValue(elm.Element("serie").Element("episodes_count")) : 0;
                    target.Media.Serie.SeasonsCount = elm.Element("serie").Element("seasons_count") != null ? XElementService.GetXElementIntValue(elm.Element("serie").Element("seasons_count")) : 0;
                    target.Media.Serie.ImageLarge = new ImageProperty(elm.Element("serie").Element("image_large") != null ? XElementService.GetXElementStringValue(elm.Element("serie").Element("image_large")) : "");
                    target.Media.Serie.ImageMedium = new ImageProperty(elm.Element("serie").Element("image_medium") != null ? XElementService.GetXElementStringValue(elm.Element("serie").Element("image_medium")) : "");
                    target.Media.Serie.ImageSmall = new ImageProperty(elm.Element("serie").Element("image_small") != null ? XElementService.GetXElementStringValue(elm.Element("serie").Element("image_small")) : "");
                    target.Media.Serie.ImageBackground = new ImageProperty(elm.Element("serie").Element("image_background") != null ? XElementService.GetXElementStringValue(elm.Element("serie").Element("image_background")) : "");
                }
                // Season fields mirror the serie block, with an added Number.
                if (elm.Element("serieseason") != null)
                {
                    target.Media.SerieSeason = new ExtendedDataMediaSerieSeason();
                    // Title takes its text from the number element, the same element that Number
                    // below reads as an integer.
                    target.Media.SerieSeason.Title = elm.Element("serieseason").Element("number") != null ? XElementService.GetXElementStringValue(elm.Element("serieseason").Element("number")) : "";
                    target.Media.SerieSeason.Name = elm.Element("serieseason").Element("name") != null ? XElementService.GetXElementStringValue(elm.Element("serieseason").Element("name")) : "";
                    target.Media.SerieSeason.Desc = elm.Element("serieseason").Element("desc") != null ? XElementService.GetXElementStringValue(elm.Element("serieseason").Element("desc")) : "";
                    target.Media.SerieSeason.Id = elm.Element("serieseason").Element("id") != null ? XElementService.GetXElementIntValue(elm.Element("serieseason").Element("id")) : 0;
                    target.Media.SerieSeason.EpisodesCount = elm.Element("serieseason").Element("episodes_count") != null ? XElementService.GetXElementIntValue(elm.Element("serieseason").Element("episodes_count")) : 0;
                    target.Media.SerieSeason.Number = elm.Element("serieseason").Element("number") != null ? XElementService.GetXElementIntValue(elm.Element("serieseason").Element("number")) : 0;
                    target.Media.SerieSeason.ImageLarge = new ImageProperty(elm.Element("serieseason").Element("image_large") != null ? XElementService.GetXElementStringValue(elm.Element("serieseason").Element("image_large")) : "");
                    target.Media.SerieSeason.ImageMedium = new ImageProperty(elm.Element("serieseason").Element("image_medium") != null ? XElementService.GetXElementStringValue(elm.Element("serieseason").Element("image_medium")) : "");
                    target.Media.SerieSeason.ImageSmall = new ImageProperty(elm.Element("serieseason").Element("image_small") != null ? XElementService.GetXElementStringValue(elm.Element("serieseason").Element("image_small")) : "");
                    target.Media.SerieSeason.ImageBackground = new ImageProperty(elm.Element("serieseason").Element("image_background") != null ? XElementService.GetXElementStringValue(elm.Element("serieseason").Element("image_background")) : "");
                }
                // The language container is always created, but its three items are created only
                // when a language element exists.
                target.Media.Language = new ExtendedDataMediaLaguage();
                if (elm.Element("language") != null)
                {
                    target.Media.Language.Original = new ExtendedDataMediaLanguageItem();
                    target.Media.Language.Subbed = new ExtendedDataMediaLanguageItem();
                    target.Media.Language.Dubbing = new ExtendedDataMediaLanguageItem();
                    // Each item's Id is filled only when its own element is present, so a missing
                    // subtitle leaves Subbed.Id at its default.
                    if (elm.Element("language").Element("original") != null)
                        target.Media.Language.Original.Id = elm.Element("language").Element("original").Element("id") != null ? XElementService.GetXElementStringValue(elm.Element("language").Element("original").Element("id")) : "";
                    if (elm.Element("language").Element("subtitle") != null)
                        target.Media.Language.Subbed.Id = elm.Element("language").Element("subtitle").Element("id") != null ? XElementService.GetXElementStringValue(elm.Element("language").Element("subtitle").Element("id")) : "";
                    if (elm.Element("language").Element("dubbing") != null)
                        target.Media.Language.Dubbing.Id = elm.Element("language").Element("dubbing").Element("id") != null ? XElementService.GetXElementStringValue(elm.Element("language").Element("dubbing").Element("id")) : "";
                }
                // Rating is created only when a rating element exists; its id defaults to 0 and
                // its code and description to "".
                if (elm.Element("rating") != null)
                {
                    target.Media.Rating = new ExtendedDataMediaRating();
                    target.Media.Rating.Id = elm.Element("rating").Element("id") != null ? XElementService.GetXElementIntValue(elm.Element("rating").Element("id")) : 0;
                    target.Media.Rating.Code = elm.Element("rating").Element("code") != null ? XElementService.GetXElementStringValue(elm.Element("rating").Element("code")) : "";
                    target.Media.Rating.Desc = elm.Element("rating").Element("desc") != null ? XElementService.GetXElementStringValue(elm.Element("rating").Element("desc")) : "";
                }
                // Reset to 0 first, so a null string from the helper leaves 0 rather than an older
                // value.
                if (elm.Element("rollingcreditstime") != null)
                {
                    target.Media.RollingCreditsTime = 0;
                    string creditTime = XElementService.GetXElementStringValue(elm.Element("rollingcreditstime"));
                    
                    if (creditTime != null)
                    {
                        // Text with a colon goes through TimeSpan.Parse and total seconds:
                        // "00:01:30" gives 90, but "01:30" reads as hours and minutes and gives
                        // 5400. Text without a colon goes to double.Parse, so "95" gives 95. Empty
                        // or malformed text throws FormatException.
                        target.Media.RollingCreditsTime = creditTime.Contains(":")
                            ? TimeSpan.Parse(creditTime).TotalSeconds
                            : double.Parse(creditTime);
                        
                    }
                }

            }
        }
        /// <summary>
        /// Both values are kept as strings; bitrate is not parsed as a number.
        /// </summary>
        private static void Load_PlayerMediaQuality_MicroFwk(ProviderType providerType, XElement source, PlayerMediaQuality target)
        {
            target.Type = source.Element("type") != null ? XElementService.GetXElementStringValue(source.Element("type")) : "";
            target.Bitrate = source.Element("bitrate") != null ? XElementService.GetXElementStringValue(source.Element("bitrate")) : "";

        }
        /// <summary>
        /// enabled defaults to false and expiration_hours to 0 when missing.
        /// </summary>
        private static void Load_FirstTime_MicroFwk(ProviderType providerType, XElement source, FirstTime target)
        {
            target.Enabled = source.Element("enabled") != null ? XElementService.GetXElementBoolValue(source.Element("enabled")) : false;
            target.ExpirationHours = source.Element("expiration_hours") != null ? XElementService.GetXElementIntValue(source.Element("expiration_hours")) : 0;

        }
        /// <summary>
        /// Login-check values: one boolean and four strings, with false and "" as the
        /// missing-element defaults.
        /// </summary>
        private static void Load_IsLoggedInResulResponse_MicroFwk(ProviderType providerType, XElement source, IsLoggedInResulResponse target)
        {
            target.is_user_logged_in = source.Element("is_user_logged_in") != null ? XElementService.GetXElementBoolValue(source.Element("is_user_logged_in")) : false;
            target.user_id = source.Element("user_id") != null ? XElementService.GetXElementStringValue(source.Element("user_id")) : "";
            target.session_userhash = source.Element("session_userhash") != null ? XElementService.GetXElementStringValue(source.Element("session_userhash")) : "";
            target.region = source.Element("region") != null ? XElementService.GetXElementStringValue(source.Element("region")) : "";
            target.user_session = source.Element("user_session") != null ? XElementService.GetXElementStringValue(source.Element("user_session")) : "";
        }
        /// <summary>
        /// additional_offers is always read, but every other field is loaded only when an id
        /// element exists. Without one, Id, Type, Prices, Options and BuyLink keep their previous
        /// values.
        /// </summary>
        private static void Load_OneOffer_MicroFwk(ProviderType providerType, XElement source, OneOffer target)
        {
            target.AdditionalOffers = source.Element("additional_offers") != null ? XElementService.GetXElementBoolValue(source.Element("additional_offers")) : false;
            if (source.Element("id") != null)
            {
                target.Id = XElementService.GetXElementIntValue(source.Element("id"));
                target.Type = source.Element("type") != null ? XElementService.GetXElementStringValue(source.Element("type")) : "";
                target.Position = source.Element("position") != null ? XElementService.GetXElementIntValue(source.Element("position")) : 0;
                target.Promotion = source.Element("promotion") != null ? XElementService.GetXElementBoolValue(source.Element("promotion")) : false;
                target.Product = new OneOfferProduct();
                // When id is present, a product element is required, since Element is called on it
                // without a null check.
                target.Product.Id = source.Element("product").Element("id") != null ? XElementService.GetXElementIntValue(source.Element("product").Element("id")) : 0;
                target.Product.Type = source.Element("product").Element("type") != null ? XElementService.GetXElementStringValue(source.Element("product").Element("type")) : "";
                target.Prices = new ObservableCollection<OneOfferPrice>();
                if (source.Element("prices") != null)
                {
                    foreach (XElement element in source.Element("prices").Elements("price"))
                    {
                        // Price elements with no children are skipped.
                        if (!element.HasElements) { continue; }
                        OneOfferPrice elem = new OneOfferPrice();

                        // Amount uses the decimals variant of the double helper, with 0 passed as
                        // its second argument and 0 used when amount is missing.
                        elem.Amount = element.Element("amount") != null ? XElementService.GetXElementDoubleValueDecimals(element.Element("amount"), 0) : 0;
                        elem.AmountDisplay = element.Element("amount_display") != null ? XElementService.GetXElementStringValue(element.Element("amount_display")) : "";
                        elem.Credits = new OneOfferPriceCredits();
                        if (element.Element("credits") != null)
                        {
                            elem.Credits.Add = element.Element("credits").Element("add") != null ? XElementService.GetXElementDoubleValue(element.Element("credits").Element("add"), 0) : 0;
                            // The display fields of credits are parsed as doubles, like add and
                            // sub, not kept as text.
                            elem.Credits.AddDisplay = element.Element("credits").Element("add_display") != null ? XElementService.GetXElementDoubleValue(element.Element("credits").Element("add_display"), 0) : 0;
                            elem.Credits.Sub = element.Element("credits").Element("sub") != null ? XElementService.GetXElementDoubleValue(element.Element("credits").Element("sub"), 0) : 0;
                            elem.Credits.SubDisplay = element.Element("credits").Element("sub_display") != null ? XElementService.GetXElementDoubleValue(element.Element("credits").Element("sub_display"), 0) : 0;
                            // free is a child of the price element but is read only inside this
                            // block, so a price without credits leaves Free at its default.
                            elem.Free = element.Element("free") != null ? XElementService.GetXElementBoolValue(element.Element("free")) : false;

                        }
                        // Currency is always created; its fields are filled only when a currency
                        // element exists.
                        elem.Currency = new OneOFferPriceCurrency();
                        if (element.Element("currency") != null)
                        {
                            elem.Currency.Description = element.Element("currency").Element("description") != null ? XElementService.GetXElementStringValue(element.Element("currency").Element("description")) : "";
                            elem.Currency.Symbol = element.Element("currency").Element("symbol") != null ? XElementService.GetXElementStringValue(element.Element("currency").Element("symbol")) : "";
                            elem.Currency.OriginalSymbol = element.Element("currency").Element("originalsymbol") != null ? XElementService.GetXElementStringValue(element.Element("currency").Element("originalsymbol")) : "";
                            elem.Currency.Id = element.Element("currency").Element("id") != null ? XElementService.GetXElementStringValue(element.Element("currency").Element("id")) : "";
                            // The price description and id are likewise read only when a currency
                            // element is present, even though they are children of the price
                            // element.
                            elem.Description = element.Element("description") != null ? XElementService.GetXElementStringValue(element.Element("description")) : "";
                            elem.Id = element.Element("id") != null ? XElementService.GetXElementIntValue(element.Element("id")) : 0;

                        }
                        // Pay-provider details follow the same pattern: the object always exists,
                        // and its fields fill only from a payprovider element.
                        elem.PayProvider = new OneOfferPricePayProvider();
                        if (element.Element("payprovider") != null)
                        {
                            elem.PayProvider.Description = element.Element("payprovider").Element("description") != null ? XElementService.GetXElementStringValue(element.Element("payprovider").Element("description")) : "";
                            elem.PayProvider.Gateway = element.Element("payprovider").Element("gateway") != null ? XElementService.GetXElementStringValue(element.Element("payprovider").Element("gateway")) : "";
                            elem.PayProvider.Name = element.Element("payprovider").Element("name") != null ? XElementService.GetXElementStringValue(element.Element("payprovider").Element("name")) : "";
                            elem.PayProvider.Id = element.Element("payprovider").Element("id") != null ? XElementService.GetXElementIntValue(element.Element("payprovider").Element("id")) : 0;

                        }

                        target.Prices.Add(elem);
                    }

                }

                // Options are rebuilt on each load that reaches this point; childless option
                // elements are skipped.
                target.Options = new ObservableCollection<OneOfferOption>();
                if (source.Element("options") != null)
                {
                    foreach (XElement element in source.Element("options").Elements("option"))
                    {
                        if (!element.HasElements) { continue; }
                        OneOfferOption elem = new OneOfferOption();
                        elem.Description = element.Element("description") != null ? XElementService.GetXElementStringValue(element.Element("description")) : "";
                        elem.Name = element.Element("name") != null ? XElementService.GetXElementStringValue(element.Element("name")) : "";
                        elem.Id = element.Element("id") != null ? XElementService.GetXElementIntValue(element.Element("id")) : 0;
                        target.Options.Add(elem);
                    }

                }

                // BuyLink always exists after a load with an id; its To and Background stay at
                // defaults without a buylink element.
                target.BuyLink = new OneOfferBuyLink();
                if (source.Element("buylink") != null)
                {

                    target.BuyLink.To = source.Element("buylink").Element("to") != null ? XElementService.GetXElementStringValue(source.Element("buylink").Element("to")) : "";
                    target.BuyLink.Background = source.Element("buylink").Element("background") != null ? XElementService.GetXElementStringValue(source.Element("buylink").Element("background")) : "";

                }

            }
        }
        /// <summary>
        /// Reads the preview flag (false when missing) and the quality string ("" when missing).
        /// </summary>
        private static void Load_PlayerMediaEntry_MicroFwk(ProviderType providerType, XElement source, PlayerMediaEntry target)
        {
            target.Preview = source.Element("preview") != null ? XElementService.GetXElementBoolValue(source.Element("preview")) : false;
            target.Quality = source.Element("quality") != null ? XElementService.GetXElementStringValue(source.Element("quality")) : "";
        }
        /// <summary>
        /// Handles two layouts: a common child carrying the full set of fields plus nested objects,
        /// or a flat element with a smaller set. The layouts use different names for some values,
        /// such as large_description against description_large.
        /// </summary>
        private static void Load_DataCommon_MicroFwk(ProviderType providerType, XElement source, DataCommon target)
        {
            if (source.Element("common") != null)
            {
                XElement comm = source.Element("common");
                // Position is read only in the common layout; the flat branch below never sets it.
                target.Position = comm.Element("position") != null ? XElementService.GetXElementIntValue(comm.Element("position")) : 0;
                target.Id = comm.Element("id") != null ? XElementService.GetXElementIntValue(comm.Element("id"), 0) : 0;
                target.Title = comm.Element("title") != null ? XElementService.GetXElementStringValue(comm.Element("title")) : "";
                target.TitleUri = comm.Element("title_uri") != null ? XElementService.GetXElementStringValue(comm.Element("title_uri")) : "";
                target.Description = comm.Element("description") != null ? XElementService.GetXElementStringValue(comm.Element("description")) : "";
                target.LargeDescription = comm.Element("large_description") != null ? XElementService.GetXElementStringValue(comm.Element("large_description")) : "";
                target.CopyrightId = comm.Element("copyright_id") != null ? XElementService.GetXElementIntValue(comm.Element("copyright_id"), 0) : 0;
                target.CopyrightImage = comm.Element("copyright_image") != null ? XElementService.GetXElementStringValue(comm.Element("copyright_image")) : "";
                target.CopyrightImageAlt = comm.Element("copyright_image_alt") != null ? XElementService.GetXElementStringValue(comm.Element("copyright_image_alt")) : "";
                target.ImageLarge = new ImageProperty((comm.Element("image_large") != null ? XElementService.GetXElementStringValue(comm.Element("image_large")) : ""));
                target.ImageLargeAlt = comm.Element("image_large_alt") != null ? XElementService.GetXElementStringValue(comm.Element("image_large_alt")) : "";
                target.ImageMedium = new ImageProperty(comm.Element("image_medium") != null ? XElementService.GetXElementStringValue(comm.Element("image_medium")) : "");
                target.ImageMediumAlt = comm.Element("image_medium_alt") != null ? XElementService.GetXElementStringValue(comm.Element("image_medium_alt")) : "";
                target.ImageSmall = new ImageProperty(comm.Element("image_small") != null ? XElementService.GetXElementStringValue(comm.Element("image_small")) : "");
                target.ImageSmallAlt = comm.Element("image_small_alt") != null ? XElementService.GetXElementStringValue(comm.Element("image_small_alt")) : "";
                target.ImageBackground = new ImageProperty(comm.Element("image_background") != null ? XElementService.GetXElementStringValue(comm.Element("image_background")) : "");
                target.ImageBackgroundAlt = comm.Element("image_background_alt") != null ? XElementService.GetXElementStringValue(comm.Element("image_background_alt")) : "";
                target.Duration = comm.Element("duration") != null ? XElementService.GetXElementStringValue(comm.Element("duration")) : "";
                target.Live_Ref = comm.Element("live_ref") != null ? XElementService.GetXElementStringValue(comm.Element("live_ref")) : "";
                DateTime date_model;
                // Date is assigned only when TryParse succeeds, so a missing or unparsable date
                // leaves the previous value in place.
                if (DateTime.TryParse(XElementService.GetXElementStringValue(comm.Element("date")), out date_model))
                {
                    target.Date = date_model;
                }

                // Ranking fallbacks: a missing views_count, votes_count or average_votes gives
                // 15990, 1100 or 3.5 respectively, and the same three values are used when there
                // is no ranking element at all.
                if (comm.Element("ranking") != null)
                {
                    target.ViewsCount = comm.Element("ranking").Element("views_count") != null ? XElementService.GetXElementIntValue(comm.Element("ranking").Element("views_count"), 0) : 15990;
                    target.VotesCount = comm.Element("ranking").Element("votes_count") != null ? XElementService.GetXElementIntValue(comm.Element("ranking").Element("votes_count"), 0) : 1100;
                    target.VotesRanking = comm.Element("ranking").Element("average_votes") != null ? XElementService.GetXElementDoubleValue(comm.Element("ranking").Element("average_votes"), 0) : 3.5;
                }
                else
                {
                    target.ViewsCount = 15990;
                    target.VotesCount = 1100;
                    target.VotesRanking = 3.5;
                }

                // ExtendedCommon, WasPurchased, OneOffer and VisTime are assigned only when their
                // elements exist; otherwise they keep their previous values, which may be null.
                if (comm.Element("extendedcommon") != null)
                {
                    target.ExtendedCommon = new ExtendedDataCommon(providerType, comm.Element("extendedcommon"));
                }
                if (comm.Element("waspurchased") != null)
                {
                    target.WasPurchased = new WasPurchased(providerType, comm.Element("waspurchased"));
                }
                if (comm.Element("oneoffer") != null)
                {
                    target.OneOffer = new OneOffer(providerType, comm.Element("oneoffer"));
                }
                if (comm.Element("vistime") != null)
                {
                    target.VisTime = new VisTime(providerType, comm.Element("vistime"));
                }
            }
            else
            {
                target.Id = source.Element("id") != null ? XElementService.GetXElementIntValue(source.Element("id"), 0) : 0;
                target.Title = source.Element("title") != null ? XElementService.GetXElementStringValue(source.Element("title")) : "";
                target.TitleUri = source.Element("title_uri") != null ? XElementService.GetXElementStringValue(source.Element("title_uri")) : "";
                target.Description = source.Element("description") != null ? XElementService.GetXElementStringValue(source.Element("description")) : "";
                target.LargeDescription = source.Element("description_large") != null ? XElementService.GetXElementStringValue(source.Element("description_large")) : "";
                target.ImageLarge = new ImageProperty((source.Element("image_large") != null ? XElementService.GetXElementStringValue(source.Element("image_large")) : ""));
                target.ImageLargeAlt = source.Element("image_large_alt") != null ? XElementService.GetXElementStringValue(source.Element("image_large_alt")) : "";
                target.ImageMedium = new ImageProperty(source.Element("image_medium") != null ? XElementService.GetXElementStringValue(source.Element("image_medium")) : "");
                target.ImageMediumAlt = source.Element("image_medium_alt") != null ? XElementService.GetXElementStringValue(source.Element("image_medium_alt")) : "";
                target.ImageSmall = new ImageProperty(source.Element("image_small") != null ? XElementService.GetXElementStringValue(source.Element("image_small")) : "");
                target.ImageSmallAlt = source.Element("image_small_alt") != null ? XElementService.GetXElementStringValue(source.Element("image_small_alt")) : "";
                target.ImageBackground = new ImageProperty(source.Element("image_background") != null ? XElementService.GetXElementStringValue(source.Element("image_background")) : "");
                target.ImageBackgroundAlt = source.Element("image_background_alt") != null ? XElementService.GetXElementStringValue(source.Element("image_background_alt")) : "";
                target.FormatTypes = source.Element("format_types") != null ? XElementService.GetXElementStringValue(source.Element("format_types")) : "";
                target.Duration = source.Element("duration") != null ? XElementService.GetXElementStringValue(source.Element("duration")) : "";
                target.Live_Ref = source.Element("live_ref") != null ? XElementService.GetXElementStringValue(source.Element("live_ref")) : "";
                DateTime date_model;
                // The flat layout also keeps the previous Date when parsing fails.
                if (DateTime.TryParse(XElementService.GetXElementStringValue(source.Element("date")), out date_model))
                {
                    target.Date = date_model;
                }

                // Only VotesRanking is set from ranking data here, with 3.5 as the helper's second
                // argument; ViewsCount and VotesCount are not assigned in this layout.
                target.VotesRanking = XElementService.GetXElementDoubleValue(source.Element("votes_average"), 3.5);
            }
        }
        /// <summary>
        /// Each option keeps its ids as strings; is_current is the only boolean and is false when
        /// missing.
        /// </summary>
        private static void Load_PlayerMediaLangOption_MicroFwk(ProviderType providerType, XElement source, PlayerMediaLangOption target)
        {
            target.Is_current = source.Element("is_current") != null ? XElementService.GetXElementBoolValue(source.Element("is_current")) : false;
            target.Group_id = source.Element("group_id") != null ? XElementService.GetXElementStringValue(source.Element("group_id")) : "";
            target.Content_id = source.Element("content_id") != null ? XElementService.GetXElementStringValue(source.Element("content_id")) : "";
            target.Option_id = source.Element("option_id") != null ? XElementService.GetXElementStringValue(source.Element("option_id")) : "";
            target.Label_short = source.Element("label_short") != null ? XElementService.GetXElementStringValue(source.Element("label_short")) : "";
            target.Label_large = source.Element("label_large") != null ? XElementService.GetXElementStringValue(source.Element("label_large")) : "";
        }
        /// <summary>
        /// Duration, Last and Max are always replaced with new objects, so they are never null
        /// after a load even without their elements.
        /// </summary>
        private static void Load_VisTime_MicroFwk(ProviderType providerType, XElement source, VisTime target)
        {
            target.Viewed = source.Element("viewed") != null ? XElementService.GetXElementBoolValue(source.Element("viewed")) : false;
            target.Duration = new VisTimeData();
            if (source.Element("duration") != null)
            {
                target.Duration.Minutes = source.Element("duration").Element("minutes") != null ? XElementService.GetXElementIntValue(source.Element("duration").Element("minutes")) : 0;
                target.Duration.Seconds = source.Element("duration").Element("seconds") != null ? XElementService.GetXElementIntValue(source.Element("duration").Element("seconds")) : 0;
                // The Time child is matched with a capital T; LINQ to XML names are
                // case-sensitive, so <time> would not be found.
                target.Duration.Time = source.Element("duration").Element("Time") != null ? XElementService.GetXElementStringValue(source.Element("duration").Element("Time")) : "";
            }
            target.Last = new VisTimeDataProgress();
            if (source.Element("last") != null)
            {
                target.Last.Minutes = source.Element("last").Element("minutes") != null ? XElementService.GetXElementIntValue(source.Element("last").Element("minutes")) : 0;
                target.Last.Seconds = source.Element("last").Element("seconds") != null ? XElementService.GetXElementIntValue(source.Element("last").Element("seconds")) : 0;
                target.Last.Time = source.Element("last").Element("Time") != null ? XElementService.GetXElementStringValue(source.Element("last").Element("Time")) : "";
                // Progress and MaxProgress both read the same progress element, so they always
                // hold the same value.
                target.Last.Progress = source.Element("last").Element("progress") != null ? XElementService.GetXElementIntValue(source.Element("last").Element("progress")) : 0;
                target.Last.MaxProgress = source.Element("last").Element("progress") != null ? XElementService.GetXElementIntValue(source.Element("last").Element("progress")) : 0;

            }
            target.Max = new VisTimeDataProgress();
            if (source.Element("max") != null)
            {
                target.Max.Minutes = source.Element("max").Element("minutes") != null ? XElementService.GetXElementIntValue(source.Element("max").Element("minutes")) : 0;
                target.Max.Seconds = source.Element("max").Element("seconds") != null ? XElementService.GetXElementIntValue(source.Element("max").Element("seconds")) : 0;
                target.Max.Time = source.Element("max").Element("Time") != null ? XElementService.GetXElementStringValue(source.Element("max").Element("Time")) : "";
                // The max block repeats the last block's rule: MaxProgress copies progress.
                target.Max.Progress = source.Element("max").Element("progress") != null ? XElementService.GetXElementIntValue(source.Element("max").Element("progress")) : 0;
                target.Max.MaxProgress = source.Element("max").Element("progress") != null ? XElementService.GetXElementIntValue(source.Element("max").Element("progress")) : 0;

            }
        }
        /// <summary>
        /// Appends groups from response/groups elements to target.Groups without clearing it first;
        /// a missing response adds nothing.
        /// </summary>
        private static void Load_RelatedGroups_MicroFwk(ProviderType providerType, XElement source, RelatedGroups target, int max)
        {
            if (source.Element("response") != null)
            {
                int id = 0;
                foreach (XElement element in source.Element("response").Elements("groups"))
                {
                    // Childless groups are skipped and do not count toward max.
                    if (!element.HasElements) { continue; }
                    id++;
                    target.Groups.Add(new Group(providerType, element));
                    // The limit is checked after each add: max 20 with 25 groups adds 20, and max
                    // 0 still adds one group before the break.
                    if (id >= max) { break; }
                }
            }
        }
        private static void LoadSeasonsAndEpisodes_Serie_MicroFwk(ProviderType providerType, XElement source, Serie target)
        {
            // Seasons is cleared only when a response element exists; without one, the existing
            // seasons are kept.
            if (source.Element("response") != null)
            {
                target.Seasons.Clear();
                foreach (XElement element in source.Element("response").Elements("seasons"))
                {
                    if (!element.HasElements) { continue; }
                    Season season = new Season();
                    season.SeasonId = element.Element("season_id") != null ? XElementService.GetXElementIntValue(element.Element("season_id")) : 0;
                    season.SeasonTitle = element.Element("title") != null ? XElementService.GetXElementStringValue(element.Element("title")) : "";
                    season.SeasonOriginalTitle = element.Element("title_original") != null ? XElementService.GetXElementStringValue(element.Element("title_original")) : "";
                    // Serie-level titles, episode count and position are reset to blank or 0 here
                    // and are not read from the element.
                    season.SerieTitle = "";
                    season.SerieOriginalTitle = "";
                    season.SerieEpisodeCount = 0;
                    season.SeasonEpisodeCount = element.Element("episodes_count") != null ? XElementService.GetXElementIntValue(element.Element("episodes_count")) : 0;
                    season.SeasonNumber = element.Element("number") != null ? XElementService.GetXElementIntValue(element.Element("number")) : 0;
                    season.Position = 0;
                    season.FirstEpisodeGroupId = element.Element("first_episode") != null ? XElementService.GetXElementIntValue(element.Element("first_episode")) : 0;
                    season.Episodes.Clear();

                    foreach (XElement elem_episodes in element.Elements("episodes"))
                    {
                        // Episodes without child elements are skipped.
                        if (!elem_episodes.HasElements) { continue; }
                        Episode episode = new Episode();
                        episode.Id = elem_episodes.Element("id") != null ? XElementService.GetXElementIntValue(elem_episodes.Element("id")) : 0;
                        episode.Title = elem_episodes.Element("title_episode") != null ? XElementService.GetXElementStringValue(elem_episodes.Element("title_episode")) : "";
                        episode.Description = elem_episodes.Element("description") != null ? XElementService.GetXElementStringValue(elem_episodes.Element("description")) : "";
                        episode.LargeDescription = elem_episodes.Element("description_large") != null ? XElementService.GetXElementStringValue(elem_episodes.Element("description_large")) : "";
                        episode.ImageLarge = new ImageProperty(elem_episodes.Element("image_large") != null ? XElementService.GetXElementStringValue(elem_episodes.Element("image_large")) : "");
                        episode.ImageMedium = new ImageProperty(elem_episodes.Element("image_medium") != null ? XElementService.GetXElementStringValue(elem_episodes.Element("image_medium")) : "");
                        episode.ImageSmall = new ImageProperty(elem_episodes.Element("image_small") != null ? XElementService.GetXElementStringValue(elem_episodes.Element("image_small")) : "");
                        episode.ImageBackground = new ImageProperty(elem_episodes.Element("image_background") != null ? XElementService.GetXElementStringValue(elem_episodes.Element("image_background")) : "");
                        episode.Duration = elem_episodes.Element("duration") != null ? XElementService.GetXElementStringValue(elem_episodes.Element("duration")) : "";
                        // Sequence keeps episode_number as a string.
                        episode.Sequence = elem_episodes.Element("episode_number") != null ? XElementService.GetXElementStringValue(elem_episodes.Element("episode_number")) : "";
                        season.Episodes.Add(episode);
                    }
                    // For the season flagged as current, the shared
                    // PlayerMedia.Current.Response.CurrentSeason object is added in place of the
                    // one just built. The list then holds the same instance the playback response
                    // uses, and the parsed episodes are discarded. Current and Response must be
                    // non-null at that point.
                    if (season.IsCurrent)
                    {
                        target.Seasons.Add(PlayerMedia.Current.Response.CurrentSeason);
                    }
                    else
                    {
                        target.Seasons.Add(season);
                    }

                }

            }

        }

        /// <summary>
        /// Reads stream_id as a string ("" when missing); tick_interval and retries become -1 when
        /// their elements are missing, instead of 0.
        /// </summary>
        private static void Load_PlayerMediaConcurrence_MicroFwk(ProviderType providerType, XElement source, PlayerMediaConcurrence target)
        {
            target.StreamId = source.Element("stream_id") != null ? XElementService.GetXElementStringValue(source.Element("stream_id")) : "";
            target.Tick = source.Element("tick_interval") != null ? XElementService.GetXElementIntValue(source.Element("tick_interval")) : -1;
            target.Retries = source.Element("retries") != null ? XElementService.GetXElementIntValue(source.Element("retries")) : -1;
        }
    }

}
