/*
 * Tracks one phone drive and its phone, and reads the drive's space figures on a background worker
 * so that callers block only when they need the numbers. Start calls GetDriveInfo, which resets a
 * manual-reset event and runs the worker. The worker's DoWork queries drive space when the drive
 * is online and sets the event in a finally block, so Wait, Capacity and FreeQuotaBytes wait until
 * a read has ended. The event starts unsignalled, so Start must run before those members are read.
 * The class also decides whether the service page may be shown, parses the client version string,
 * and finds download items by id in a nested list.
 */
using System;
using System.Collections.Generic;
using MSAPINET;
using System.Threading;
using System.ComponentModel;

namespace MapLoader20
{
    public class DriveInfo
    {
        /// <summary>
        /// Result of ShowServicePage: SP_SHOW when the page can be used, SP_NO_IMSI or
        /// SP_NO_SERIAL_NUMBER when an identifier is missing, SP_UNSUPPORTED_CLIENT for every
        /// refused client or connection.
        /// </summary>
        public enum ServicePageOption { SP_SHOW = 0, SP_NO_IMSI, SP_NO_SERIAL_NUMBER, SP_UNSUPPORTED_CLIENT };
        /// <summary>
        /// Only wires up the worker; no drive read happens until Start is called.
        /// </summary>
        public DriveInfo( PhoneDrive drive ) {
            _drive = drive;
            _phone = Program.MainForm.PhoneOfDrive( drive );
            _download_items = new List<DownloadItem>();

            _worker = new BackgroundWorker();
            _worker.DoWork += new DoWorkEventHandler( _worker_DoWork );
            _worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler( _worker_RunWorkerCompleted );
            _checked = false;
        }

        public void Start() {
            Program.Log_Info( System.Reflection.MethodInfo.GetCurrentMethod(), "enter (drive {0} at {1})", 
                Drive.drive_name(), Phone.friendly_name() );

            GetDriveInfo();

            Program.Log_Info( System.Reflection.MethodInfo.GetCurrentMethod(), "leave (drive {0} at {1})", 
                Drive.drive_name(), Phone.friendly_name() );
        }

        /// <summary>
        /// A timeout of 0 makes Wait(int) block without limit.
        /// </summary>
        public bool Wait() {
            return Wait(0);
        }
        /// <summary>
        /// A positive timeout waits up to that many milliseconds and returns whether the read
        /// finished in time; any other value waits until the event is set and returns true. An
        /// exception from the wait is logged, not thrown.
        /// </summary>
        public bool Wait( int timeout ) {
            Program.Log_Info( System.Reflection.MethodInfo.GetCurrentMethod(), "start waiting for drive {0} at {1}",
                Drive.drive_name(), Phone.friendly_name() );
            bool ret = true;
            try {
                if( timeout > 0 ) {
                    ret = _wait_handle.WaitOne( timeout, false );
                } else {
                    Program.Log_Info( System.Reflection.MethodInfo.GetCurrentMethod(), 
                        "wait_handle set before WaitOne? {0}", _wait_set.ToString() );
                    _wait_handle.WaitOne();
                    Program.Log_Info( System.Reflection.MethodInfo.GetCurrentMethod(), "after WaitOne" );
                }
            } catch( Exception exc ) {
                Program.Log_Exception( System.Reflection.MethodInfo.GetCurrentMethod(), exc );
            }
            Program.Log_Info( System.Reflection.MethodInfo.GetCurrentMethod(), 
                "finished waiting for drive {0} at {1}", 
                Drive.drive_name(), Phone.friendly_name() );

            return ret;
        }

        /// <summary>
        /// Clears only the flag; new space figures are read only on the next Start.
        /// </summary>
        public void Invalidate() {
            _checked = false;
        }

        public List<DownloadItem> Downloaditems {
            get { return _download_items; }
            set { _download_items = value; }
        }
        /// <summary>
        /// An offline drive counts as checked because the worker never queries space for it.
        /// </summary>
        public bool IsChecked {
            get {
                return _checked || !Drive.is_online();
            }
        }

