/*
 * Contracts for showing modal dialogs, message boxes, file pickers, print dialogs and PDFs, and
 * for an object that can restart. The file dialog methods return a bool and pass the chosen path
 * back through an out parameter.
 */
using System.Drawing.Printing;
using System.Windows;
using Caliburn.PresentationFramework.ApplicationModel;

namespace PELVELIO.Presentation.Utility
{
    public interface IDialogManager
    {
        void ShowModalDialog(IPresenter viewModel, int width, int height);
        MessageBoxResult ShowMessage(string message, string caption, MessageBoxButton buttons, MessageBoxImage image);
        bool ShowOpenFileDialog(string title, string filter, out string path);
        bool ShowSaveFileDialog(string title, string filename, string filter, out string path);
        void ShowPrintDialog(PrintDocument document);
        void OpenPdf(string filePath);
    }

    public interface IRestartable
    {
        bool Restarting { get; set; }
        void Restart();
    }
}
