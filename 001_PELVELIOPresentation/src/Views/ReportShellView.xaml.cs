/*
 * Hosts a WinForms ReportViewer in the WinFormsHost element and drives it from the
 * ReportShellViewModel held in DataContext. Running a report and following a drillthrough link use
 * the same sequence: dispose the current local report, reset the viewer, let the view model fill
 * the new LocalReport, then refresh. Cleanup is meant for when the view is discarded: it removes
 * matching SystemEvents.UserPreferenceChanged registrations through reflection, detaches the
 * drillthrough handler and disposes the viewer and host.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Windows;
using Microsoft.Reporting.WinForms;
using Microsoft.Win32;
using PELVELIO.Presentation.ViewModels;
using ControlsButton = System.Windows.Controls.Button;
using ControlsUserControl = System.Windows.Controls.UserControl;
using WinFormsControl = System.Windows.Forms.Control;

namespace PELVELIO.Presentation.Views {
    public partial class ReportShellView {
        /// <summary>
        /// Created once in the constructor and reused for every run; only its report content is
        /// replaced until Cleanup disposes it.
        /// </summary>
        private ReportViewer _reportViewer;

        public ReportViewer ReportViewer {
            get { return _reportViewer; }
        }

        public ReportShellView() {
            InitializeComponent();

            CreateReportViewerControl();
        }

        private void CreateReportViewerControl() {
            _reportViewer = new ReportViewer {
                ProcessingMode = ProcessingMode.Local, 
                ShowToolBar = true,
                BorderStyle = System.Windows.Forms.BorderStyle.None
            };

            _reportViewer.Drillthrough += DrillThroughEventHandler;

            WinFormsHost.Child = _reportViewer;
        }

        public void DrillThroughEventHandler(object sender, DrillthroughEventArgs e) {
            // Cancelling stops the viewer's own drillthrough navigation, so the view model can
            // build the target report in place.
            e.Cancel = true;

            _reportViewer.LocalReport.Dispose();
            // Reset gives the viewer a fresh LocalReport, which is the instance handed to the view
            // model below.
            _reportViewer.Reset();

            var model = (ReportShellViewModel) DataContext;
            // Only the first value of the first drillthrough parameter is passed on; indexing
            // throws if the source report supplies none.
            model.PrepareDrillThroughReport(_reportViewer.LocalReport, ((LocalReport) e.Report).OriginalParametersToDrillthrough[0].Values[0]);

            _reportViewer.RefreshReport();
        }

        private void RunReport_Click(object sender, RoutedEventArgs e) {
            _reportViewer.LocalReport.Dispose();
            _reportViewer.Reset();

            // The hard cast requires DataContext to be a ReportShellViewModel.
            var model = (ReportShellViewModel) DataContext;            
            model.PrepareSelectedReport(_reportViewer.LocalReport, _reportViewer);

            _reportViewer.RefreshReport();
        }

        public void Cleanup() {
            CleanupEventHandlers(ReportViewer);
            ReportViewer.Drillthrough -= DrillThroughEventHandler;
            ReportViewer.LocalReport.Dispose();
            ReportViewer.Dispose();
            WinFormsHost.Child = null;
            WinFormsHost.Dispose();
        }

        /// <summary>
        /// Recurses through the control tree: a ToolStrip contributes only its text boxes' inner
        /// controls, while any other control with a context menu strip stops the descent there,
        /// otherwise each child is visited.
        /// </summary>
        private void CleanupEventHandlers(WinFormsControl control) {
            // Unhooks the UserPreferenceChanged handlers held for tool strip text boxes and context menu strips.
            if (control is System.Windows.Forms.ToolStrip) {
                foreach (System.Windows.Forms.ToolStripItem item in (control as System.Windows.Forms.ToolStrip).Items) {
                    if (item is System.Windows.Forms.ToolStripTextBox) {
                        RemovePreferenceChangedHandler((item as System.Windows.Forms.ToolStripTextBox).Control);
                    }
                }
            } else {
                if (control.ContextMenuStrip != null) {
                    RemovePreferenceChangedHandler(control.ContextMenuStrip);
                    return;
                }

                foreach (WinFormsControl childControl in control.Controls) {
                    CleanupEventHandlers(childControl);
                }
            }
        }

        // Removes the SystemEvents.UserPreferenceChanged handlers whose target is the given control.
        public void RemovePreferenceChangedHandler(WinFormsControl control) {
            // These are private static members of SystemEvents looked up by name; if any lookup
            // returns null, nothing is removed.
            FieldInfo handlers = typeof(SystemEvents).GetField("_handlers", BindingFlags.NonPublic | BindingFlags.Static);
            FieldInfo eventObject = typeof(SystemEvents).GetField("OnUserPreferenceChangedEvent", BindingFlags.NonPublic | BindingFlags.Static);
            FieldInfo lockobject = typeof(SystemEvents).GetField("eventLockObject", BindingFlags.NonPublic | BindingFlags.Static);
            if (handlers != null && eventObject != null && lockobject != null) {
                Object handlersInstance = handlers.GetValue(null);
                Object eventInstance = eventObject.GetValue(null);
                Object lockInstance = lockobject.GetValue(null);

                // Taking the lock SystemEvents itself uses keeps the handler list from changing
                // while entries are removed.
                lock (lockInstance) {
                    // The dictionary maps the event key to a list of wrapper objects, each keeping
                    // the subscribed delegate in a private _delegate field.
                    IList delegates = (IList)((IDictionary)handlersInstance)[eventInstance];
                    // Walking backwards keeps RemoveAt from skipping entries: with three entries,
                    // removing index 2 leaves indices 0 and 1 where they were.
                    for (int i = delegates.Count - 1; i >= 0; --i) {
                        FieldInfo field = (delegates[i].GetType()).GetField("_delegate", BindingFlags.NonPublic | BindingFlags.Instance);

                        if (field != null) {
                            var _delegate = (Delegate) field.GetValue(delegates[i]);

                            // Reference comparison: only delegates bound to exactly this control
                            // instance are removed; static handlers have a null Target and stay.
                            if (_delegate.Target == control) {
                                delegates.RemoveAt(i);
                            }
                        }
                    }
                }
            }
        }
    }
}
