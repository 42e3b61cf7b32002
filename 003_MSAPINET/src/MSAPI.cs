/*
 * MSAPI wraps the MapsService layer behind methods that return Result codes. Catalogue fetches
 * become DownloadItem lists or trees, cards become Phone objects, and installed items become
 * region ids and VoiceItems. GetRegionList and GetVoicesList read the card last chosen with
 * select_drive through MapsService.Engine.Current. Engine progress reaches the three static
 * events, picked by channel. Some failures are caught and returned as connection or internet error
 * codes instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace MSAPINET{
    public class MSAPI{
        public enum Result{
            /// <summary>
            /// The three success names share 0, so a result can be compared against any of them.
            /// </summary>
            rOK = 0, SUCCESS = 0, MSAPI_Success = 0,
            // the same values as MapsService.Status
            failed = 1, rConnection_Error = 2, rIE_NETWORK_OFFLINE = 3, rCancelled = 4, rInternet_Error = 5,
            rCard_Write_Error = 6, rDisk_Full = 7, rWrite_Protected = 8, rCorrupt_Download = 9
        }

        // raised on the thread that called download, delete_all_maps or update_*_version
        public static event Action<ML_Message> OnDownloadProgress, OnUnzipProgress, OnDeleteProgress;

        /// <summary>
        /// Runs once, before MSAPI is first used, so the engine handler is attached a single time
        /// however many MSAPI objects exist.
        /// </summary>
        static MSAPI()
        {
            MapsService.Engine.Progress += delegate(MapsService.Channel c, MapsService.Step s, uint id, ulong b1, double p1, ulong b2, double p2)
            {
                // Download and Unzip have their own events; any other channel goes to
                // OnDeleteProgress. Copying into h keeps the null check and the call on the same
                // delegate.
                Action<ML_Message> h = c == MapsService.Channel.Download ? OnDownloadProgress : c == MapsService.Channel.Unzip ? OnUnzipProgress : OnDeleteProgress;
                if (h != null)
                    h(new ML_Message { m_progress_type = (ML_Message.ProgressType)s, m_id = id, m_bytes_1 = b1, m_percent_1 = p1, m_bytes_2 = b2, m_percent_2 = p2 });
            };
        }

        public void SetUserAgent(string agent)
        {
            MapsService.Settings.UserAgent = agent;
        }

        public Result check_IE()
        {
            return MapsService.Host.Offline() ? Result.rIE_NETWORK_OFFLINE : Result.rOK;
        }

        /// <summary>
        /// The fetched records are not used; a fetch that does not throw is what counts as
        /// connected, and any exception gives rConnection_Error.
        /// </summary>
        public Result initialize()
        {
            try
            {
                MapsService.Catalogue.Fetch("maploaderpkg", "", "", "");
                return Result.rOK;
            }
            catch (Exception)
            {
                return Result.rConnection_Error;
            }
        }

        public void finalize()
        {
            MapsService.Engine.Cancel();
        }

        public Result GetUpdatePackage(string pkg, string lang, string ver, string platform, URLInfo fill)
        {
            try
            {
                // Each record of type "update", in any case, overwrites fill, so the last one
                // wins. With none, fill is untouched and rOK is still returned. Only WebException
                // is caught.
                foreach (Dictionary<string, string> rec in MapsService.Catalogue.Fetch(pkg, lang, ver, platform))
                    if (new ServerRecord(rec).get_attribute("type").ToLower() == "update")
                        fill.Set(new ServerRecord(rec));
                return Result.rOK;
            }
            catch (WebException)
            {
                return Result.rConnection_Error;
            }
        }

        // phones (one per card folder listed in the Cards setting) and the drive operations work on
        public Result get_phones(List<Phone> phones)
        {
            foreach (MapsService.Card card in MapsService.Card.All())
                phones.Add(new Phone(card));
            return Result.rOK;
        }

        public void select_drive(PhoneDrive drive)
        {
            // GetRegionList and GetVoicesList read this card; before any selection they add
            // nothing.
            MapsService.Engine.Current = drive.card;
        }

        // the drive's maps and voices catalogue as a tree (roots in items); kept for download
        public Result download_catalog(PhoneDrive drive, string lang, List<DownloadItem> items)
        {
            PackageData data = new PackageData();
            try
            {
                foreach (Dictionary<string, string> rec in MapsService.Catalogue.Load(drive.card, lang))
                    data.get_list().Add(new ServerRecord(rec));
            }
            catch (WebException)
            {
                return Result.rInternet_Error;
            }
            // Two passes are needed because a child can come before its parent. A later record
            // with the same id replaces the earlier one. For records 5 (parent 0) and 7 (parent
            // 5), 5 becomes a root with 7 as its child.
            Dictionary<uint, DownloadItem> byId = new Dictionary<uint, DownloadItem>();
            foreach (ServerRecord rec in data.get_list())
                byId[rec.id] = new DownloadItem(rec);
            foreach (DownloadItem item in byId.Values)
            {
                DownloadItem parent;
                if (byId.TryGetValue(item.parent_id(), out parent))
                    parent.sub_items().Add(item);
                else
                    items.Add(item);
            }
            return Result.rOK;
        }

        public void GetRegionList(List<uint> regions)
        {
            MapsService.Card card = MapsService.Engine.Current;
            if (card != null)
                foreach (MapsService.Installed rec in card.Installed())
                    if (!rec.IsVoice)
                        regions.Add(rec.Id);
        }

        public unsafe void GetVoicesList(List<VoiceItem> voices)
        {
            MapsService.Card card = MapsService.Engine.Current;
            if (card != null)
                foreach (MapsService.Installed rec in card.Installed())
                {
                    if (!rec.IsVoice)
                        continue;
                    // The native VoiceItem is freed right after the managed one is built, so
                    // VoiceItem's constructor must copy what it needs and not keep vi.
                    MapsService.VoiceItem* vi = MapsService.VoiceItem.Alloc(card, rec);
                    voices.Add(new VoiceItem(vi));
                    MapsService.VoiceItem.Free(vi);
                }
        }

        public Result update_maps_version()
        {
            // false asks for the maps version and true for the voices version.
            return (Result)MapsService.Engine.UpdateVersion(false);
        }

        public Result update_voices_version()
        {
            return (Result)MapsService.Engine.UpdateVersion(true);
        }

        public Result get_download_size(List<uint> ids, List<VoiceItem> voices, out ulong download_size, out ulong content_size, ref List<DownloadItem> items)
        {
            // Voice ids go after the map ids; both totals start at 0 here, while the overload
            // below adds to whatever it is given.
            List<uint> all = new List<uint>(ids);
            foreach (VoiceItem vi in voices)
                all.Add(vi.id);
            download_size = content_size = 0;
            return get_download_size(all, ref download_size, ref content_size, items);
        }

        public Result get_download_size(List<uint> ids, ref ulong download_size, ref ulong content_size, List<DownloadItem> items)
        {
            // Adds each leaf's sizes to the running totals and appends its item; items is not
            // cleared first.
            foreach (Dictionary<string, string> leaf in MapsService.Catalogue.Leaves(ids))
            {
                DownloadItem item = new DownloadItem(new ServerRecord(leaf));
                download_size += item.download_size();
                content_size += item.content_size();
                items.Add(item);
            }
            return Result.rOK;
        }

        public Result download(List<uint> ids)
        {
            return (Result)MapsService.Engine.Download(ids);
        }

        public Result delete_all_maps()
        {
            return (Result)MapsService.Engine.DeleteAll();
        }
        public void cancel_operation()
        {
            MapsService.Engine.Cancel();
        }
    }

    public class MSAPIAlreadyRunning{
        public bool AlreadyRunning()
        {
            return MapsService.Host.AlreadyRunning(this);
        }
    }
}
