/*
 * Builds plain-text report sections on the machine's CPU, GPU, operating system and memory,
 * motherboard, and runtime environment. Each method fills its own StringBuilder, starting with a
 * ==== header line. The WMI methods query one Win32 class and add a line per property through
 * GetInfo for every object returned. Errors go to GlobalLogger and add an Error line, so these
 * methods return whatever they gathered instead of throwing. The class holds no state, so the
 * methods can be called in any order.
 */
using System;
using System.Globalization;
using System.Management;
using System.Text;
using DalviVia.WF.Logging;

namespace DalviVia.LogsCollector
{
    public class HardwareInfo
    {
        public string GetCpuInfo()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("====CPU====");

            try
            {
                // One block of Name, Caption and Status lines is added per processor object, so a
                // machine with several processors yields several blocks.
                using (ManagementObjectSearcher mos = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_Processor"))
                {
                    foreach (ManagementObject mo in mos.Get())
                    {
                        sb.AppendLine(GetInfo(mo, "Name"));
                        sb.AppendLine(GetInfo(mo, "Caption"));
                        sb.AppendLine(GetInfo(mo, "Status"));
                    }
                }

                // The environment variable line comes after all WMI blocks and is skipped if the
                // query throws first.
                sb.AppendLine(Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER"));
            }
            catch (Exception e)
            {
                GlobalLogger.Instance.Exception(e);
                sb.AppendLine("Error");
            }

            return sb.ToString();
        }

        public string GetGpuInfo()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("====GPU====");

            try
            {
                // With no scope argument the searcher uses the default WMI namespace; each video
                // controller adds its own block.
                using (ManagementObjectSearcher mos = new ManagementObjectSearcher("select * from Win32_VideoController"))
                {
                    foreach (ManagementObject mo in mos.Get())
                    {
                        sb.AppendLine(GetInfo(mo, "Name"));
                        sb.AppendLine(GetInfo(mo, "Caption"));
                        sb.AppendLine(GetInfo(mo, "Status"));
                    }
                }
            }
            catch (Exception e)
            {
                GlobalLogger.Instance.Exception(e);
                sb.AppendLine("Error");
            }

            return sb.ToString();
        }

        public string GetOsInfo()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("====OS====");

            try
            {
                using (ManagementObjectSearcher mos = new ManagementObjectSearcher("select * from Win32_OperatingSystem"))
                {
                    foreach (ManagementObject mo in mos.Get())
                    {
                        sb.AppendLine(GetInfo(mo, "Caption"));
                        sb.AppendLine(GetInfo(mo, "Version"));

                        // RAM
                        var dump = GetInfo(mo, "TotalVisibleMemorySize");
                        // WMI reports both memory values in kilobytes, so dividing by 1024 gives
                        // whole megabytes, truncated.
                        var visMem = Convert.ToUInt64(mo["TotalVisibleMemorySize"]) / (1024);
                        var freeMem = Convert.ToUInt64(mo["FreePhysicalMemory"]) / (1024);

                        sb.AppendLine("TotalVisibleMemorySize = " + visMem + " Mb");
                        // The percentage is the used share of visible memory in integer math:
                        // 16384 Mb visible and 4096 Mb free gives 12288 * 100 / 16384 = 75 %.
                        sb.AppendLine("FreePhysicalMemory = " + freeMem + " Mb (" + ((visMem - freeMem) * 100 / visMem) + " %)");
                    }
                }
            }
            catch (Exception e)
            {
                GlobalLogger.Instance.Exception(e);
                sb.AppendLine("Error");
            }

            return sb.ToString();
        }

        public string GetMotherboardInfo()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("====Motherboard====");

            try
            {
                using (ManagementObjectSearcher mos = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_BaseBoard"))
                {
                    foreach (ManagementObject mo in mos.Get())
                    {
                        sb.AppendLine(GetInfo(mo, "Manufacturer"));
                        sb.AppendLine(GetInfo(mo, "Product"));
                        sb.AppendLine(GetInfo(mo, "Status"));
                    }
                }
            }
            catch (Exception e)
            {
                GlobalLogger.Instance.Exception(e);
                sb.AppendLine("Error");
            }

            return sb.ToString();
        }

        public string GetMiscellaneousInfo()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("====Other====");
            // Reads runtime and process values directly rather than through WMI, and this section
            // has no error handling.
            sb.AppendLine("Environment.OSVersion " + Environment.OSVersion);
            sb.AppendLine("Environment.Version  " + Environment.Version);
            sb.AppendLine("Environment.Is64BitOperatingSystem " + Environment.Is64BitOperatingSystem);
            sb.AppendLine("Environment.Is64BitProcess " + Environment.Is64BitProcess);
            sb.AppendLine("Environment.ProcessorCount " + Environment.ProcessorCount);

            sb.AppendLine();
            
            // Reports the culture used for UI resources, not CurrentCulture, which governs number
            // and date formatting.
            sb.AppendLine("CurrentUICulture " + CultureInfo.CurrentUICulture);
            sb.AppendLine("CurrentUICulture.EnglishName " + CultureInfo.CurrentUICulture.EnglishName);
            sb.AppendLine("CurrentUICulture.CultureTypes " + CultureInfo.CurrentUICulture.CultureTypes);
            sb.AppendLine("CurrentUICulture.KeyboardLayoutId " + CultureInfo.CurrentUICulture.KeyboardLayoutId);

            return sb.ToString();
        }

        /// <summary>
        /// Formats one property as key, tab, space, value. A null object gives Empty, and a failing
        /// lookup, such as a property the class lacks, is logged and gives Error, so callers get a
        /// line in each case.
        /// </summary>
        private string GetInfo(ManagementObject obj, string key)
        {
            try
            {
                if (obj == null)
                    return key + "\t Empty";

                return string.Format("{0}\t {1}", key, obj[key]);
            }
            catch (Exception e)
            {
                GlobalLogger.Instance.Exception(e);
                return key + "\t Error";
            }
        }
    }
}
