using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;

using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

using Microsoft.Win32;

namespace VistaBatterySaver
{
    /// <summary>
    /// Static helpers that wrap Windows API, registry, process and power-scheme calls. The class
    /// keeps no state apart from one constant URL, so any member can be called on its own and in
    /// any order.
    /// </summary>
    internal static class Helper
    {
        /// <summary>
        /// HasNewUpdates requests this page and reads the build number from the query string of the
        /// address the request finally ends at, not from the page body.
        /// </summary>
        private const string CPReleaseURL = "http://www.codeplex.com/vistabattery/Release/ProjectReleases.aspx";

        /// <summary>
        /// Returns true only for OS major version 6 where the edition lookup either failed or
        /// returned a value outside the listed set. Any other major version gives false. For
        /// example, major 6 with gotinfo true and val 5 gives false, while major 6 with gotinfo
        /// false gives true.
        /// </summary>
        public static bool IsVistaAeroSupport
        {
            get
            {
                OperatingSystem loc_os = Environment.OSVersion;
                int val;

                bool gotinfo = NativeMethods.GetProductInfo(
                                    loc_os.Version.Major,
                                    loc_os.Version.Minor,
                                    loc_os.Version.MajorRevision,
                                    loc_os.Version.MinorRevision,
                                    out val);

                // If current platorm is Windows Vista then check edition
                if (loc_os.Version.Major == 6
                    && !(gotinfo && (val == 2 || val == 5 || val == 0 || val == 11)))
                    return true;
                return false;
            }
        }

        /// <summary>
        /// A line status of Unknown means the AC or battery state cannot be read, so callers get
        /// false and should not act on power changes.
        /// </summary>
        public static bool IsPowerStatusKnown
        {
            get
            {
                return !(SystemInformation.PowerStatus.PowerLineStatus == PowerLineStatus.Unknown);
            }
        }

        /// <summary>
        /// GetProcessHandle returns null when the first snapshot entry cannot be read, and an empty
        /// array when no process matches, so both cases count as not running.
        /// </summary>
        public static bool IsSidebarRunning
        {
            get
            {
                IntPtr[] handles = GetProcessHandle("sidebar.exe");
                if (handles == null || handles.Length == 0)
                    return false;
                else
                    return true;
            }
        }

        public static bool IsAeroRunning
        {
            get
            {
                return NativeMethods.DwmIsCompositionEnabled();
            }
        }

        /// <summary>
        /// Any non-empty string stored under the Sidebar value of the current user's Run key counts
        /// as starting with the user. A missing value defaults to the empty string, which gives
        /// false.
        /// </summary>
        internal static bool IsSidebarInStartup
        {
            get
            {
                RegistryKey loc_key;
                bool loc_rslt;
                // Check if Registry entry exists
                loc_key = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run");
                loc_rslt = (loc_key.GetValue("Sidebar", string.Empty)).ToString() != String.Empty;
                loc_key.Close();
                return loc_rslt;
            }
        }

