/*
 * Shows modal dialogs as fixed-size tool windows that are centred on their owner and titled from
 * the presenter's display name. Set DialogWidth and DialogHeight before calling ShowDialog,
 * because every dialog takes its size from them.
 */
using System.Windows;
using Caliburn.PresentationFramework.ApplicationModel;
using Caliburn.PresentationFramework.Views;

namespace PELVELIO.Presentation
{
    class WindowManager : DefaultWindowManager
    {
        public int DialogWidth { get; set; }
        public int DialogHeight { get; set; }

        public WindowManager(IViewStrategy viewStrategy, IBinder binder) : base(viewStrategy, binder) { }

        public override bool? ShowDialog(object rootModel, object context, System.Action<ISubordinate, System.Action> handleShutdownModel)
        {
            var window = CreateWindow(rootModel, true, context, handleShutdownModel);
            
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            window.WindowStyle = WindowStyle.ToolWindow;
            window.ShowInTaskbar = false;
            // rootModel must implement IPresenter, or this cast throws InvalidCastException.
            window.Title = ((IPresenter)rootModel).DisplayName;

            // Sizing is set to manual so that the fixed Width and Height below win over the
            // content's own size. If DialogWidth and DialogHeight are never set, both stay 0.
            window.SizeToContent = SizeToContent.Manual;

            window.Width = DialogWidth;
            window.Height = DialogHeight;
            window.ResizeMode = ResizeMode.NoResize;

            return window.ShowDialog();
        }
    }
}
