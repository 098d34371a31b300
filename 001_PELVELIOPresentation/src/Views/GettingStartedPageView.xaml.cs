/*
 * Shows a getting-started page whose content is a FlowDocument kept as XAML text in a localized
 * resource. The constructor parses that text into the viewer, and on Loaded the document is bound
 * to the view model.
 */
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Caliburn.PresentationFramework.ApplicationModel;
using System.Windows.Markup;
using System.IO;

namespace PELVELIO.Presentation.Views
{
    public partial class GettingStartedPageView : UserControl
    {
        public GettingStartedPageView()
        {
            InitializeComponent();
            FlowDocumentScrollViewer doc = (FlowDocumentScrollViewer)FindName("FlowDocumentPage");                
            // The resource string is UTF-8 encoded into a stream for XamlReader.Load. If the root
            // element is not a FlowDocument, the as cast yields null and the viewer shows nothing.
            MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(LocalResources.GlobalRes.GettingStartedPageText));
            FlowDocument d = XamlReader.Load(stream) as FlowDocument;
            doc.Document = d;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Caliburn.PresentationFramework.ApplicationModel.IBinder b = Microsoft.Practices.ServiceLocation.ServiceLocator.Current.GetInstance<IBinder>();
            FlowDocumentScrollViewer scroller = (FlowDocumentScrollViewer)FindName("FlowDocumentPage");

            // Bound on Loaded, when DataContext is set, so Caliburn can attach elements inside the
            // parsed document to the view model.
            b.Bind(this.DataContext, scroller.Document, this.DataContext);                        
        }
    }
}
