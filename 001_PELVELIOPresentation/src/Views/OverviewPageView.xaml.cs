/*
 * Loads the overview page content when the view is built: a XAML string from the localized
 * resources is parsed into a FlowDocument and shown in the FlowDocumentPage element.
 */
using System.IO;
using System.Text;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using PELVELIO.Presentation.LocalResources;

namespace PELVELIO.Presentation.Views {
    public partial class OverviewPageView : UserControl {
        public OverviewPageView() {
            InitializeComponent();

            var flowDocument = FlowDocumentPage;

            var ms = new MemoryStream(Encoding.UTF8.GetBytes(GlobalRes.OverviewPageText));
            // The as-cast gives null when the parsed root is not a FlowDocument, so the page then
            // receives no document.
            var documentContent = XamlReader.Load(ms) as FlowDocument;
            flowDocument.Document = documentContent;
        }
    }
}
