/*
 * Reads and changes hardware settings through WMI, with every query going through one helper that
 * runs a WQL query in a scope and copies the results into a list. That helper turns a WMI "not
 * supported" error into NotSupportedException and any other failure into a null list. The network
 * routine lists physical adapters in root\cimv2 and starts an asynchronous Enable call on each
 * one. Brightness support reads the monitor's allowed levels from root\WMI and caches them and a
 * method object in static fields. SetBrightness relies on those fields, so GetBrightnessLevels,
 * reached through IsBrightnessControlSupported, must run first.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Diagnostics;

namespace VistaBatterySaver
{
    class WMIMethods
    {
        internal static List<ManagementObject> GetNetworkAdapters()
        {
            ManagementScope Scope = new ManagementScope(@"root\cimv2");
            // Connect runs outside the try, so a failure to connect reaches the caller without
            // being wrapped.
            Scope.Connect();
            try
            {
                List<ManagementObject> adapters = GetWMIResult(Scope, "SELECT * from Win32_NetworkAdapter where PhysicalAdapter=true", false);
                if (adapters == null || adapters.Count ==0)
                    return null;
                else
                    for (int i = 0; i < adapters.Count; i++)
                    {
                        ManagementBaseObject p = adapters[0].GetMethodParameters("SetPowerState");
                        ManagementOperationObserver ob = new ManagementOperationObserver();
                        ob.Completed += new CompletedEventHandler(obs_Completed);
                        ob.Progress += new ProgressEventHandler(obs_Progress);
                        // The observer overload returns at once, and the outcome arrives later
                        // through the Completed and Progress handlers.
                        adapters[i].InvokeMethod(ob, "Enable", null);

                    }
            }
            catch (NotSupportedException nse)
            {
                // The exception is rewrapped so the caller gets a NotSupportedException that keeps
                // the original as its inner exception.
                throw new NotSupportedException(nse.Message, nse);
            }
            return null;
        }

        static void obs_Progress(object sender, ProgressEventArgs e)
        {
            Console.WriteLine();
        }

        static void obs_Completed(object sender, CompletedEventArgs e)
        {
            Console.WriteLine();
        }


        /// <summary>
        /// These are filled by GetBrightnessLevels and read by SetBrightness, and they stay null
        /// until a query finds a monitor.
        /// </summary>
        static ManagementObject BrightnessMethodObject = null;
        static byte[] BrightnessLevels = null;
        public static bool IsBrightnessControlSupported
        {
            get
            {
                // Any exception from the query counts as unsupported, and a null level array does
                // too. A successful call also leaves the static fields filled.
                bool Supported = false;
                byte[] bls = null;
                try
                {
                    bls = GetBrightnessLevels();
                }
                catch { Supported = false; }
                if (bls != null)
                    Supported = true;
                return Supported;
            }
        }
        //gets the multitude of possible selectable levels
        //of course the list is null if the power option isnt supported at all
        private static byte[] GetBrightnessLevels()
        {

            ManagementScope Scope = new ManagementScope(@"root\WMI");

            Scope.Connect();
            try
            {
                List<ManagementObject> m_brightnesslevels = GetWMIResult(Scope, "SELECT * from WmiMonitorBrightness", false);
                if (m_brightnesslevels == null || m_brightnesslevels.Count == 0)
                    BrightnessLevels = null;
                else
                {
                    ManagementObject mbl = m_brightnesslevels[0];
                    // Only the first monitor instance is used, and its Level property holds the
                    // brightness percentages the hardware accepts.
                    BrightnessLevels = (byte[])mbl["Level"];
                    m_brightnesslevels = GetWMIResult(Scope, "SELECT * from WmiMonitorBrightnessMethods", false);
                    BrightnessMethodObject = m_brightnesslevels[0];
                }
            }
            catch (NotSupportedException nse)
            {
                throw new NotSupportedException(nse.Message, nse);
            }
            return BrightnessLevels;
        }

        //should be called by the actual screen backlight functions
        //if Percent is not a permitted value, will resolve to one that is permitted.
        private static bool SetBrightness(int Percent)
        {
            //first check if getbrightnesslevels has been called
            if (BrightnessLevels == null) return false;
            //clip setting to 0..100
            Percent = Math.Min(100, Math.Max(0, Percent));
            ManagementScope Scope = new ManagementScope(@"root\WMI");
            Scope.Connect();
            //standardize Percent value
            //get closest match in BrightnessLevels
            int i_cur  = BrightnessLevels[0];
            // This finds the nearest allowed level. With levels {0,25,50,75,100} and Percent 60,
            // the distances are 60, 35, 10, 15 and 40, so the result is 50. The strict < means a
            // tie keeps the earlier level.
            foreach (int bl in BrightnessLevels)
            {
                if (Math.Abs(bl - Percent) < Math.Abs(i_cur - Percent))
                    i_cur = bl;
            }
            if (i_cur != Percent)
                Debug.Print("Closest brightness to {0}% is {1}%.", Percent, i_cur);

            // WmiSetBrightness takes a timeout and a brightness byte, and the level is cast
            // because the array holds bytes.
            BrightnessMethodObject.InvokeMethod("WmiSetBrightness", new object[2] { 0L, (byte) i_cur });
            return true;
        }


        private static List<ManagementObject> GetWMIResult(ManagementScope scope, string query, bool noisy)
        {
            //must double the backslashes
            query = query.Replace("\\", "\\\\");
            if (noisy)
            {
                Debug.Print("Executing query: " + query);
                Debug.Flush();
            }
            ManagementObjectSearcher searcher;
            // Without a scope, the searcher uses its default namespace.
            if (scope == null)
                searcher = new ManagementObjectSearcher(query);
            else
                searcher = new ManagementObjectSearcher(scope, new ObjectQuery(query));
            ManagementObjectCollection queryCollection = searcher.Get();
            List<ManagementObject> l = new List<ManagementObject>();
            try
            {
                // Reading Count enumerates the query, so WMI errors can already surface here,
                // inside the try.
                l.Capacity = queryCollection.Count;
                foreach (ManagementObject m in queryCollection)
                    l.Add(m);
            }
            catch (ManagementException mex)
            {
                // If the exception is the standard "Not Supported" error,
                // rethrow it as a NotSupportedException.
                if (mex.ErrorCode == ManagementStatus.NotSupported)
                {
                    throw new NotSupportedException(mex.Message, mex);
                }
                // Every error other than "not supported" is swallowed, and callers only see a null
                // result.
                if (noisy)
                {
                    Debug.Print("Management Exception: " + mex.ToString());
                    Debug.Flush();
                }
                l = null;
            }
            catch (Exception ex)
            {
                if (noisy)
                {
                    Debug.Print("Exception: " + ex.ToString());
                    Debug.Flush();
                }
                l = null;
            }
            finally
            {
                // The finally block disposes the collection and searcher even when a
                // NotSupportedException is being rethrown.
                queryCollection.Dispose();
                searcher.Dispose();
            }
            return l;
        }

    }
}