        public ulong Capacity {
            get {
                Wait();
                return _capacity;
            }
        }

        public long FreeQuotaBytes {
            get {
                Wait();
                // The ulong is cast to long, so in the default unchecked context a value above
                // long.MaxValue would come out negative.
                return (long)_free_quota;
            }
        }

        public PhoneDrive Drive {
            get { return _drive; }
        }
        public Phone Phone {
            get { return _phone; }
        }

        public bool is_online {
            get { return _drive.is_online(); }
        }

        /// <summary>
        /// The checks run in order and the first match wins, so every refusal beats a missing IMSI
        /// or serial number. Example: a client with major version 3 on a non-S40 phone over a
        /// non-USB link gets SP_UNSUPPORTED_CLIENT even with an empty IMSI.
        /// </summary>
        public ServicePageOption ShowServicePage {
            get {
                if( _drive == null || Phone == null ) {
                    return ServicePageOption.SP_UNSUPPORTED_CLIENT;
                }

                if( _drive.connection_type() == ConnectionType.FS_USB ) {
                    return ServicePageOption.SP_UNSUPPORTED_CLIENT;
                }

                if( Phone.is_s40() ) {
                    // SPECIAL PHONE: S40 maps 1.0 - never allowed
                    return ServicePageOption.SP_UNSUPPORTED_CLIENT;
                }

                if( _drive.client_id().ToLower() == "s40maps1.0" ) {
                    // SPECIAL CLIENT
                    return ServicePageOption.SP_UNSUPPORTED_CLIENT;
                }
                if( this.Version.major >= 3 ) {
                    // Nokia Maps 3.0 does not use the service page
                    return ServicePageOption.SP_UNSUPPORTED_CLIENT;
                }
                if( Phone.imsi().Length <= 0 ) {
                    // Need IMSI number to get the listing from server
                    return ServicePageOption.SP_NO_IMSI;
                }
                if( Phone.serial_number().Length <= 0 ) {
                    // Need serial number to get the listing from server
                    return ServicePageOption.SP_NO_SERIAL_NUMBER;
                }
                return ServicePageOption.SP_SHOW;
            }
        }
        /// <summary>
        /// A field stays -1 when the version string has no such component.
        /// </summary>
        public class VersionInfo {
            public int major;
            public int minor;
            public int feature;
            public int build;

            public VersionInfo() {
                major = minor = feature = build = -1;
            }

            /// <summary>
            /// Example: "2.1.3_45" is cut at the underscore to "2.1.3", giving major 2, minor 1,
            /// feature 3 and build -1. A string with fewer than two dot-separated parts, such as
            /// "3" or "", returns null. Parts past the fourth are ignored, and a non-numeric part
            /// makes Convert.ToInt32 throw.
            /// </summary>
            static public VersionInfo FromString( string version_string ) {
                int pos = version_string.IndexOf( '_' );
                if( pos >= 0 ) {
                    version_string = version_string.Substring( 0, pos );
                }
                char[] dots = { '.' };
                string[] parts = version_string.Split( dots );
                if( parts.Length < 2 ) {
                    return null;
                }
                VersionInfo info = new VersionInfo();
                info.major = Convert.ToInt32( parts[0] );
                info.minor = Convert.ToInt32( parts[1] );
                if( parts.Length > 2 ) {
                    info.feature = Convert.ToInt32( parts[2] );
                }
                if( parts.Length > 3 ) {
                    info.build = Convert.ToInt32( parts[3] );
                }
                return info;
            }
        }
        /// <summary>
        /// The drive's client version string is parsed again on every read; the result is not
        /// cached.
        /// </summary>
        public VersionInfo Version {
            get {
                return DriveInfo.VersionInfo.FromString( Drive.client_version() );
            }
        }
        public static DriveInfo.VersionInfo ClientVersion( PhoneDrive drive ) {
            return DriveInfo.VersionInfo.FromString( drive.client_version() );
        }

