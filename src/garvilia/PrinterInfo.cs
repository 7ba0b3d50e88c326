/*
 * Reads printer data from two sources. WMI Win32_Printer queries find, dump and change the default
 * printer, while System.Drawing.Printing supplies the installed printer list and each printer's
 * capabilities. The static methods stand alone and either print their results to the console or
 * return them. An instance gathers paper sizes and resolutions for one printer in its constructor.
 * The two getters then return those lists, which stay empty when no installed printer matches the
 * name.
 */
using System;
using System.Management;
using System.Drawing.Printing;
using System.Linq;
using System.Collections;

namespace garvilia
{
    class PrinterInfo
    {
        /// <summary>
        /// Filled once by getPrinterInfo during construction. getPaperSize and getPaperResolution
        /// return these list objects themselves, so a caller's changes show up in later calls.
        /// </summary>
        ArrayList paperSize = new ArrayList();
        ArrayList paperResolution = new ArrayList();
        public PrinterInfo(string printerName)
        {
            getPrinterInfo(printerName);
        }

        /// <summary>
        /// Returns the Name of the first Win32_Printer whose Default property is true, or null when
        /// none is marked default. The null check covers printers that report no Default value.
        /// </summary>
        public static String getDefaultPrinterName()
        {
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_Printer");

            foreach (ManagementObject printer in searcher.Get())
            {
                if (printer["Default"] != null && printer["Default"].Equals(true))
                {
                    return printer["Name"] as string;
                }
            }

            return null;
        }

        public static void showprinterDetail(string printerName)
        {
            ManagementObjectSearcher searcher;
            // Backslashes and single quotes are escaped so the name fits inside the quoted WQL
            // literal; for example, a\b becomes a\\b. A null name becomes empty, and the pattern
            // '%' then matches every printer.
            string safePrinterName = (printerName ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
            // The leading % makes this a suffix match, so every printer whose name ends with the
            // given text is printed, not only an exact match.
            String printerDetailQuery = String.Format("SELECT * from Win32_Printer WHERE Name LIKE '%{0}'", safePrinterName);
            searcher = new ManagementObjectSearcher(printerDetailQuery);

            ManagementObjectCollection printerDetails = searcher.Get();
            foreach (ManagementObject printerDetail in printerDetails)
            {

                foreach (PropertyData item in printerDetail.Properties)
                {
                    Console.WriteLine(string.Format("{0}: {1}", item.Name, item.Value));
                }
            }

        }

        /// <summary>
        /// Matches by driver name, ignoring case under the current culture. Returns true at once if
        /// the current default already uses that driver. Otherwise it makes the first printer with
        /// that driver the default, and returns false if that fails.
        /// </summary>
        public static bool setDefaultPrinter(String driverName)
        {
            // The first pass only checks whether the current default already uses the driver. The
            // second pass calls Get again and scans all printers in enumeration order.
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_Printer");
            string curName, curDriverName, name, driver;
            foreach (ManagementObject printer in searcher.Get())
            {
                if (printer["Default"] != null && printer["Default"].Equals(true))
                {
                    curName = printer["Name"] as string;
                    curDriverName = printer["DriverName"] as string;
                    if (curDriverName.Equals(driverName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        Console.WriteLine("Current printer({0}) is the default driver({1})", curName, curDriverName);
                        return true;
                    }
                }
            }

            foreach (ManagementObject printer in searcher.Get())
            {
                name = printer["Name"] as string;
                driver = printer["DriverName"] as string;
                if (driver.Equals(driverName, StringComparison.CurrentCultureIgnoreCase))
                {
                    // Calls method; a nonzero return value means the default was not changed.
                    if (Convert.ToUInt32(printer.InvokeMethod("SetDefaultPrinter", new object[] { name })) != 0)
                    {
                        Console.WriteLine("set printerName({0}) driverName({1}) failed", name, driver);
                        return false;
                    }
                    Console.WriteLine("set printerName({0}) driverName({1}) success", name, driver);
                    return true;
                }
            }
            Console.WriteLine("set driverName({0}) failed, can not find it", driverName);
            return false;
        }

        /// <summary>
        /// Keeps the installed printer names whose PrinterSettings report IsValid and skips the
        /// others without notice.
        /// </summary>
        public static ArrayList getAllPrinterList()
        {
            ArrayList printerArrayList = new ArrayList();

            foreach (string printer in PrinterSettings.InstalledPrinters)
            {
                PrinterSettings printerSettings = new PrinterSettings();
                printerSettings.PrinterName = printer;
                if (!printerSettings.IsValid)
                {
                    continue;
                }
                printerArrayList.Add(printer);
            }

            return printerArrayList;
        }

        /// <summary>
        /// Compares names with Equals, which is exact and case-sensitive. Every installed printer
        /// name is echoed to the console until the match is reached.
        /// </summary>
        private void getPrinterInfo(string printerInput)
        {
            foreach (string printer in PrinterSettings.InstalledPrinters)
            {
                Console.WriteLine("Printer: {0}", printer);
                PrinterSettings printerSettings = new PrinterSettings();
                printerSettings.PrinterName = printer;
                if (!printerSettings.IsValid || !(printerInput.Equals(printer)))
                {
                    continue;
                }
               
                foreach (PrinterResolution res in printerSettings.PrinterResolutions)
                {
                    // Resolutions are stored as their ToString text, not as objects.
                    paperResolution.Add(res.ToString());
                }

                Console.WriteLine("Supported Paper Sizes:");
                foreach (PaperSize paperSettings in printerSettings.PaperSizes)
                {
                    // Kind reports a driver-specific size as PaperKind.Custom, which is a named value,
                    // so every size the driver reports is kept.
                    if (Enum.IsDefined(paperSettings.Kind.GetType(), paperSettings.Kind))
                    {
                        Console.WriteLine("  {0}", paperSettings);
                        paperSize.Add(paperSettings.ToString());
                    }
                }

                break;//only find first matched printer 
            }
        }

        public ArrayList getPaperSize()
        {
            return paperSize;
        }

        public ArrayList getPaperResolution()
        {
            return paperResolution;
        }
    }

}
