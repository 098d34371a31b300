// Stand-in for the WPF Toolkit's DataGrid and DatePicker (namespace Microsoft.Windows.Controls): WPF's own controls,
// under the toolkit's XAML namespace.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/wpf/2008/toolkit", "Microsoft.Windows.Controls")]

namespace Microsoft.Windows.Controls
{
    public class DataGrid : System.Windows.Controls.DataGrid
    {
    }

    public class DatePicker : System.Windows.Controls.DatePicker
    {
    }
}
