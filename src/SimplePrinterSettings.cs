/*
 * Shows a dialog that lists the installed printers and builds the viewer command line that would
 * print reports on the chosen one. On load it fills the combo box from the installed printers and
 * creates a CmdParser holding example report names. It then selects the first printer. Each
 * selection change stores that printer's name in the shared PrinterSettings, rewrites the /P
 * argument and re-renders the command text. Selection changes use the parser, so they depend on
 * the Load handler having created it first.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FastReport;
using FastReport.Forms;
using FastReport.Utils;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Runtime.Serialization;

namespace Viewer
{
    /// <summary>
    /// Simple printer settings form, without preview.
    /// </summary>
    public class SimplePrinterSettings : BaseDialogForm
    {
        private GroupBox gbPrinter;
        private ComboBox cbxPrinter;
        private GroupBox gbCmd;
        private TextBox tbResultCommand;

        /// <summary>
        /// Created on first read by the PrinterSettings getter. A caller may assign its own
        /// settings before the form is shown.
        /// </summary>
        private PrinterSettings printerSettings;
        private CmdParser parser;
        private IContainer components;

        /// <summary>
        /// Gets printer settings.
        /// </summary>
        public PrinterSettings PrinterSettings
        {
            get
            {
                if (printerSettings == null)
                    printerSettings = new PrinterSettings();
                return printerSettings;
            }
            set { printerSettings = value; }
        }

        public SimplePrinterSettings()
        {
            InitializeComponent();
        }

        #region Public Methods

        /// <inheritdoc/>
        public override void Localize()
        {
            base.Localize();
            MyRes res = new MyRes("Forms,PrinterSetup");
            this.Text = res.Get("PrinterSetup");
            gbPrinter.Text = res.Get("Printer");
            gbCmd.Text = res.Get("CmdCommand");
        }

        #endregion // Public Methods

        #region Private Methods

        private void cbxPrinter_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A negative index means nothing is selected, so no encoded settings follow /P, just
            // as in the serialization failure path.
            if (cbxPrinter.SelectedIndex < 0)
            {
                parser["/P"] = null;
            }
            else
            {
                // The items were added in InstalledPrinters order, so the index maps straight back
                // to a name. For example, index 2 picks the third installed printer.
                PrinterSettings.PrinterName = PrinterSettings.InstalledPrinters[cbxPrinter.SelectedIndex];
                // The command carries the chosen settings encoded as Program reads them after /P.
                try
                {
                    parser["/P"] = new string[] { Program.SerializeToString(PrinterSettings) };
                }
                catch (SerializationException)
                {
                    // Mono cannot serialize PrinterSettings; /P alone lets the print dialog pick
                    // the printer.
                    parser["/P"] = null;
                }
            }
            // Refreshed on every branch so the read-only box always matches the parser's current
            // state.
            tbResultCommand.Text = parser.ToString();
        }

        private void cbxPrinter_DrawItem(object sender, DrawItemEventArgs e)
        {
            // The index is -1 when there is no item to draw, and nothing is painted then.
            if (e.Index >= 0)
            {
                e.DrawBackground();
                Graphics g = e.Graphics;
                g.DrawImage(Res.GetImage(88), e.Bounds.X + 4, e.Bounds.Y);
                // The text starts 30 pixels in, leaving room for the icon drawn at X+4.
                TextRenderer.DrawText(g, cbxPrinter.Items[e.Index] as string, e.Font, new Point(e.Bounds.X + 30, e.Bounds.Y), e.ForeColor);
            }
        }

        private void SimplePrinterSettings_Load(object sender, EventArgs e)
        {
            Localize();
            parser = new CmdParser();
            // Example report names fill the default key so the shown command has the shape of a
            // real invocation.
            parser[CmdParser.DEFAULT_KEY] = new string[] { "report1.fpx", "report2.fpx", "...", "reportN.fpx" };
            tbResultCommand.Text = parser.ToString();
            cbxPrinter.Items.Clear();
            foreach (string p in PrinterSettings.InstalledPrinters)
            {
                cbxPrinter.Items.Add(p);
            }
            // Setting the index raises SelectedIndexChanged, which needs the parser created above.
            // With no printers installed, the command keeps only the report names.
            if (cbxPrinter.Items.Count > 0)
                cbxPrinter.SelectedIndex = 0;
            Update();
        }

        #endregion // Private Methods

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only an explicit dispose releases the designer container. Finalizer calls go
            // straight to the base class.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.gbPrinter = new System.Windows.Forms.GroupBox();
            this.cbxPrinter = new System.Windows.Forms.ComboBox();
            this.gbCmd = new System.Windows.Forms.GroupBox();
            this.tbResultCommand = new System.Windows.Forms.TextBox();
            this.gbPrinter.SuspendLayout();
            this.gbCmd.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(351, 266);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(471, 266);
            // 
            // gbPrinter
            // 
            this.gbPrinter.Controls.Add(this.cbxPrinter);
            this.gbPrinter.Location = new System.Drawing.Point(13, 13);
            this.gbPrinter.Margin = new System.Windows.Forms.Padding(4);
            this.gbPrinter.Name = "gbPrinter";
            this.gbPrinter.Padding = new System.Windows.Forms.Padding(4);
            this.gbPrinter.Size = new System.Drawing.Size(553, 81);
            this.gbPrinter.TabIndex = 2;
            this.gbPrinter.TabStop = false;
            this.gbPrinter.Text = "Printer";
            // 
            // cbxPrinter
            // 
            this.cbxPrinter.FormattingEnabled = true;
            this.cbxPrinter.Location = new System.Drawing.Point(18, 30);
            this.cbxPrinter.Margin = new System.Windows.Forms.Padding(4);
            this.cbxPrinter.Name = "cbxPrinter";
            this.cbxPrinter.Size = new System.Drawing.Size(508, 27);
            this.cbxPrinter.TabIndex = 2;
            this.cbxPrinter.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cbxPrinter_DrawItem);
            this.cbxPrinter.SelectedIndexChanged += new System.EventHandler(this.cbxPrinter_SelectedIndexChanged);
            // 
            // gbCmd
            // 
            this.gbCmd.Controls.Add(this.tbResultCommand);
            this.gbCmd.Location = new System.Drawing.Point(13, 102);
            this.gbCmd.Margin = new System.Windows.Forms.Padding(4);
            this.gbCmd.Name = "gbCmd";
            this.gbCmd.Padding = new System.Windows.Forms.Padding(4);
            this.gbCmd.Size = new System.Drawing.Size(553, 156);
            this.gbCmd.TabIndex = 3;
            this.gbCmd.TabStop = false;
            this.gbCmd.Text = "Command line";
            // 
            // tbResultCommand
            // 
            this.tbResultCommand.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbResultCommand.Location = new System.Drawing.Point(7, 27);
            this.tbResultCommand.Multiline = true;
            this.tbResultCommand.Name = "tbResultCommand";
            this.tbResultCommand.ReadOnly = true;
            this.tbResultCommand.Size = new System.Drawing.Size(539, 122);
            this.tbResultCommand.TabIndex = 0;
            this.tbResultCommand.Text = "Viewer.exe /P";
            // 
            // SimplePrinterSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 19F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(596, 313);
            this.Controls.Add(this.gbCmd);
            this.Controls.Add(this.gbPrinter);
            this.Name = "SimplePrinterSettings";
            this.ShowInTaskbar = true;
            this.Text = "Printer Settings";
            this.Load += new System.EventHandler(this.SimplePrinterSettings_Load);
            this.Controls.SetChildIndex(this.btnOk, 0);
            this.Controls.SetChildIndex(this.btnCancel, 0);
            this.Controls.SetChildIndex(this.gbPrinter, 0);
            this.Controls.SetChildIndex(this.gbCmd, 0);
            this.gbPrinter.ResumeLayout(false);
            this.gbCmd.ResumeLayout(false);
            this.gbCmd.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
