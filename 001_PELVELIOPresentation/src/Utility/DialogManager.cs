/*
 * Wraps platform dialogs behind IDialogManager: WPF for presenter windows and message boxes,
 * Windows Forms for file and print dialogs. File dialogs return whether the user confirmed and
 * pass the chosen path out, while OpenPdf hands PDF paths to the shell and shows any launch
 * failure in a message box.
 */
using System;
using System.Diagnostics;
using System.Drawing.Printing;
using System.Windows;
using Caliburn.PresentationFramework.ApplicationModel;
using System.Windows.Forms;
using PELVELIO.Presentation.LocalResources;
using StructureMap;
using Path=System.IO.Path;

namespace PELVELIO.Presentation.Utility
{
	/// <summary>
	///   Service class to provide visual representations and manipulations of dialog boxes.
	/// </summary>
	/// <remarks>
	///   Note: uses System.Windows.* for simple dialogs and System.Windows.Forms.* for common dialogs.
	///   Windows Forms common dialogs provide much richer functionality than the WPF equivalents.
	/// </remarks>
	public class DialogManager : IDialogManager
  {
		#region IDialogManager members
    public void ShowModalDialog(IPresenter viewModel, int width, int height)
    {
			var app = (CaliburnApplication) (System.Windows.Application.Current);
			// Both casts are hard, so an application that is not a CaliburnApplication, or a
			// container returning another IWindowManager, throws InvalidCastException. The size is
			// set before ShowDialog so the dialog opens at it.
			var winMgr = (WindowManager) (app.Container.GetInstance<IWindowManager>());
			winMgr.DialogWidth = width;
			winMgr.DialogHeight = height;
			
			winMgr.ShowDialog(viewModel);
		}

		public MessageBoxResult ShowMessage(string message, string caption, MessageBoxButton buttons, MessageBoxImage image)
		{
			return System.Windows.MessageBox.Show(message, caption, buttons, image);
		}

		public bool ShowOpenFileDialog(string title, string filter, out string path)
		{
			// On cancel the caller gets false and a null path.
			path = null;
			var result = false;

			// FilterIndex 1 picks the first filter pair, and RestoreDirectory resets the process's
			// current directory after the dialog closes.
			var dlg = new OpenFileDialog
          {
              Title = title, 
              Filter = filter, 
              FilterIndex = 1, 
              RestoreDirectory = true,
          };

			if (dlg.ShowDialog() == DialogResult.OK)
			{
				path = dlg.FileName;
				result = true;
			}

			return result;
		}

      public bool ShowSaveFileDialog(string title, string filename, string filter, out string path)
		{
			path = null;
			var result = false;

			var dlg = new SaveFileDialog
			{
				Title = title,
				Filter = filter,
				FilterIndex = 1,
				RestoreDirectory = true,
				FileName = filename
			};

			if (dlg.ShowDialog() == DialogResult.OK)
			{
				path = dlg.FileName;
				result = true;
			}

			return result;
		}

		public void ShowPrintDialog(PrintDocument document)
		{
			if(document == null)
			{
				// A null document raises ArgumentException, not ArgumentNullException, and on
				// cancel nothing is printed.
				throw new ArgumentException("A document must be specified for printing", "document");
			}

			PrintDialog dlg = new PrintDialog {Document = document};

			if(dlg.ShowDialog() == DialogResult.OK)
			{
				document.Print();
			}
		}

		public void OpenPdf(string filePath)
		{
			// The comparison ignores case, so .pdf and .PDF both pass; any other extension returns
			// without feedback.
			if(String.Compare(Path.GetExtension(filePath), ".PDF", true) == 0)
			{
				// Prepare the process to run
				ProcessStartInfo start = new ProcessStartInfo(filePath);
				start.Verb = "open";
				// The shell opens the file with its associated program, and with ErrorDialog false
				// no shell error box appears, so the catch below reports instead.
				start.UseShellExecute = true;
				start.ErrorDialog = false;

				try
				{
					Process.Start(start);
				}
				catch(System.ComponentModel.Win32Exception wex)
				{
					DialogManager dmgr = new DialogManager();
					// Native code 1155 gets the localized reader-not-found text, and other codes
					// show the exception's own message.
					if(wex.NativeErrorCode == 1155)
					{
						dmgr.ShowMessage(GlobalRes.Err_PDFReaderNotFound, GlobalRes.Error, MessageBoxButton.OK, MessageBoxImage.Hand);
					}
					else
					{
						dmgr.ShowMessage(wex.Message, GlobalRes.Error, MessageBoxButton.OK, MessageBoxImage.Hand);
					}
				}
			}
		}
		#endregion
	}
}