        public DownloadItem GetDownloadItem( uint id ) {
            return GetDownloadItem( Downloaditems, id );
        }

        #region PRIVATE
        /// <summary>
        /// Every item at one level is compared before any sub-list is searched, so a match at this
        /// level wins over a nested one. After that, sub-lists are searched in list order and the
        /// first hit is returned. Null means no match anywhere in the tree.
        /// </summary>
        private DownloadItem GetDownloadItem( List<DownloadItem> item_list, uint id ) {
            foreach( DownloadItem item in item_list ) {
                if( item.id() == id ) {
                    return item;
                }
            }

            foreach( DownloadItem item in item_list ) {
                DownloadItem ret_item = GetDownloadItem( item.sub_items(), id );
                if( ret_item != null ) {
                    return ret_item;
                }
            }
            return null;
        }
        #endregion


        #region PRIVATE

        private void GetDriveInfo() {
            Program.Log_Info( System.Reflection.MethodInfo.GetCurrentMethod(), "enter (drive {0} at {1})", 
                Drive.drive_name(), Phone.friendly_name() );

            // A read that is still running is left alone, and the event is not reset, so waiters
            // get that read's result.
            if( _worker.IsBusy ) {
                Program.Log_Info( System.Reflection.MethodInfo.GetCurrentMethod(), "worker is busy (drive {0} at {1}); wait_handle set? {2}", 
                    Drive.drive_name(), Phone.friendly_name(), _wait_set.ToString() );
                return;
            }

            // Reset has to come before RunWorkerAsync; resetting after the start could erase a
            // signal already set by a fast worker and leave waiters blocked.
            _checked = false;
            _wait_set = false;
            _wait_handle.Reset();

            Program.Log_Info( System.Reflection.MethodInfo.GetCurrentMethod(), "start worker thread (drive {0} at {1})", 
                Drive.drive_name(), Phone.friendly_name() );
            _worker.RunWorkerAsync();

            Program.Log_Info( System.Reflection.MethodInfo.GetCurrentMethod(), "leave (drive {0} at {1})", 
                Drive.drive_name(), Phone.friendly_name() );
        }

        /// <summary>
        /// Runs on a worker thread. The finally sets the event even if drive_space throws, so Wait
        /// does not hang; the exception then reaches RunWorkerCompleted, which only logs.
        /// </summary>
        void _worker_DoWork( object sender, DoWorkEventArgs e ) {
            try {
                Program.Log_Info( System.Reflection.MethodInfo.GetCurrentMethod(), "enter (drive {0} at {1})", Drive.drive_name(), Phone.friendly_name() );
                if( is_online ) {
                    // drive_space fills the three fields through their ref arguments.
                    _drive.drive_space( ref _used_maps, ref _free_quota, ref _capacity, true );
                }
            } finally {
                _checked = true;
                _wait_set = true;
                _wait_handle.Set();
            }
            Program.Log_Info( System.Reflection.MethodInfo.GetCurrentMethod(), "leave (drive {0} at {1})", Drive.drive_name(), Phone.friendly_name() );
        }

        void _worker_RunWorkerCompleted( object sender, RunWorkerCompletedEventArgs e ) {
            Program.Log_Info( System.Reflection.MethodInfo.GetCurrentMethod(), "drive {0} at {1}", Drive.drive_name(), Phone.friendly_name() );
        }
        #endregion

        #region PRIVATE_VARIABLES
        PhoneDrive _drive;
        Phone _phone;
        List<DownloadItem> _download_items;
        ulong _used_maps;
        ulong _free_quota;
        ulong _capacity;
        bool _checked;
        /// <summary>
        /// Created unsignalled; it is set by DoWork and reset by GetDriveInfo.
        /// </summary>
        ManualResetEvent _wait_handle = new ManualResetEvent( false );
        bool _wait_set;
        BackgroundWorker _worker;
        #endregion
    }
}
