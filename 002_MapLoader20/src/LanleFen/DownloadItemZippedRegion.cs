using System;
using System.Text;

namespace LanleFen
{
    class DownloadItemZippedRegion : DownloadItem
    {
        string _currentActionName = Program.GetString("PREPARING");

        bool _downloading = false;
        bool _unzipping = false;
        bool _cancelled = false;

        long seconds_spent_unzipping = 0;
        long bytes_transferred = 0;

        AppHelpers.OverwriteMode _om;

        MLAPI.URLInfo _urlInfo;
        string _targetFolder;
        string _ttfFolder;

        public DownloadItemZippedRegion( MLAPI.URLInfo urlInfo, string targetFolder, string ttfFolder, AppHelpers.OverwriteMode om )
        {
            _urlInfo = urlInfo;
            _targetFolder = targetFolder;
            _ttfFolder = ttfFolder;
            _om = om;
        }

        public Downloader.DownloadResult Download()
        {
            _cancelled = false;

            // make sure we download to a unique temp folder (doesn't matter if we're aborted,
            // since the temporary temp folder gets deleted on startup)
            string tempPath = System.IO.Path.Combine( Program.TempFolder, "download_temp" );

            AppHelpers.DeleteFolder( tempPath ); // make sure this is clean (it should be, but who knows)

            if ( !AppHelpers.CreateFolder( tempPath ) )
            {
                return Downloader.DownloadResult.DiskFull;
            }

            _downloading = true;
            _currentActionName = Program.GetString("DOWNLOADINGLBL");
            bool download_success = AppHelpers.DownloadFile( _urlInfo._url, tempPath );
            _downloading = false;

            System.Diagnostics.Debug.Assert( _unzipping == false );
            AppHelpers.ExtractFilesFromZipReturn unzipResult = AppHelpers.ExtractFilesFromZipReturn.Success;

            DateTime startTime = DateTime.Now;

            if ( download_success && !_cancelled )
            {
                _unzipping = true;
                _currentActionName = Program.GetString("COPYINGTOMMC");
                unzipResult = AppHelpers.ExtractFilesFromZip( AppHelpers.FormPath( tempPath, AppHelpers.GetFileName( _urlInfo._url ) ), _targetFolder, _ttfFolder, tempPath, ref bytes_transferred, _om );
                _unzipping = false;
            }

            seconds_spent_unzipping = ( DateTime.Now.Ticks - startTime.Ticks ) / 10000000;

            AppHelpers.DeleteFolder( tempPath );

            if ( _cancelled )
            {
                return Downloader.DownloadResult.Cancel;
            }

            if ( !download_success )
            {
                return Downloader.DownloadResult.InternetError;
            }
            else
            {
                // unzip failures
                if ( unzipResult == AppHelpers.ExtractFilesFromZipReturn.TargetMemoryFailure )
                {
                    return Downloader.DownloadResult.WriteError;
                }
                else if ( unzipResult == AppHelpers.ExtractFilesFromZipReturn.ZipFileFailure )
                {
                    return Downloader.DownloadResult.DownloadCorrupt;
                }
                else if ( unzipResult == AppHelpers.ExtractFilesFromZipReturn.DiskFull )
                {
                    return Downloader.DownloadResult.DiskFull;
                }

                return Downloader.DownloadResult.OK;
            }
        }

        public bool IsTransferring()
        {
            return _unzipping;
        }

        public string GetDescription()
        {
            return _urlInfo._name;
        }

        public string GetActionName()
        {
            return _currentActionName;
        }

        public void Cancel()
        {
            // this doesn't really cancel very gracefully; the user doesn't even get a chance to abort the operation(file copies to MMc).
            if ( _downloading )
            {
                AppHelpers.CancelDownload();
            }
            if ( _unzipping )
            {
                AppHelpers.CancelUnzip();
            }

            _cancelled = true;
        }

        // used to estimate progress until we are transferring
        public UInt64 GetDownloadSize()
        {
            return _urlInfo._downloadSize;
        }

        // used during downloadting phase for progress feedback
        public UInt64 BytesDownloaded()
        {
            return AppHelpers.GetLastBytesDownloaded();
        }

        // used for call-out of time remaining, after we know how long we've been transferring(includes unzip)
        public long SecondsSpentTransferring()
        {
            return seconds_spent_unzipping;
        }

        // used during transferring phase for progress feedback
        public double TransferProgress()
        {
            return ( (double)bytes_transferred / (double)_urlInfo._contentSize );
        }
    }
}
