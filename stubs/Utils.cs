// A stand-in for the report library that src/ imports, not the library itself: only the members
// that src/ calls.
using System.Collections.Generic;
using System.Drawing;

namespace FastReport.Utils
{
    public static class Config
    {
        public static PreviewSettings PreviewSettings { get; } = new PreviewSettings();
        public static ReportSettings ReportSettings { get; } = new ReportSettings();
        public static bool IsStringOptimization { get; set; }
        public static bool EnableBarHighDpi { get; set; }
    }

    public class PreviewSettings
    {
        public bool ShowInTaskbar { get; set; }
    }

    public class ReportSettings
    {
        public bool ShowProgress { get; set; } = true;
    }

    // The English strings of the stand-in, by category and name.
    public class MyRes
    {
        private static readonly Dictionary<string, string> strings = new Dictionary<string, string>
        {
            ["Buttons,Ok"] = "OK",
            ["Buttons,Cancel"] = "Cancel",
            ["Forms,PrinterSetup,PrinterSetup"] = "Printer Settings",
            ["Forms,PrinterSetup,Printer"] = "Printer",
            ["Forms,PrinterSetup,CmdCommand"] = "Command line",
        };
        private readonly string category;

        public MyRes(string category)
        {
            this.category = category;
        }

        public string Get(string name)
        {
            return strings[category + "," + name];
        }
    }

    public static class Res
    {
        // The library's art is missing: every image is a blank placeholder of list-icon size.
        public static Bitmap GetImage(int index)
        {
            return new Bitmap(16, 16);
        }
    }
}
