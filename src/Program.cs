/*
 * Opens prepared FastReport files in a preview, or prints them when the command line has a /p
 * switch. Main applies global FastReport settings, parses the arguments with CmdParser and
 * dispatches on /p; the default group lists the files, and the /p group carries printer settings
 * as Base64 text. Without settings, a print dialog is shown, and if no files were given either, a
 * sample command line that embeds the chosen settings is displayed. Settings travel through
 * BinaryFormatter, and a binder limits which types may be rebuilt.
 */
using System;
using System.Configuration;
using System.Drawing.Printing;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using FastReport;
using FastReport.Forms;
using FastReport.Utils;

namespace Viewer
{
    static class Program
    {
        /// <summary>
        /// Главная точка входа для приложения.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                ConfigurationManager.AppSettings.Set("EnableWindowsFormsHighDpiAutoResizing", "true");
            }
            catch (NotSupportedException)
            {
                // Mono keeps appSettings read-only; the value only tunes high-DPI scaling.
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Global FastReport options are set before any Report is created here.
            Config.PreviewSettings.ShowInTaskbar = true;
            Config.ReportSettings.ShowProgress = false;
            Config.IsStringOptimization = true;
            Config.EnableBarHighDpi = true;

            CmdParser cmd = new CmdParser(args);
            // Any /p switch selects printing, even with no values; the default group is null when
            // the command line starts with a switch.
            if (cmd.HasCommand("/p"))
            {
                Print(cmd[CmdParser.DEFAULT_KEY], cmd["/p"]);
            }
            else
            {
                Default(cmd[CmdParser.DEFAULT_KEY]);
            }
        }

        static void Print(string[] reports, string[] args)
        {
            PrinterSettings printerSettings;
            // Both the settings text and the file list must be present for printing without a
            // dialog; otherwise the dialog is shown.
            if (args == null || args.Length == 0 || reports == null || reports.Length == 0)
            {
                using (Report report = new Report())
                {
                    // This Report exists only to show the dialog; cancelling ends the run without
                    // printing.
                    if (report.ShowPrintDialog(out printerSettings))
                    {
                        if (reports == null || reports.Length == 0)
                        {
                            CmdParser parser = new CmdParser();
                            // Placeholder file names; together with the serialized settings after
                            // /p, they form a command line, shown in an editable box, that can be
                            // reused to print without the dialog.
                            parser[CmdParser.DEFAULT_KEY] = new[] { "report1.fpx", "report2.fpx", "...", "reportN.fpx" };
                            parser["/p"] = new string[] { SerializeToString(printerSettings) };
                            new MessageBoxWithEditorForm { InnerText = parser.ToString() }.ShowDialog();
                            return;
                        }
                        Print(reports, printerSettings);
                    }
                }
            }
            else
            {
                // Only the first /p value is used; for example, Viewer.exe a.fpx /p followed by
                // the Base64 text prints a.fpx with the decoded settings.
                printerSettings = DeserializeFromString(args[0]);
                Print(reports, printerSettings);
            }
        }

        static void Print(string[] reports, PrinterSettings printerSettings)
        {
            // Each file is loaded into its own Report and printed with the same settings, in
            // command-line order.
            foreach (string r in reports)
            {
                using (Report report = new Report())
                {
                    report.LoadPrepared(r);
                    report.PrintPrepared(printerSettings);
                }
            }
        }

        internal static string SerializeToString(PrinterSettings printerSettings)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            using (MemoryStream stream = new MemoryStream())
            {
                formatter.Serialize(stream, printerSettings);
                // Base64 text has no spaces, so ToString writes it unquoted and it passes back
                // through the command line as one token.
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        static PrinterSettings DeserializeFromString(string printerSettings)
        {
            try
            {
                BinaryFormatter formatter = new BinaryFormatter();
                // The binder is consulted for each type named in the stream, so a type outside its
                // allowed set aborts deserialization.
                formatter.Binder = new PrinterSettingsBinder();
                using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(printerSettings)))
                {
                    return (PrinterSettings)formatter.Deserialize(stream);
                }
            }
            catch (Exception)
            {
                // Any failure, including bad Base64, a rejected type or a failed cast, yields
                // default PrinterSettings, so printing goes to the default printer instead of
                // stopping.
                return new PrinterSettings();
            }
        }

        // Разрешает только типы настроек печати и простые типы
        private sealed class PrinterSettingsBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // With throwOnError set to false, an unknown name resolves to null and is rejected
                // the same way as a disallowed type.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !IsAllowed(type))
                    throw new SerializationException("Type is not allowed: " + typeName);
                return type;
            }

            private static bool IsAllowed(Type type)
            {
                // Array types are judged by their innermost element type, so int[][] is allowed
                // just as int is.
                while (type.IsArray)
                    type = type.GetElementType();
                if (type.IsPrimitive || type == typeof(string))
                    return true;
                // Other types pass only if they share the assembly and namespace of
                // PrinterSettings, which also admits its nested types.
                return type.Assembly == typeof(PrinterSettings).Assembly
                    && type.Namespace == typeof(PrinterSettings).Namespace;
            }
        }

        private static void Default(string[] reports)
        {
            using (Report report = new Report())
            {
                // Only the first file is previewed; with none, the new unloaded report is prepared
                // so that the preview still opens.
                if (reports != null && reports.Length > 0)
                    report.LoadPrepared(reports[0]);
                else
                    report.Prepare();
                report.ShowPrepared();
            }
        }
    }
}