        /// <summary>
        /// Only an EnableLog value whose text parses as exactly 1 gives true. Any exception while
        /// reading the machine key, including a missing key, gives false.
        /// </summary>
        internal static bool IsFusionEnabled
        {
            get
            {
                try
                {
                    RegistryKey loc_key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Fusion");
                    int loc_val = 0;
                    int.TryParse(loc_key.GetValue("EnableLog", 0).ToString(), out loc_val);
                    loc_key.Close();

                    return (loc_val == 1);
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// This property can only be set. True stores the current executable path under
        /// VistaBatterySaver in the Run key, creating the key if needed. False deletes that value,
        /// and the false argument means an absent value does not throw.
        /// </summary>
        internal static bool RunInStartup
        {
            set
            {
                RegistryKey loc_key = Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Run");

                if (value == true)
                {
                    loc_key.SetValue("VistaBatterySaver", Application.ExecutablePath);
                }
                else
                {
                    loc_key.DeleteValue("VistaBatterySaver", false);
                }

                loc_key.Close();
            }
        }

        /// <summary>
        /// Starting happens only when no sidebar process exists, and then the executable under
        /// Program Files is launched. Stopping closes every matching process. Asking to start while
        /// one runs, or to stop while none runs, does nothing.
        /// </summary>
        public static void EnableSidebar(bool enable)
        {
            IntPtr[] handles = GetProcessHandle("sidebar.exe");

            // Turn on the sidebar
            if (enable && (handles == null || handles.Length == 0))
            {
                Process.Start(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles)
                            + @"\Windows Sidebar" + @"\sidebar.exe");
                return;
            }

            // Turn off the sidebar
            if (!enable && handles != null && handles.Length > 0)
            {
                // The entries are process ids stored as IntPtr, so each is cast back to int for
                // GetProcessById.
                for (int i = 0; i < handles.Length; i++)
                    CloseProcessTryGracefully(Process.GetProcessById((int)handles[i]));
            }
        }

        /// <summary>
        /// Passing -1 for both the minimum and the maximum asks Windows to trim as many pages as
        /// possible from the current process's working set.
        /// </summary>
        public static void SupressWorkingSet()
        {
            NativeMethods.SetProcessWorkingSetSize(Process.GetCurrentProcess().Handle, -1, -1);
        }

        /// <summary>
        /// The tool-window bit is ORed into the current extended style, so the other style bits are
        /// kept. Tool windows are left out of the taskbar and the Alt+Tab list.
        /// </summary>
        public static void HideFromTaskManagerWA(IntPtr window)
        {
            NativeMethods.SetWindowLong(window, (int)NativeMethods.GetWindowLongParam.GWL_EXSTYLE, NativeMethods.GetWindowLong(window, (int)NativeMethods.GetWindowLongParam.GWL_EXSTYLE) | (int)NativeMethods.ExtendedWindowStyles.WS_EX_TOOLWINDOW);
        }

        /// <summary>
        /// Convenience overload that discards the connection-state flags.
        /// </summary>
        public static bool HasInternetConnection()
        {
            NativeMethods.InternetConnectionState Desc = 0;

            return HasInternetConnection(out Desc);
        }

        public static bool HasInternetConnection(out NativeMethods.InternetConnectionState state)
        {
            // The flags are reset before the call. The second argument is the reserved value and
            // must be 0.
            state = 0;

            return NativeMethods.InternetGetConnectedState(ref state, 0);
        }

        /// <summary>
        /// Returns true only when all of these hold: a connection exists, the request finishes
        /// within about 3 seconds, the status is OK, and the integer after the first '=' in the
        /// final query differs from eBuildNumber. Any difference counts, whether lower or higher.
        /// Example: query "?ReleaseId=1300" with eBuildNumber 1200 gives true.
        /// </summary>
        public static bool HasNewUpdates(int eBuildNumber)
        {
            NativeMethods.InternetConnectionState Desc = NativeMethods.InternetConnectionState.INTERNET_CONNECTION_OFFLINE;

            if (HasInternetConnection(out Desc))
            {
                HttpWebRequest request = WebRequest.Create(CPReleaseURL) as HttpWebRequest;
                if (request != null)
                {
                    IAsyncResult result = request.BeginGetResponse(null, null);
                    DateTime start = DateTime.Now;
                    // The loop polls every 100 ms and pumps window messages, so a caller on the UI
                    // thread keeps the UI responsive. The limit is wall-clock time measured from
                    // start.
                    while (!result.IsCompleted && DateTime.Now.Subtract(start) < TimeSpan.FromSeconds(3))
                    {
                        Thread.Sleep(100);
                        Application.DoEvents();
                    }

                    // A timeout is thrown rather than returned as false, so callers must catch it.
                    if (!result.IsCompleted) throw new TimeoutException();
                    HttpWebResponse response = request.EndGetResponse(result) as HttpWebResponse;
                    HttpStatusCode status = response.StatusCode;
                    response.Close();
                    if (status == HttpStatusCode.OK)
                    {
                        // Address holds the URI the request ended at after any redirects. Only the
                        // text between the first and second '=' is parsed, so a query like
                        // "?a=5&b=6" yields "5&b", which fails to parse and gives false.
                        string[] sitems = request.Address.Query.Split('=');

                        int buildNumber = eBuildNumber;
                        if (sitems.Length > 1 && int.TryParse(sitems[1], out buildNumber) && buildNumber != eBuildNumber)
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// A process with no main window gets WM_CLOSE posted to every top-level window of each of
        /// its threads. Otherwise CloseMainWindow is used. Either way the Process object is closed
        /// at the end, so callers must not use it afterwards.
        /// </summary>
        public static void CloseProcessTryGracefully(Process proc)
        {
            if (proc.MainWindowHandle == IntPtr.Zero)
            {
                foreach (ProcessThread thread in proc.Threads)
                {
                    // Mono lists the threads of another process as nulls.
                    if (thread == null)
                        continue;
                    // Enumeration for a thread stops early if posting to one of its windows fails,
                    // because the callback returns the PostMessage result.
                    NativeMethods.EnumThreadWindows(
                        (uint)thread.Id,
                        new NativeMethods.EnumThreadDelegate(EnumThreadCallback),
                        IntPtr.Zero);
                }
            }
            else
            {
                proc.CloseMainWindow();
            }

            // A posted WM_CLOSE is asynchronous, so the process is given 3 seconds to end, and
            // one still running then is killed as a last resort.
            if (proc != null && !proc.WaitForExit(3000)) proc.Kill();
            proc.Close();
        }

        /// <summary>
        /// Returning false from this callback ends EnumThreadWindows for the current thread.
        /// </summary>
        static bool EnumThreadCallback(IntPtr hWnd, IntPtr lParam)
        {
            return NativeMethods.PostMessage(hWnd, (int)NativeMethods.WindowMessages.WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// Despite the name, the method returns process ids, not handles. Executable names are
        /// compared case-insensitively. It returns null when the first entry cannot be read and an
        /// empty array when nothing matches. The snapshot handle is closed in finally, even on the
        /// null return.
        /// </summary>
        public static IntPtr[] GetProcessHandle(string applicationName)
        {
            List<IntPtr> pids = new List<IntPtr>();
            IntPtr hSnapshot = IntPtr.Zero;

            try
            {
                hSnapshot = NativeMethods.CreateToolhelp32Snapshot(NativeMethods.SnapshotFlags.TH32CS_SNAPPROCESS, 0);
                NativeMethods.PROCESSENTRY32 pe32 = new NativeMethods.PROCESSENTRY32();
                // dwSize must be set to the structure size before Process32First, or the call
                // fails.
                pe32.dwSize = (uint)Marshal.SizeOf(typeof(NativeMethods.PROCESSENTRY32));
                int rt = NativeMethods.Process32First(hSnapshot, ref pe32);
                if (rt == 0)
                    return null;
                // stream process id
                while (rt != 0)
                {
                    // found process here
                    if (String.Compare(pe32.szExeFile, applicationName, true) == 0)
                    {
                        pids.Add((IntPtr)pe32.th32ProcessID);
                    }

                    // find more
                    rt = NativeMethods.Process32Next(hSnapshot, ref pe32);
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                NativeMethods.CloseHandle(hSnapshot);
                hSnapshot = IntPtr.Zero;
            }

            return pids.ToArray();
        }

        /// <summary>
        /// Scheme indexes are requested from 0 upward until the call returns a nonzero code. Each
        /// GUID is mapped to its friendly name. The GUID variable is reused and overwritten on
        /// every pass. A repeated GUID would make Add throw.
        /// </summary>
        internal unsafe static Dictionary<Guid, string> GetPowerEnumeration()
        {
            Guid SchemeGuid = Guid.Empty;
            uint i = 0;
            uint loc_size = (uint)Marshal.SizeOf(SchemeGuid);
            Dictionary<Guid, string> schemes = new Dictionary<Guid, string>();

            // You must call PowerEnumerate in a loop starting with dwIndex=0 and continuing until ERROR_SUCCESS is not returned
            while (0 == (NativeMethods.PowerEnumerate(IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, NativeMethods.POWER_DATA_ACCESSOR.ACCESS_SCHEME, i, ref SchemeGuid, ref loc_size)))
            {
                schemes.Add(SchemeGuid, GetPowerName(SchemeGuid));
                i++;
            }

            return schemes;
        }

        /// <summary>
        /// Uses a two-call pattern. The first call with a zero buffer only reports the needed byte
        /// size; the second fills an allocated buffer of that size. The result is an empty string
        /// when the size is 0 or the second call fails. The buffer is freed in both cases.
        /// </summary>
        internal unsafe static string GetPowerName(Guid SchemeGuid)
        {
            string loc_val = String.Empty;
            IntPtr loc_buffer = IntPtr.Zero;
            uint loc_size = 0;

            NativeMethods.PowerReadFriendlyName(IntPtr.Zero, ref SchemeGuid, IntPtr.Zero, IntPtr.Zero, loc_buffer, ref loc_size);

            if (0 != loc_size)
            {
                loc_buffer = Marshal.AllocHGlobal((int)loc_size);
                if (0 == NativeMethods.PowerReadFriendlyName(IntPtr.Zero, ref SchemeGuid, IntPtr.Zero, IntPtr.Zero, loc_buffer, ref loc_size))
                {
                    loc_val = Marshal.PtrToStringUni(loc_buffer);
                }
                if (loc_buffer != IntPtr.Zero)
                    Marshal.FreeHGlobal(loc_buffer);
            }

            return loc_val;
        }

        /// <summary>
        /// When the query fails, the result is the default pair (empty GUID, null name). On success
        /// the GUID is copied out of the memory the API returned before that memory is freed.
        /// </summary>
        internal unsafe static KeyValuePair<Guid, string> GetActivePower()
        {
            KeyValuePair<Guid, string> loc_val = new KeyValuePair<Guid, string>();
            Guid SchemeGuid = Guid.Empty;

            IntPtr loc_activeScheme = IntPtr.Zero;
            if (0 == NativeMethods.PowerGetActiveScheme(IntPtr.Zero, out loc_activeScheme))
            {
                SchemeGuid = (Guid)Marshal.PtrToStructure(loc_activeScheme, typeof(Guid));
                loc_val = new KeyValuePair<Guid, string>(SchemeGuid, GetPowerName(SchemeGuid));
                Marshal.FreeHGlobal(loc_activeScheme);
            }

            return loc_val;
        }

        /// <summary>
        /// The return code is not checked, so a failed switch gives no sign to the caller.
        /// </summary>
        internal unsafe static void SetActivePower(Guid scheme)
        {
            NativeMethods.PowerSetActiveScheme(IntPtr.Zero, ref scheme);
        }

        /// <summary>
        /// Probes whether a DLL exports a function by loading it and looking up the name. The
        /// module is released whether or not the export is found. The method returns false when the
        /// library cannot be loaded.
        /// </summary>
        internal static bool CheckEntryPoint(string library, string method)
        {
            IntPtr hModule;
            IntPtr procAddress;
            hModule = NativeMethods.LoadLibrary(library);
            if (!hModule.Equals(IntPtr.Zero))
            {
                procAddress = NativeMethods.GetProcAddress(hModule, method);
                if (!procAddress.Equals(IntPtr.Zero))
                {
                    NativeMethods.FreeLibrary(hModule);
                    return true;
                }
                NativeMethods.FreeLibrary(hModule);
            }
            return false;
        }

        internal static void InstallNewVersion()
        {
            Console.WriteLine();
        }
    }
}
