/*
 * Wraps a native library through P/Invoke for memory-card drive enumeration and selection, server
 * requests for the catalogue of downloadable items, version info and shared error codes.
 * DownloadURLs builds a request URL natively, downloads the response, has the native side decode
 * it, and then copies the decoded entries into managed URLInfo structs. It appends them to the
 * static _urlArray. URLArray and IsChildParentRelation then query that cached array, and ClearURLs
 * empties it, so a catalogue must be downloaded before those queries can find anything.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;

namespace LanleFen
{
    public class MLAPI
    {
        public MLAPI()
        {
        }

        [DllImport("mlapi.dll")]
        private static extern Int32 mmc_get_drives( [Out, In] IntPtr drives, Int32 size );
        [DllImport("mlapi.dll")]
        private static extern Int32 mmc_select_drive( IntPtr selected_drive, Int32 update );

        [DllImport("mlapi.dll", EntryPoint = "mmc_init_card")]
        public static extern Int32 InitCard();

        [DllImport("mlapi.dll", EntryPoint = "set_mmc_path")]
        public static extern Int32 SetMMCPath([MarshalAs(UnmanagedType.LPStr)] String path);

        /// <summary>
        /// Mirrors a native struct laid out field by field. Each string is a fixed inline buffer of
        /// 260 UTF-16 characters, so Marshal.SizeOf of this type is the stride between entries in
        /// the native array.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct DriveInfo
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public String _root;// [260];
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public String _qf_path;//[260];
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public String _volume_name;//[260];
            public Int64 _total_bytes;
            public Int64 _free_bytes;
            public Int64 _quota;
        }

        /// <summary>
        /// Returns 0 on success or the native negative code on failure, with -1 if marshaling
        /// throws. On success, drives holds one entry per card; it stays null when the native side
        /// reports zero drives.
        /// </summary>
        public static int GetDrives( out DriveInfo[] drives )
        {
            drives = null;

            Int32 struct_size = Marshal.SizeOf( typeof( DriveInfo ) );
            Int32 requested_drive_count = -1;
            Int32 drive_count = 0;
            
            // Asks for the count, then for that many entries, until two calls agree. Example: the
            // first pass sends a null block with size 0 and gets 2. The second pass allocates 2
            // entries and gets 2, so the data is copied and the loop ends. If a card appears
            // between passes and 3 comes back, the loop repeats with 3.
            while ( requested_drive_count != drive_count )
            {
                requested_drive_count = drive_count;

                IntPtr drive_block = new IntPtr( 0 );
                try
                {
                    // A count of zero sends a null pointer, which makes the native call only
                    // report how many drives exist.
                    if ( requested_drive_count > 0 )
                    {
                        drive_block = Marshal.AllocHGlobal( requested_drive_count * struct_size );
                    }

                    drive_count = mmc_get_drives( drive_block, requested_drive_count );
                    Trace.WriteLine( "drive_count=" + requested_drive_count.ToString() + " drive_count_2=" + drive_count.ToString() );
                    if ( drive_count < 0 )
                    {
                        return drive_count;
                    }
                    else
                    {
                        if ( drive_count == requested_drive_count )
                        {
                            drives = new DriveInfo[requested_drive_count];
                            // The address is advanced as a 64-bit integer, so the arithmetic holds
                            // for both 32-bit and 64-bit pointers.
                            Int64 ptr = (Int64)drive_block;
                            for ( Int32 i = 0; i < requested_drive_count; ++i )
                            {
                                drives[i] = (DriveInfo)Marshal.PtrToStructure( (IntPtr)ptr, typeof( DriveInfo ) );
                                ptr += struct_size;
                            }
                        }
                        // for loop will redo our request if data changed(added/removed mmc before we could marshal it over)
                    }
                }
                catch ( Exception ex )
                {
                    Program.DebugShowException( ex );
                    return -1;
                }
                finally
                {
                    if ( drive_block != (IntPtr)0 )
                    {
                        Marshal.FreeHGlobal( drive_block );
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// The native side receives a temporary unmanaged copy of drive, which is freed afterwards;
        /// nothing is copied back into drive despite the ref.
        /// </summary>
        public static Int32 SelectDrive( ref DriveInfo drive, Int32 update )
        {
            Int32 ret = -1;
            IntPtr drive_block = Marshal.AllocHGlobal( Marshal.SizeOf( drive ) );
            try
            {
                Marshal.StructureToPtr( drive, drive_block, false );
                ret = mmc_select_drive( drive_block, update );
            }
            finally
            {
                Marshal.FreeHGlobal( drive_block );
            }

            return ret;
        }

        [DllImport("mlapi.dll", EntryPoint = "mmc_get_bytes_available")]
        public static extern Int64 GetBytesAvailable();

        [DllImport("mlapi.dll", EntryPoint = "mmc_clear_maps")]
        public static extern Int32 RemoveMapData();

        [DllImport("mlapi.dll", EntryPoint = "set_server_url")]
        public static extern Int32 SetServerURL( [MarshalAs( UnmanagedType.LPStr )] String url );

        [DllImport("mlapi.dll", EntryPoint = "set_diskcache_size")]
        public static extern void SetDiskcacheSize( UInt32 bytesize );

        [DllImport("mlapi.dll", EntryPoint = "already_running")]
        public static extern bool AlreadyRunning();

        /// <summary>
        /// ExactSpelling stops the runtime from probing for suffixed entry points. The explicit
        /// LPStr attributes send the four inputs as ANSI strings, while the StringBuilder without
        /// an attribute follows the Unicode CharSet.
        /// </summary>
        [DllImport("mlapi.dll", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern Int32 encode_request_url( [MarshalAs( UnmanagedType.LPStr )] String package_name, [MarshalAs( UnmanagedType.LPStr )] String language, [MarshalAs( UnmanagedType.LPStr )] String version, [MarshalAs( UnmanagedType.LPStr )] String os, [Out, In] System.Text.StringBuilder buffer, UInt64 buffer_size );
        [DllImport("mlapi.dll")]
        private static extern Int32 decode_response( [MarshalAs( UnmanagedType.LPArray)] Byte[] data, UInt64 data_size );

        /// <summary>
        /// Seven inline buffers of 8192 characters each make this struct large, and the array
        /// passed to url_unmarshall_urls must hold exactly url_get_url_num entries.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct URLInfo : InetItemBase
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8192)]
            public String _name;//[8192];
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8192)]
            public String _url;//[8192];
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8192)]
            public String _version;//[8192];
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8192)]
            public String _description;//[8192];
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8192)]
            public String _type;//[8192];
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8192)]
            public String _language;//[8192];
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8192)]
            public String _md5;//[8192];
            public UInt64 _downloadSize;
            public UInt64 _contentSize;
            public UInt32 _id;
            public UInt32 _parentId;
            public UInt32 _hasChildren;

            String InetItemBase.Name()
            {
                return _name;
            }

            UInt64 InetItemBase.ByteSize()
            {
                return _contentSize;
            }

            bool InetItemBase.HasChildren()
            {
                return _hasChildren != 0;
            }

            /// <summary>
            /// An entry counts as downloadable only when its content size is nonzero; a size of
            /// zero marks a grouping node.
            /// </summary>
            bool InetItemBase.CanDownload()
            {
                return _contentSize != 0;
            }

            UInt32 InetItemBase.Id()
            {
                return _id;
            }

            UInt32 InetItemBase.ParentId()
            {
                return _parentId;
            }
        }

        [DllImport("mlapi.dll")]
        private static extern UInt32 url_get_url_num();
        [DllImport("mlapi.dll")]
        private static extern void url_unmarshall_urls([Out,In]
                                        [MarshalAs(UnmanagedType.LPArray)] URLInfo[] urls,
                                       Int32 urls_size );

        [DllImport("mlapi.dll")]
        private static extern void get_data_string( [MarshalAs( UnmanagedType.LPStr )] String path_key, [Out, In][MarshalAs( UnmanagedType.LPWStr )] StringBuilder buffer, UInt64 buffer_length );
        [DllImport("mlapi.dll")]
        private static extern UInt32 get_data_string_length( [MarshalAs( UnmanagedType.LPStr )] String path_key );

        /// <summary>
        /// Returns an empty string when the native side reports zero length, whether the key is
        /// unknown or has no data.
        /// </summary>
        public static String GetDataPath( String path_key )
        {
            UInt32 len = MLAPI.get_data_string_length( path_key );
            if ( len == 0 ) // no key or no data
            {
                return "";
            }

            // One extra character of capacity is reserved beyond the reported length, but only len
            // is passed as the buffer length.
            StringBuilder buffer = new StringBuilder( (int)len + 1 );
            MLAPI.get_data_string( path_key, buffer, len );
            return buffer.ToString();
        }

        /// <summary>
        /// Accumulates entries across successive DownloadURLs calls until ClearURLs sets it back to
        /// null.
        /// </summary>
        static URLInfo[] _urlArray = null;

        /// <summary>
        /// Returns false if any step fails: URL encoding, download, decoding, or a response
        /// containing zero entries. In every such case _urlArray is left unchanged.
        /// </summary>
        public static bool DownloadURLs( String package_name, String language_code, String version, String os )
        {
            System.Text.StringBuilder url_buffer = new System.Text.StringBuilder( 2048 );
            // The request URL must fit in the 2048-character builder; any nonzero native result
            // aborts.
            if ( MLAPI.encode_request_url( package_name, language_code, version, os, url_buffer, (UInt64)url_buffer.Capacity ) != 0 )
            {
                return false;
            }

            Byte[] response_data = null;
            if ( !AppHelpers.DownloadFile( url_buffer.ToString(), ref response_data ) )
            {
                return false;
            }

            if ( MLAPI.decode_response( response_data, (UInt64)response_data.Length ) != 0 )
            {
                return false;
            }

            UInt32 url_count = MLAPI.url_get_url_num();
            if ( url_count == 0 )
            {
                return false;
            }
            URLInfo[] urlInfos = new URLInfo[url_count];
            MLAPI.url_unmarshall_urls( urlInfos, urlInfos.Length );

            // New entries are appended after existing ones. For example, 5 cached entries plus 3
            // new ones give a combined array of 8, with the old 5 first.
            if ( _urlArray == null )
            {
                _urlArray = urlInfos;
            }
            else
            {
                URLInfo[] combined = new URLInfo[urlInfos.Length+_urlArray.Length];
                _urlArray.CopyTo(combined, 0);
                urlInfos.CopyTo(combined, _urlArray.Length);

                _urlArray = combined;
            }

            return true;
        }

        public static void ClearURLs()
        {
            _urlArray = null;
        }

        public static int CompareURLItemAZ( URLInfo l, URLInfo r )
        {
            return String.Compare(l._name, r._name );
        }

        /// <summary>
        /// Makes two passes, one to count the matching entries and one to copy them, so the result
        /// is sized exactly. It returns null both when no catalogue is loaded and when no entry has
        /// the given parent.
        /// </summary>
        public static URLInfo[] URLArray( UInt32 parent_id )
        {
            if ( _urlArray == null )
            {
                return null;
            }

            UInt32 count = 0;
            foreach ( URLInfo url in _urlArray )
            {
                if ( url._parentId == parent_id )
                {
                    ++count;
                }
            }

            if ( count == 0 )
            {
                return null;
            }

            URLInfo[] retval = new URLInfo[count];
            UInt32 i = 0;
            foreach( URLInfo url in _urlArray )
            {
                if ( url._parentId == parent_id )
                {
                    retval[i++] = url;
                }
            }
            
            return retval;
        }

        static bool URLInfoExists(UInt32 id)
        {
            foreach ( URLInfo url in _urlArray )
            {
                if ( url._id == id )
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns a default URLInfo when no entry has the given id, so callers check URLInfoExists
        /// first.
        /// </summary>
        static URLInfo GetById(UInt32 id)
        {
            foreach ( URLInfo url in _urlArray )
            {
                if ( url._id == id )
                {
                    return url;
                }
            }

            return new URLInfo(); // will never reach here
        }

        /// <summary>
        /// Walks up the parent chain recursively and returns true if parent_id is any ancestor, not
        /// only the direct parent. Example: with C under B and B under A, checking (C, A) first
        /// tests B and then recurses from B, whose parent is A, giving true. The walk returns false
        /// once a parent id has no entry in the list.
        /// </summary>
        public static bool IsChildParentRelation( UInt32 child_id, UInt32 parent_id )
        {
            if ( !URLInfoExists( child_id ) )
            {
                return false;
            }

            URLInfo child = GetById(child_id);
            
            if ( !URLInfoExists( child._parentId ) )
            {
                return false;
            }

            if ( child._parentId == parent_id )
            {
                return true;
            }

            // GetById(child._parentId)._id equals child._parentId, so this recursion continues
            // from the parent.
            return IsChildParentRelation( GetById(child._parentId)._id, parent_id );
        }

        public interface InetItemBase
        {
            UInt64 ByteSize();
            String Name();
            bool HasChildren();
            bool CanDownload();
            UInt32 Id();
            UInt32 ParentId();
        };

        [StructLayout( LayoutKind.Sequential, CharSet = CharSet.Unicode )]
        public struct VersionInfo
        {
            public UInt32 _major;
            public UInt32 _minor;
            public UInt32 _feature;
            public UInt32 _build;
            public UInt32 _house_polys;
        };

        /// <summary>
        /// The native function fills the single element of a one-element array; GetVersionInfo
        /// copies it out only when the call returns true.
        /// </summary>
        [DllImport("mlapi.dll", EntryPoint = "get_version_info")]
        private static extern bool _GetVersionInfo( [Out, In][MarshalAs( UnmanagedType.LPArray )] VersionInfo[] vi );

        public static bool GetVersionInfo( ref VersionInfo avi )
        {
            VersionInfo[] vi = new VersionInfo[1];
            if ( _GetVersionInfo( vi ) )
            {
                avi = vi[0];
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns "Unknown Version" when the native query fails.
        /// </summary>
        public static string GetVersionString()
        {
            VersionInfo vi = new VersionInfo();

            if ( !GetVersionInfo( ref vi ) )
            {
                return "Unknown Version";
            }

            // For example, major 2, minor 0, feature 1 and _house_polys 1 give "2.0.1h". The build
            // number is not included, and any _house_polys value other than 1 adds no suffix.
            return vi._major +"."+ vi._minor +"."+ vi._feature + ( vi._house_polys == 1 ? "h": "" );
        }

        /// <summary>
        /// Success and the update modes are zero or positive, and every error code is negative. EOK
        /// and NOUPDATE share the value 0.
        /// </summary>
        public const int EOK                    = 0;
        public const int NOUPDATE               = 0;
        public const int QUERY_UPDATE           = 1;
        public const int FORCE_UPDATE           = 2;
        public const int EMMCMAPUPDATE          = -14;  // error code while coping/deleting maps on MMC
        public const int EMMCDISKFULL           = -12;  // MMC card full
        public const int EMMCWRITEPROTECTED     = -11;  // MMC card write protected
        public const int EDOWNLOADCANCELED      = -10;  // download aborted
        public const int EREGMCCERROR           = -9;   // error while reading REG file on MMC
        public const int EREGNOREGIONS          = -8;   // regions list is empty
        public const int EREGARRAYMISMATCH      = -7;   // error while syncing local and server REG files
        public const int EREGNOINTERNET         = -6;   // error syncing local REG file with server file
        public const int EREGINVALIDID          = -5;   // error while parsing regions ID
        public const int EMMCINVALID            = -4;   // error checking MMC sufficient space for download
        public const int EMMCNOTPRESENT         = -3;   // error checking sufficient space in MMC, MMC not present
        public const int EMMCNOTINIT            = -2;   // error detecting free MMC space
        public const int EUNKNOWN               = -1;   //unknown error
    }
}
