/*
 * Keeps one shared list of Maps-capable phone drives behind the singleton Instance. AddDrive
 * passes each phone drive through ValidDrive and then ValidConnected, and then either invalidates
 * an existing entry with the same id or appends a new DriveInfo. CheckDrives repeatedly takes the
 * first entry not yet checked and runs its Start and Wait. Count and GetFirst consider only online
 * drives. Count, GetFirst, AddDrive and CheckDrives lock on the list object itself.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using MSAPINET;
using System.Xml.Serialization;
using Microsoft.Win32.SafeHandles;
using System.Security.AccessControl;

namespace MapLoader20
{
	/// <summary>
	/// DriveManager
	/// </summary>
	/// 
	public sealed class Drivemanager
	{
		/// <summary>
		/// Shared by every caller of Instance; the methods that lock use this list as the lock
		/// object.
		/// </summary>
		private List<DriveInfo> drives;

		private Drivemanager ()
		{
			drives = new List<DriveInfo>();
		}

		// singleton instance
		public static Drivemanager Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// Created once when the class is initialized; the private constructor keeps other code
		/// from making more instances.
		/// </summary>
		static readonly Drivemanager instance = new Drivemanager();

		/// <summary>
		/// count of online drives
		/// </summary>
		public Int32 Count
		{
			get {
				Int32 count = 0;
				lock(this.drives) {
					foreach(DriveInfo drive in this.drives) {
						if (drive.Drive.is_online()) {
							count++;
						   }
				   }
				   return count;
				}
				}
		}

		/// <summary>
		/// return iterator
		/// </summary>
		/// <returns></returns>
		public IEnumerator<DriveInfo> GetEnumerator()
		{
			return drives.GetEnumerator();
		}

		/// <summary>
		/// get the first online drive
		/// </summary>
		/// <returns></returns>
		public DriveInfo GetFirst()
		{
			lock(drives)
			{
				foreach(DriveInfo drive in drives)
				{
					if (drive.Drive.is_online())
					   return drive;
				}
			}
			// Reached when the list is empty or no listed drive is online.
			return null; 
		}


		public static bool ValidConnected(PhoneDrive phone_drive)
		{
			// Only a USB-connected Nokia device that is not a rover and whose client id is not
			// s40maps1.0 reaches the version check; every other case is accepted.
			if (phone_drive.connection_type() != ConnectionType.PCS_USB)
				return true;

			Phone phone = Program.MainForm.PhoneOfDrive(phone_drive);
			if (phone.is_rover())
				return true;

			if (!phone_drive.is_nokia_device())
				return true;

			if (phone_drive.client_id().ToLower() == "s40maps1.0")
				return true;

			DriveInfo.VersionInfo v  =  DriveInfo.ClientVersion(phone_drive);
			// Rejects a client by either version part: 2.0 fails on major, 1.3 fails on minor, 1.2
			// passes.
			if (v.major > 1 )
				return false;
			if (v.minor > 2 )
				return false;

			return true;
		}


		/// <summary>
		/// check for supported drive
		/// </summary>
		/// <returns></returns>

		public static bool ValidDrive (PhoneDrive phone_drive)
		{
			if (!phone_drive.is_maps_drive())
			{
				Program.Log_Info(System.Reflection.MethodBase.GetCurrentMethod(),"reject invalid Maps drive: {0}", phone_drive.drive_name());
				return false;
			}

			// check for usable Maps Client
			DriveInfo.VersionInfo v  =  DriveInfo.ClientVersion(phone_drive);
			// A null version means no usable Maps client was found, so the drive is rejected
			// without a log entry.
			if (v == null)
				return false;

			return true;
		}

		private static bool DriveSupported(PhoneDrive phone_drive)
		{
			// ValidDrive must run first, because it rejects a null version and ValidConnected
			// reads the version without checking for null.
			if (!ValidDrive(phone_drive))
				return false;
			return ValidConnected(phone_drive);
		}

		/// <summary>
		/// add a DriveInfo
		/// </summary>
		/// <param name="phone_drive"></param>
		public DriveInfo AddDrive(PhoneDrive phone_drive)
		{
			// only support Maps enabled phone
			if (!DriveSupported(phone_drive))
				return null;

			UInt32 id = phone_drive.id();
			lock(this.drives)
			{
				foreach(DriveInfo drive in drives)
				{
					// A drive already listed with this id is invalidated and returned instead of
					// being added again, so each id appears at most once in the list.
					if (drive.Drive.id() == id)
					{
						drive.Invalidate();
						return drive;
					}
				}
				
				// not found, create new
				DriveInfo new_drive = new DriveInfo(phone_drive);
				drives.Add(new_drive);
                return new_drive;
			}
		}

		// look up drive with id
		public void RemoveDrive(UInt32 id)
		{
			lock(drives)
			{
				foreach(DriveInfo drive in drives)
				{
					if (drive.Drive.id() == id)
					{
						break;
					}
				}
			}
		}

		// recheck a drive
		public void ReCheck(DriveInfo drive)
		{
			if (drive != null)
				drive.Invalidate();
		}

		public void Cancel()
		{
			Program.Log_Info(System.Reflection.MethodBase.GetCurrentMethod(), "enter");
			foreach(DriveInfo drive in drives)
			{
				// Only online drives are waited on.
				if (drive.Drive.is_online())
					drive.Wait(1000);
			}
			Program.Log_Info(System.Reflection.MethodBase.GetCurrentMethod(), "leave");
		}

		// check drives now
		public void CheckDrives(MessageBox ui)
		{
			Program.Log_Info(System.Reflection.MethodBase.GetCurrentMethod(), "enter; ui? {0}",(ui == null)? "no": "yes");
 
			Boolean done = false;
			while(!done)
			{
				DriveInfo first = null;
				// The lock covers only the scan, so Start and Wait run without holding it.
				lock(drives)
				{
					foreach(DriveInfo drive in drives)
					{
						if (!drive.IsChecked)
						{
							first = drive;
							break;
						}
					}
				}

				// The loop ends only when a scan finds no listed drive with IsChecked false,
				// including drives added while an earlier check ran.
				if (first == null)
					done = true;
				else
				{
					if (ui != null)
					{
						string msg = Program.GetString("_UPDATING_DRIVEINFO");
						ui.Invoke(new MessageBox.SetMessageDelegate(ui.SetMessage), msg);
					}
					first.Start();
					first.Wait();
				}
			}
			Program.Log_Info(System.Reflection.MethodBase.GetCurrentMethod(), "leave");
		}
	}
}
