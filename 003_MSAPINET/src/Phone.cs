/*
 * Presents one MapsService card two ways. Phone reads device properties through the card's key
 * lookups and writes licence files into the card folder. PhoneDrive, which MSAPI.select_drive and
 * download_catalog take, exposes the card's id, folder, online state, client and content versions,
 * connection type and space. Both hold the same card, and get_drives links one to the other.
 */
using System;
using System.IO;

namespace MSAPINET{
    public class Phone{
        readonly MapsService.Card card;
        internal Phone(MapsService.Card card)
        {
            this.card = card;
        }

        /// <summary>
        /// Adds one PhoneDrive for this phone's card on each call, so calling it twice adds the
        /// same card twice.
        /// </summary>
        public void get_drives(System.Collections.Generic.List<PhoneDrive> drives)
        {
            drives.Add(new PhoneDrive(card));
        }
        public string friendly_name()
        {
            // friendly_name and model_name both read the "model" key.
            return card.Get("model");
        }
        public string model_name()
        {
            return card.Get("model");
        }
        public bool is_s40()
        {
            // The comparison ignores case.
            return card.Get("device").ToLower() == "s40";
        }
        public bool is_rover()
        {
            string r = card.Get("rover").ToLower();
            // Only "1" or "true", in any case, counts as a rover; anything else is false.
            return r == "1" || r == "true";
        }
        public string imsi()
        {
            return card.Get("imsi");
        }
        public string serial_number()
        {
            return card.Get("imei");
        }
        public string iccid()
        {
            return card.Get("iccid");
        }
        public ulong phone_time()
        {
            ulong t;
            // A missing or non-numeric value gives 0, because TryParse writes 0 on failure.
            ulong.TryParse(card.Get("phone_time"), out t);
            return t;
        }

        // licence files the licence server sent, saved on the card
        public MSAPI.Result write_license(string filename, byte[] data)
        {
            try
            {
                // CreateDirectory does nothing when the folder already exists.
                Directory.CreateDirectory(Path.Combine(card.Folder, "licenses"));
                // Path.GetFileName drops any directories from the name, so "a/b/x.lic" is written
                // as licenses/x.lic; an existing file is overwritten.
                File.WriteAllBytes(Path.Combine(Path.Combine(card.Folder, "licenses"), Path.GetFileName(filename)), data);
                return MSAPI.Result.rOK;
            }
            catch (UnauthorizedAccessException)
            {
                return MSAPI.Result.rWrite_Protected;
            }
            catch (IOException)
            {
                // Other IO failures, such as a full card or a vanished folder, all map to
                // rCard_Write_Error; exceptions outside these two kinds are not caught.
                return MSAPI.Result.rCard_Write_Error;
            }
        }
    }

    public class PhoneDrive{
        internal readonly MapsService.Card card;
        internal PhoneDrive(MapsService.Card card)
        {
            this.card = card;
        }

        public uint id()
        {
            return card.Id;
        }
        public string drive_name()
        {
            // drive_name and home_path both give the card folder.
            return card.Folder;
        }
        public string home_path()
        {
            return card.Folder;
        }
        public bool is_online()
        {
            return card.Online;
        }
        public bool is_maps_drive()
        {
            // Counts as a maps drive only when both client_id and client_version are non-empty.
            return card.Get("client_id").Length > 0 && card.Get("client_version").Length > 0;
        }
        public bool is_nokia_device()
        {
            string d = card.Get("device").ToLower();
            // True only for "s40" or "s60", ignoring case.
            return d == "s40" || d == "s60";
        }
        public string client_id()
        {
            return card.Get("client_id");
        }
        public string client_version()
        {
            return card.Get("client_version");
        }
        public string maps_version()
        {
            return card.Get("maps_version");
        }
        public string voices_version()
        {
            return card.Get("voices_version");
        }

        public ConnectionType connection_type()
        {
            // The match ignores case; an unrecognised value gives UNKNOWN.
            switch (card.Get("connection").ToLower())
            {
                case "usb":
                    return ConnectionType.PCS_USB;
                case "bt":
                    return ConnectionType.PCS_BT;
                case "irda":
                    return ConnectionType.PCS_IRDA;
                case "serial":
                    return ConnectionType.PCS_SERIAL;
                case "fs_usb":
                    return ConnectionType.FS_USB;
            }
            return ConnectionType.UNKNOWN;
        }

        public MSAPI.Result drive_space(ref ulong used_maps, ref ulong free_quota, ref ulong capacity, bool refresh)
        {
            try
            {
                // The three values come from card.Space; any exception gives failed.
                card.Space(out used_maps, out free_quota, out capacity);
                return MSAPI.Result.rOK;
            }
            catch (Exception)
            {
                return MSAPI.Result.failed;
            }
        }
    }
}
