/*
 * WinTrust.IsTrusted copies the file path into an unmanaged WINTRUST_FILE_INFO block and points a
 * WINTRUST_DATA at it. It then asks WinVerifyTrust with the generic verify action and frees the
 * block on every path, whether the call returns or throws.
 */
using System;
using System.Runtime.InteropServices;

namespace MapLoader
{
    // Authenticode, for both programs' updates: WinVerifyTrust answers 0 only for a file whose
    // signature is intact and trusted. Where it can't be asked (no wintrust.dll), the file counts
    // as untrusted.
    static class WinTrust
    {
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        class WinTrustFileInfo
        {
            /// <summary>
            /// Windows reads cbStruct to tell which layout it was handed, so it must equal the
            /// marshalled size.
            /// </summary>
            public int cbStruct = Marshal.SizeOf(typeof(WinTrustFileInfo));
            public string pcwszFilePath;
            public IntPtr hFile, pgKnownSubject;
        }

        [StructLayout(LayoutKind.Sequential)]
        class WinTrustData
        {
            public int cbStruct = Marshal.SizeOf(typeof(WinTrustData));
            public IntPtr pPolicyCallbackData, pSIPClientData;
            public int dwUIChoice = 2, fdwRevocationChecks, dwUnionChoice = 1; // no UI, a file
            public IntPtr pFile;
            /// <summary>
            /// Zero is WTD_STATEACTION_IGNORE, so no verification state is kept open and none has
            /// to be closed afterwards.
            /// </summary>
            public int dwStateAction;
            public IntPtr hWVTStateData, pwszURLReference;
            public int dwProvFlags, dwUIContext;
        }

        [DllImport("wintrust.dll", CharSet = CharSet.Unicode)]
        static extern int WinVerifyTrust(IntPtr hwnd, [MarshalAs(UnmanagedType.LPStruct)] Guid action, WinTrustData data);

        public static bool IsTrusted(string file)
        {
            // WinTrustData holds only a pointer to the file info, so that block lives in unmanaged
            // memory for the duration of the call.
            IntPtr info = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WinTrustFileInfo)));
            Marshal.StructureToPtr(new WinTrustFileInfo { pcwszFilePath = file }, info, false);
            try
            {
                // WINTRUST_ACTION_GENERIC_VERIFY_V2
                return WinVerifyTrust(IntPtr.Zero, new Guid("00AAC56B-CD44-11d0-8CC2-00C04FC295EE"), new WinTrustData { pFile = info }) == 0;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // StructureToPtr allocated an unmanaged copy of the path string; DestroyStructure
                // releases it, and it must run before FreeHGlobal releases the block that points
                // to it.
                Marshal.DestroyStructure(info, typeof(WinTrustFileInfo));
                Marshal.FreeHGlobal(info);
            }
        }
    }
}
