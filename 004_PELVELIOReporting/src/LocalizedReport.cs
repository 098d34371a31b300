/*
 * Base of SimpleReport and so of the reports shown here. It holds the shared report settings and
 * loads the embedded RDLC definition named by ReportPath. In that definition it replaces the text
 * of Value, ToolTip and Label elements that carry an rd:LocID attribute with the matching string
 * from ReportingResources. Subclasses supply ReportDsName and usually DisplayName and ReportDS,
 * and ReportPath must be set before GetLocalizedReportDefinition is called.
 */
using System.IO;
using System.Reflection;
using System.Xml;
using PELVELIO.Reporting.Resources;
using PELVELIO.Reporting.Utility;

namespace PELVELIO.Reporting
{
    public abstract class LocalizedReport : ILocalizedReport
    {
        public virtual object ReportDS { get; set; }

        public virtual string DisplayName { get; set; }
        public string ReportPath { get; set; }
        public abstract string ReportDsName { get; }
        public ReportingPeriodOption ReportingPeriodOptions { get; set; }
        public ReportParameters Parameters { get; set; }
        public ILocalizedReport DrillThroughReport { get; set; }

        /// <summary>
        /// Helper to localize the report
        /// </summary>
        public TextReader GetLocalizedReportDefinition()
        {
            XmlDocument xmlDoc = new XmlDocument();
            // A null resolver stops the loader from fetching external DTDs or entities that the
            // definition refers to.
            xmlDoc.XmlResolver = null;

            try
            {
                using (Stream embeddedReportStream = ResourceLoader.GetEmbeddedFile(Assembly.GetExecutingAssembly(), ReportPath))
                {
                    xmlDoc.Load(embeddedReportStream);
                }
            }
            catch (XmlException)
            {
                // Malformed XML gives null. Only XmlException is caught, so other failures while
                // loading the resource still propagate.
                return null;    
            }

            XmlNamespaceManager nsmgr = new XmlNamespaceManager(xmlDoc.NameTable);
            nsmgr.AddNamespace("nm", "http://schemas.microsoft.com/sqlserver/reporting/2008/01/reportdefinition");
            nsmgr.AddNamespace("rd", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");
            foreach (string tagName in new[] { "Value", "ToolTip", "Label" })
            {
                foreach (XmlNode node in xmlDoc.DocumentElement.SelectNodes(string.Format("//nm:{0}[@rd:LocID]", tagName), nsmgr))
                {
                    string originalText = node.InnerText;
                    
                    // Text that starts with "=" is a report expression and is kept as it is. Empty
                    // or literal text is replaced only when the resource lookup returns a
                    // non-empty string, so a missing key leaves the designer's text in place.
                    if (string.IsNullOrEmpty(originalText) || !originalText.StartsWith("="))
                    {
                        string localizedText = ReportingResources.ResourceManager.GetString(node.Attributes["rd:LocID"].Value);
                        if (!string.IsNullOrEmpty(localizedText))
                        {
                            node.InnerText = localizedText;
                        }

                    }

                }
            }

            return new StringReader(xmlDoc.DocumentElement.OuterXml);
        }
    }
}
