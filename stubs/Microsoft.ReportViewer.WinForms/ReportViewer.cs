// Stand-in for the ReportViewer WinForms control and its LocalReport (namespace Microsoft.Reporting.WinForms). The
// renderer is not rebuilt: the report takes its definition and data sources (its parameters change only what a
// renderer would draw); a refresh shows the report's name and the number of rows of each data source, and raises
// RenderingComplete once it has returned; print, export and render say that this stand-in has no renderer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Microsoft.Reporting.WinForms
{
    public enum ProcessingMode
    {
        /// <summary>
        /// Only Local is defined in this stub; the library also has Remote, for reports run on a
        /// report server.
        /// </summary>
        Local
    }

    public sealed class ReportDataSource
    {
        public ReportDataSource(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }
        public object Value { get; private set; }
    }

    public sealed class ReportParameter
    {
        public ReportParameter(string name, string value)
        {
            // The name is dropped in this stub, unlike the library's ReportParameter, which keeps
            // it as its Name.
            Values = new List<string> { value };
        }

        public IList<string> Values { get; private set; }
    }

    public sealed class RenderingExtension
    {
        internal RenderingExtension(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public sealed class Warning
    {
    }

    public delegate Stream CreateStreamCallback(string name, string extension, Encoding encoding, string mimeType, bool willSeek);

    public abstract class Report
    {
    }

    public sealed class LocalReport : Report, IDisposable
    {
        private static readonly string[] Extensions = { "Excel", "PDF", "WORD" };

        public LocalReport()
        {
            DataSources = new Collection<ReportDataSource>();
            OriginalParametersToDrillthrough = new List<ReportParameter>();
        }

        internal string Name { get; private set; }
        public Collection<ReportDataSource> DataSources { get; private set; }
        public IList<ReportParameter> OriginalParametersToDrillthrough { get; private set; }

        /// <summary>
        /// Empty in this stub, so the assembly is registered nowhere; the library adds it to the
        /// assemblies that the report's code may use.
        /// </summary>
        public void AddTrustedCodeModuleInCurrentAppDomain(string assemblyName)
        {
        }

        public void LoadReportDefinition(TextReader definition)
        {
            var name = XDocument.Load(definition).Descendants().FirstOrDefault(e => e.Name.LocalName == "Textbox" && (string)e.Attribute("Name") == "Title");
            Name = name == null ? "" : string.Concat(name.Descendants().Where(e => e.Name.LocalName == "Value").Select(e => e.Value));
        }

        /// <summary>The parameters change only what a renderer would draw, and this stand-in draws none.</summary>
        public void SetParameters(IEnumerable<ReportParameter> parameters)
        {
        }

        public RenderingExtension[] ListRenderingExtensions()
        {
            return Extensions.Select(e => new RenderingExtension(e)).ToArray();
        }

        public byte[] Render(string format, string deviceInfo, out string mimeType, out string encoding, out string fileNameExtension,
            out string[] streams, out Warning[] warnings)
        {
            throw new NotSupportedException("The report viewer stand-in has no renderer.");
        }

        public void Render(string format, string deviceInfo, CreateStreamCallback createStream, out Warning[] warnings)
        {
            throw new NotSupportedException("The report viewer stand-in has no renderer.");
        }

        public void Dispose()
        {
        }
    }

    public class DrillthroughEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
        public Report Report { get; private set; }
    }

    public delegate void DrillthroughEventHandler(object sender, DrillthroughEventArgs e);

    public class ReportViewer : UserControl
    {
        private readonly Label _page = new Label { Dock = DockStyle.Fill };

        public ReportViewer()
        {
            Controls.Add(_page);
            LocalReport = new LocalReport();
        }

        public ProcessingMode ProcessingMode { get; set; }
        /// <summary>
        /// Kept but never read; this stub has no toolbar to hide or show.
        /// </summary>
        public bool ShowToolBar { get; set; }
        public LocalReport LocalReport { get; private set; }

        /// <summary>
        /// Never raised in this stub, which draws no drillthrough links; the library raises it when
        /// one is clicked.
        /// </summary>
        public event DrillthroughEventHandler Drillthrough;
        public event EventHandler RenderingComplete;

        public void Reset()
        {
            LocalReport = new LocalReport();
            _page.Text = "";
        }

        public void RefreshReport()
        {
            _page.Text = LocalReport.Name + Environment.NewLine + string.Join(Environment.NewLine,
                LocalReport.DataSources.Select(d => d.Name + ": " + (d.Value is IEnumerable ? ((IEnumerable)d.Value).Cast<object>().Count() : 0)));
            // As a viewer renders in the background, RenderingComplete comes after RefreshReport has returned.
            var context = SynchronizationContext.Current;
            if (context != null) context.Post(delegate { OnRenderingComplete(); }, null);
            else OnRenderingComplete();
        }

        private void OnRenderingComplete()
        {
            var handler = RenderingComplete;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        public DialogResult PrintDialog()
        {
            MessageBox.Show("The report viewer stand-in has no renderer: nothing is printed.");
            return DialogResult.Cancel;
        }

        public DialogResult ExportDialog(RenderingExtension extension)
        {
            MessageBox.Show("The report viewer stand-in has no renderer: nothing is exported as " + extension.Name + ".");
            return DialogResult.Cancel;
        }
    }
}
