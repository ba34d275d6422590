// A stand-in for the report library that src/ imports, not the library itself: only the members
// that src/ calls. A prepared report file here is plain text in which a form feed ('\f') starts a
// new page.
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using FastReport.Utils;

namespace FastReport
{
    public class Report : IDisposable
    {
        private string[] pages = new string[0];
        private string name = "report";

        public void LoadPrepared(string fileName)
        {
            pages = File.ReadAllText(fileName).Split('\f');
            name = Path.GetFileNameWithoutExtension(fileName);
        }

        // A new report has no designed pages, so it prepares to one blank page.
        public void Prepare()
        {
            pages = new[] { "" };
        }

        public void ShowPrepared()
        {
            string text = "";
            for (int i = 0; i < pages.Length; i++)
                text += "--- Page " + (i + 1) + " of " + pages.Length + " ---\r\n" + pages[i] + "\r\n";
            using (Form form = new Form { Text = "Preview - " + name, ClientSize = new Size(640, 480) })
            {
                form.ShowInTaskbar = Config.PreviewSettings.ShowInTaskbar;
                form.Controls.Add(new TextBox
                {
                    Dock = DockStyle.Fill, Multiline = true, ReadOnly = true,
                    ScrollBars = ScrollBars.Both, Text = text
                });
                form.ShowDialog();
            }
        }

        public bool ShowPrintDialog(out PrinterSettings printerSettings)
        {
            printerSettings = new PrinterSettings();
            using (PrintDialog dialog = new PrintDialog { PrinterSettings = printerSettings })
                return dialog.ShowDialog() == DialogResult.OK;
        }

        public void PrintPrepared(PrinterSettings printerSettings)
        {
            int page = 0;
            using (PrintDocument document = new PrintDocument { PrinterSettings = printerSettings, DocumentName = name })
            using (Font font = new Font(FontFamily.GenericMonospace, 10))
            {
                StandardPrintController standard = new StandardPrintController();
                document.PrintController = Config.ReportSettings.ShowProgress
                    ? new PrintControllerWithStatusDialog(standard) : (PrintController)standard;
                document.PrintPage += (sender, e) =>
                {
                    e.Graphics.DrawString(pages[page], font, Brushes.Black, e.MarginBounds);
                    e.HasMorePages = ++page < pages.Length;
                };
                document.Print();
            }
        }

        public void Dispose()
        {
        }
    }
}
