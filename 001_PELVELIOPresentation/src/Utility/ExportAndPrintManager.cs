/*
 * Exports a LocalReport to an Excel or PDF file the user names, or prints it. Printing runs in
 * order: pages are rendered into EMF streams held in _printStreams, PrintPage draws one stream per
 * printed page while _currentPrintingPage advances, then cleanup closes the streams and resets the
 * counter.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using Microsoft.Reporting.WinForms;
using PELVELIO.Presentation.LocalResources;
using StructureMap;

namespace PELVELIO.Presentation.Utility
{
  internal class ExportAndPrintManager
  {
		// Declarations for printing report pages
    private IList<Stream> _printStreams;
    /// <summary>
    /// Index of the next stream PrintPage draws, which is zero at the start of each print job.
    /// </summary>
    private int _currentPrintingPage;

    /// <summary>
    /// Export report as an Excel (.xlsx) document.
    /// </summary>
    /// <param name="report">The report to be exported</param>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public void ExportToExcel(LocalReport report)
		{
      string path;
			var dialogsManager = ObjectFactory.GetInstance<IDialogManager>();
			// The save dialog starts with no suggested file name, and if the user cancels, nothing
			// is rendered or written.
			if (dialogsManager.ShowSaveFileDialog(
				GlobalRes.ExportToExcel,
				"",
				GlobalRes.ExportToExcelFilter, 
				out path)
			)
			{
				ExportToFile(report, "Excel", path);
			}
    }

    /// <summary>
    /// Export report as a PDF document.
    /// </summary>
    /// <param name="report">The report to be exported</param>
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    public void ExportToPdf(LocalReport report)
    {
      string path;
			var dialogsManager = ObjectFactory.GetInstance<IDialogManager>();
			if (dialogsManager.ShowSaveFileDialog(
				GlobalRes.ExportToPdf, 
				"",
				GlobalRes.ExportToPdfFilter, 
				out path)
			)
      {
				ExportToFile(report, "PDF", path);
      }
    }

    /// <summary>
    /// Print the report.
    /// </summary>
    public void Print(LocalReport report)
    {
			// Pages must be rendered before the dialog, because printing fires PrintPage, which
			// reads _printStreams.
			try
			{
				ExportForPrinting(report);

				PrintDocument doc = new PrintDocument();
				doc.PrintPage += PrintPage;

				var dialogsManager = ObjectFactory.GetInstance<IDialogManager>();
				dialogsManager.ShowPrintDialog(doc);
			}
			finally
			{
				// Runs whether the user printed, cancelled or printing failed, closing the page
				// streams and resetting the counter so the next Print starts at page 0.
				CleanupPrintingExport();
			}
    }

    /// <summary>
    /// Render returns the whole file as one byte array, and FileMode.Create overwrites any existing
    /// file at path.
    /// </summary>
    [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
    private static void ExportToFile(LocalReport report, string format, string path)
    {
      // Export report to file in specified format
      byte[] bytes = report.Render(format, null, out _, out _, out _, out _, out _);

      // Save exported file
      using (FileStream stream = new FileStream(path, FileMode.Create))
      {
        stream.Write(bytes, 0, bytes.Length);
      }
    }

		// Routines for facilitating exporting and printing
    [SuppressMessage("Reliability", "CA2000:Dispose objects before losing scope")]
    private void ExportForPrinting(LocalReport report)
    {
      _printStreams = new List<Stream>();
      // Render calls CreatePrintStream once per page, so each page gets its own EMF stream, laid
      // out on 8.5 by 11 inch paper with quarter-inch margins.
      report.Render("Image", "<DeviceInfo>" +
        "  <OutputFormat>EMF</OutputFormat>" +
        "  <PageWidth>8.5in</PageWidth>" +
        "  <PageHeight>11in</PageHeight>" +
        "  <MarginTop>0.25in</MarginTop>" +
        "  <MarginLeft>0.25in</MarginLeft>" +
        "  <MarginRight>0.25in</MarginRight>" +
        "  <MarginBottom>0.25in</MarginBottom>" +
        "</DeviceInfo>",
        CreatePrintStream,
        out _);

      foreach (Stream stream in _printStreams)
      {
        // Writing leaves each stream at its end, so rewinding lets Metafile read the page from the
        // start.
        stream.Position = 0;
      }
    }
    
		[SuppressMessage("Reliability", "CA2000:Dispose objects before losing scope")]
		private Stream CreatePrintStream(string name, string fileNameExtension, Encoding encoding, string mimeType, bool willSeek)
    {
      // Each page goes to a file in the current working directory, named from the renderer's name
      // and extension, and an existing file is overwritten.
      Stream stream = new FileStream(name + "." + fileNameExtension, FileMode.Create);
      _printStreams.Add(stream);
      return stream;
    }
    
		[SuppressMessage("Reliability", "CA2000:Dispose objects before losing scope")]
		private void PrintPage(object sender, PrintPageEventArgs ev)
    {
      using (Metafile pageImage = new Metafile(_printStreams[_currentPrintingPage]))
			{
				ev.Graphics.DrawImage(pageImage, ev.PageBounds);
			}

			_currentPrintingPage++;
			// With 3 streams, after page 0 the counter is 1 and more pages follow; after page 2 it
			// is 3 and printing stops.
			ev.HasMorePages = _currentPrintingPage < _printStreams.Count;
		}

    [SuppressMessage("Reliability", "CA2000:Dispose objects before losing scope")]
    private void CleanupPrintingExport()
    {
      if (_printStreams != null)
      {
        foreach (Stream stream in _printStreams)
        {
          stream.Close();
        }

        _printStreams = null;
      }

      _currentPrintingPage = 0;
    }
  }
}
