using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Windows.Forms;
using Viewer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The jobs of the program, run through Program.Main under Xvfb, printing to the CUPS PDF queue.
public class ProgramTests
{
    static readonly Type Program = typeof(CmdParser).Assembly.GetType("Viewer.Program");
    static readonly string PdfFolder =
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");

    public ProgramTests()
    {
        // File names starting with '/' would be read as switches, so the files are named relative
        // to a fresh folder.
        Environment.CurrentDirectory = Directory.CreateDirectory(
            Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        File.WriteAllText("first.fpx", "first page\fsecond page");
        File.WriteAllText("other.fpx", "other report");
    }

    static object Call(string name, Type[] types, params object[] args)
    {
        MethodInfo method = Program.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static, null, types, null);
        return method.Invoke(null, args);
    }

    static Action Main(params string[] args)
    {
        return () => Call("Main", new[] { typeof(string[]) }, (object)args);
    }

    // Runs the job while a timer answers each window it opens as a user would, by the button for
    // the answer; returns what each window showed.
    static List<string> Run(DialogResult answer, Action job)
    {
        var seen = new List<string>();
        var handled = new HashSet<Form>();
        using (var timer = new System.Windows.Forms.Timer { Interval = 300 })
        {
            timer.Tick += (sender, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!form.Visible || !handled.Add(form))
                        continue;
                    seen.Add(Shown(form));
                    var button = (answer == DialogResult.OK ? form.AcceptButton : form.CancelButton) as Button;
                    if (button != null)
                        button.PerformClick();
                    else
                        form.Close();
                }
            };
            timer.Start();
            job();
        }
        return seen;
    }

    static string Shown(Control control)
    {
        return control.Text + "\n" + string.Join("\n", control.Controls.Cast<Control>().Select(Shown));
    }

    static int PdfCount()
    {
        return Directory.Exists(PdfFolder) ? Directory.GetFiles(PdfFolder, "*.pdf").Length : 0;
    }

    // Waits until the queue has written the expected number of new PDFs, or the time is up.
    static int NewPdfs(int before, int expected, int seconds)
    {
        DateTime end = DateTime.Now.AddSeconds(seconds);
        while (PdfCount() - before < expected && DateTime.Now < end)
            Thread.Sleep(200);
        return PdfCount() - before;
    }

    [Fact]
    public void NoFileShowsAnEmptyReport()
    {
        List<string> seen = Run(DialogResult.OK, Main());
        Assert.Single(seen);
        Assert.Contains("Page 1 of 1", seen[0]);
    }

    [Fact]
    public void PreviewShowsEachPageOfTheFirstFileOnly()
    {
        List<string> seen = Run(DialogResult.OK, Main("first.fpx", "other.fpx"));
        Assert.Single(seen);
        Assert.Contains("first page", seen[0]);
        Assert.Contains("second page", seen[0]);
        Assert.DoesNotContain("other report", seen[0]);
    }

    [Fact]
    public void FilesWithASettingsValueArePrintedEach()
    {
        int before = PdfCount();
        Assert.Empty(Run(DialogResult.OK, Main("first.fpx", "other.fpx", "/p", "not-a-settings-value")));
        Assert.Equal(2, NewPdfs(before, 2, 60));
    }

    [Fact]
    public void FilesWithPrintDialogArePrintedOnOkOnly()
    {
        int before = PdfCount();
        Assert.Single(Run(DialogResult.Cancel, Main("first.fpx", "other.fpx", "/p")));
        Assert.Equal(0, NewPdfs(before, 1, 3));

        Assert.Single(Run(DialogResult.OK, Main("first.fpx", "other.fpx", "/p")));
        Assert.Equal(2, NewPdfs(before, 2, 60));
    }

    [Fact]
    public void PrintDialogAloneCancelledShowsNothingMore()
    {
        int before = PdfCount();
        Assert.Single(Run(DialogResult.Cancel, Main("/p")));
        Assert.Equal(0, NewPdfs(before, 1, 3));
    }

    [Fact]
    public void PrinterSettingsDialogSelectsTheFirstPrinter()
    {
        using (var dialog = new SimplePrinterSettings())
        {
            Assert.Single(Run(DialogResult.OK, () => dialog.ShowDialog()));
            var printers = (ComboBox)dialog.Controls.Find("cbxPrinter", true)[0];
            Assert.Equal(PrinterSettings.InstalledPrinters.Cast<string>(), printers.Items.Cast<string>());
            Assert.Equal(0, printers.SelectedIndex);
            Assert.Equal(PrinterSettings.InstalledPrinters[0], dialog.PrinterSettings.PrinterName);
            // The /P value is Program's own encoding of the chosen settings; where the runtime
            // cannot encode them (Mono), /P stands alone and the print dialog asks.
            string expected = "Viewer.exe report1.fpx report2.fpx ... reportN.fpx /P";
            try
            {
                expected += " " + Call("SerializeToString", new[] { typeof(PrinterSettings) }, dialog.PrinterSettings);
            }
            catch (TargetInvocationException e) when (e.InnerException is SerializationException)
            {
            }
            Assert.Equal(expected, dialog.Controls.Find("tbResultCommand", true)[0].Text);
        }
    }

    [Fact]
    public void BinderAllowsOnlyPrintingAndSimpleTypes()
    {
        var binder = (SerializationBinder)Activator.CreateInstance(
            Program.GetNestedType("PrinterSettingsBinder", BindingFlags.NonPublic), true);
        string core = typeof(int).Assembly.FullName;
        string drawing = typeof(PrinterSettings).Assembly.FullName;
        Assert.Equal(typeof(PageSettings), binder.BindToType(drawing, typeof(PageSettings).FullName));
        Assert.Equal(typeof(int), binder.BindToType(core, "System.Int32"));
        Assert.Equal(typeof(string), binder.BindToType(core, "System.String"));
        Assert.Equal(typeof(int[][]), binder.BindToType(core, "System.Int32[][]"));
        Assert.Throws<SerializationException>(() => binder.BindToType(core, typeof(FileInfo).FullName));
        Assert.Throws<SerializationException>(() => binder.BindToType(core, "System.Drawing.Printing.Missing"));
    }

    [Fact]
    public void UnusableSettingsValueGivesDefaultSettings()
    {
        string defaultPrinter = new PrinterSettings().PrinterName;
        foreach (object value in new object[] { new FileInfo("first.fpx"), "text" })
        {
            var stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, value);
            var settings = (PrinterSettings)Call("DeserializeFromString", new[] { typeof(string) },
                Convert.ToBase64String(stream.ToArray()));
            Assert.Equal(defaultPrinter, settings.PrinterName);
        }
        var fromBadBase64 = (PrinterSettings)Call("DeserializeFromString", new[] { typeof(string) }, "not base64!");
        Assert.Equal(defaultPrinter, fromBadBase64.PrinterName);
    }
}
