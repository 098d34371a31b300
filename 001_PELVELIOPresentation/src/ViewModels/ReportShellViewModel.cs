/*
 * Drives a report screen: the user picks one of the Reports, a geographic level, a grouping, a
 * location and a reporting period with its dates, and each choice is stored in _reportParameters.
 * OnInitialize builds the level options and picks defaults. PrepareSelectedReport or
 * PrepareDrillThroughReport then loads a definition, a data source and parameters into a
 * LocalReport and publishes it as TargetReport. RunReport arms a one-shot RenderingComplete
 * handler, and only after that handler fires do the print and export menu items become enabled.
 * The location selector is created lazily, rebuilt when the level changes and disposed on
 * shutdown.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Microsoft.Reporting.WinForms;
using PELVELIO.Domain.Models;
using PELVELIO.Presentation.LocalResources;
using PELVELIO.Presentation.Utility;
using PELVELIO.Presentation.Views;
using PELVELIO.Reporting;

namespace PELVELIO.Presentation.ViewModels {
    class ReportShellViewModel : WorkPaneViewModel {
        #region Fields

        /// <summary>
        /// Collects the category, level, grouping, location, period and dates chosen here. The
        /// level, grouping and period properties read their values back from it, and PrepareReport
        /// hands it to the report.
        /// </summary>
        private ReportParameters _reportParameters;
        private LocalizedReportViewModel _selectedReport;
        /// <summary>
        /// Built on first read of LocationSelector for the current level. It is disposed and set to
        /// null when the level changes or the shell shuts down, so the next read builds a fresh
        /// one.
        /// </summary>
        private LocationSelectorViewModel _locationSelector;
        private readonly ObservableCollection<LocalizedReportViewModel> _reports =
            new ObservableCollection<LocalizedReportViewModel>();
        private ObservableCollection<GeographyType> _geographicLevelOptions;
        /// <summary>
        /// The dates start as new ValidatedDate values, and their IsValid flags decide CanRunReport
        /// when a snapshot or date-range period is chosen.
        /// </summary>
        private ValidatedDate _startDate = new ValidatedDate();
        private ValidatedDate _endDate = new ValidatedDate();
        private LocalReport _targetReport;
        /// <summary>
        /// False from RunReport until the viewer reports rendering complete. It is the sole
        /// condition checked by the print and export items.
        /// </summary>
        private bool IsReportRendered;

        #endregion

        #region Properties

        public ObservableCollection<LocalizedReportViewModel> Reports {
            get {
                return _reports;
            }
        }

        /// <summary>
        /// Assigned by PrepareSelectedReport and used by RunReport, Print and the export methods,
        /// so those calls need it set first.
        /// </summary>
        public ReportViewer ReportViewer {
            get;
            set;
        }

        /// <summary>
        /// Captured in ViewLoaded so that OnShutdown can call Cleanup on the view. It stays null if
        /// no view was loaded.
        /// </summary>
        private ReportShellView ReportShellView {
            get;
            set;
        }


        public ReportParameters ReportParameters {
            get {
                return _reportParameters;
            }
        }

        public LocalizedReportViewModel SelectedReport {
            get {
                return _selectedReport;
            }
            set {
                _selectedReport = value;
                // A null selection leaves the stored category unchanged. A real selection copies
                // its category into the parameters.
                if( _selectedReport != null ) {
                    _reportParameters.ActivityCategoryId =
                        _selectedReport.LocalizedReport.Parameters.ActivityCategoryId;
                }
                NotifyOfPropertyChange( () => SelectedReport );
                // The Can* flags and CanRunReport derive from the selected report, so they are
                // re-announced with it.
                NotifyOfPropertyChange( () => CanReportByCurrentDate );
                NotifyOfPropertyChange( () => CanReportByStartDate );
                NotifyOfPropertyChange( () => CanReportByStartAndEndDates );
                NotifyOfPropertyChange( () => CanRunReport );
            }
        }    

        public string LocationSelectorTitle {
            get {
                // Each of the four levels maps to its own label. Any other GeographyType falls
                // back to the generic geography label.
                switch( SelectedGeographicLevel ) {
                    case GeographyType.Cluster:
                            return LocationRes.ClusterLabel;

                    case GeographyType.Locality:
                            return LocationRes.LocalityLabel;

                    case GeographyType.Region:
                            return LocationRes.RegionLabel;

                    case GeographyType.NationalCommunity:
                            return LocationRes.NationalCommunityLabel;
                }
                return LocationRes.Geography;
            }
            
        }

        public LocationSelectorViewModel LocationSelector {
            get {

                // Creation is lazy and happens on first read. CanRunReport reads this property, so
                // evaluating CanRunReport can itself build the selector.
                if( _locationSelector == null ) {
                    _locationSelector = new LocationSelectorViewModel(
                                                GeographySearchFactory.CreateSearch(SelectedGeographicLevel));
                    // The subscription is made once per selector instance, and each replacement
                    // selector gets its own subscription.
                    _locationSelector.LocationChanged +=
                            new EventHandler<LocationSelectorEventArgs>(LocationSelector_LocationSelected);
                    NotifyOfPropertyChange( () => CanRunReport );
                }

                return _locationSelector;
            }
        }

        public ValidatedDate StartDate {
            get {
                return _startDate;
            }
            set {
                // The new date is stored and written into the parameters before validation, so an
                // invalid date is still kept and the ValidationException is thrown after the
                // notifications.
                _startDate = value;
                _reportParameters.StartDate = _startDate.ToDate();
                NotifyOfPropertyChange( () => StartDate );
                NotifyOfPropertyChange( () => CanRunReport );

                if( !_startDate.IsValid ) {
                    throw new ValidationException( ReportRes.Err_DateNotSelected );
                }
            }
        }

        public ValidatedDate EndDate {
            get {
                return _endDate;
            }
            set {
                // This follows the same order as StartDate: store, copy into the parameters,
                // notify, then throw if the date is invalid.
                _endDate = value;

                _reportParameters.EndDate = _endDate.ToDate();
                NotifyOfPropertyChange( () => EndDate );
                NotifyOfPropertyChange( () => CanRunReport );

                if( !_endDate.IsValid ) {
                    throw new ValidationException( ReportRes.Err_DateNotSelected );
                }
            }
        }

        public ObservableCollection<GeographyType> GeographicLevelOptions {
            get {
                return _geographicLevelOptions;
            }
        }

        public GeographyType SelectedGeographicLevel {
            get {
                return _reportParameters.GeographicLevel;
            }

            set {
                _reportParameters.GeographicLevel = value;

                // Disposing and clearing the selector makes the next LocationSelector read build a
                // search for the new level.
                if( _locationSelector != null ) {
                    _locationSelector.Dispose();
                    _locationSelector = null;
                }
                
                NotifyOfPropertyChange( () => SelectedGeographicLevel );
                NotifyOfPropertyChange( () => GeographicGroupingOptions );
                NotifyOfPropertyChange( () => LocationSelector );
                NotifyOfPropertyChange( () => LocationSelectorTitle);


                // For Locality the grouping is Locality itself. For any other level it is the
                // GeographyType whose value is one less, so this relies on the enum's numeric
                // ordering.
                SelectedGeographicGrouping = SelectedGeographicLevel == GeographyType.Locality ?
                    GeographyType.Locality : SelectedGeographicLevel - 1;
            }
        }

        public ObservableCollection<GeographyType> GeographicGroupingOptions {
            get {
                // A new list is built on every read. It keeps the order of GeographicLevelOptions
                // and needs that list to exist, which InitializeGeographicLevelOptions ensures.
                var list = new ObservableCollection<GeographyType>();

                foreach( var geographicLevel in GeographicLevelOptions ) {
                    // Only levels whose enum value is strictly below the selected level qualify,
                    // so the selected level itself is never offered as a grouping.
                    if( geographicLevel < SelectedGeographicLevel ) {
                        list.Add( geographicLevel );
                    }
                }

                return list;
            }
        }

        public GeographyType SelectedGeographicGrouping {
            get {
                return _reportParameters.GeographicGrouping;
            }
            set {
                _reportParameters.GeographicGrouping = value;
                NotifyOfPropertyChange( () => SelectedGeographicGrouping );
            }
        }

        public bool CanReportByCurrentDate {
            get {
                // Each Can* flag tests one bit of the report's ReportingPeriodOptions and is false
                // when no report is selected. For example, options Current|DateRange make the
                // current-date and date-range flags true and the start-date flag false.
                return SelectedReport == null ? false : 
                       ( SelectedReport.LocalizedReport.ReportingPeriodOptions &
                       ReportingPeriodOption.Current ) == ReportingPeriodOption.Current;
            }
        }

        public bool CanReportByStartDate {
            get {
                return SelectedReport == null ? false :
                       ( SelectedReport.LocalizedReport.ReportingPeriodOptions &
                       ReportingPeriodOption.Snapshot ) == ReportingPeriodOption.Snapshot;
            }
        }

        public bool CanReportByStartAndEndDates {
            get {
                return SelectedReport == null ? false :
                       ( SelectedReport.LocalizedReport.ReportingPeriodOptions &
                       ReportingPeriodOption.DateRange ) == ReportingPeriodOption.DateRange;

            }
        }

        public ReportingPeriodOption SelectedReportingPeriod {
            get {
                return _reportParameters.ReportingPeriod;
            }
            set {
                _reportParameters.ReportingPeriod = value;
                NotifyOfPropertyChange( () => SelectedReportingPeriod );
                // The period drives the three Is* helpers, the date fields and CanRunReport, so
                // all of them are re-announced.
                NotifyOfPropertyChange( () => IsReportingByCurrentDate );
                NotifyOfPropertyChange( () => IsReportingByStartDate );
                NotifyOfPropertyChange( () => IsReportingByStartAndEndDate );
                NotifyOfPropertyChange( () => StartDate );
                NotifyOfPropertyChange( () => EndDate );
                NotifyOfPropertyChange( () => CanRunReport );

            }
        }

        #region Helper Properties
        public bool IsReportingByCurrentDate {
            get {
                return SelectedReportingPeriod == ReportingPeriodOption.Current;
            }
            set {
                // Setting true selects this period. Setting false reassigns the current period, so
                // clearing one option never leaves no period chosen, though notifications still
                // fire.
                SelectedReportingPeriod = value ? ReportingPeriodOption.Current : SelectedReportingPeriod;
            }
        }

        public bool IsReportingByStartDate {
            get {
                return SelectedReportingPeriod == ReportingPeriodOption.Snapshot;
            }
            set {
                SelectedReportingPeriod = value ? ReportingPeriodOption.Snapshot : SelectedReportingPeriod;
            }
        }

        public bool IsReportingByStartAndEndDate {
            get {
                return SelectedReportingPeriod == ReportingPeriodOption.DateRange;
            }
            set {
                SelectedReportingPeriod = value ? ReportingPeriodOption.DateRange : SelectedReportingPeriod;
            }
        }

        public bool CanRunReport {
            get {
                var dateValid = true;
                // The current-date period needs no date, a snapshot needs a valid start date, and
                // a date range needs both dates valid. For example, a date range with a valid
                // start but an invalid end gives false.
                if( IsReportingByStartDate ) {
                    dateValid = StartDate.IsValid;
                }
                if( IsReportingByStartAndEndDate ) {
                    dateValid = StartDate.IsValid && EndDate.IsValid;
                }

                // This checks the selector's own SelectedLocation, not the location stored in the
                // parameters, and reading LocationSelector may create the selector.
                return SelectedReport != null && !LocationSelector.SelectedLocation.IsNull && dateValid;
            }
        }
        #endregion
        
        public LocalReport TargetReport {
            get {
                return _targetReport;
            }
            set {
                _targetReport = value;
                NotifyOfPropertyChange( () => TargetReport );
                // Every assignment, including null on shutdown, asks mediator subscribers to
                // refresh the task menu.
                Mediator.Instance.NotifySubscribers( MediatorMessages.RefreshTaskMenu, null );
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Needs a selected report and an assigned ReportViewer. This method does not render
        /// anything; it only titles the shell, disables print and export, and waits for the
        /// viewer's next rendering to complete.
        /// </summary>
        public void RunReport() {
            DisplayName = ReportRes.Report + _selectedReport.DisplayName;
            IsReportRendered = false;
            ReportViewer.RenderingComplete += ReportViewer_RenderingComplete;
        }
        

        /// <summary>
        /// The viewer is stored before preparing, so the later RunReport and export calls use the
        /// same viewer.
        /// </summary>
        public void PrepareSelectedReport(LocalReport targetReport, ReportViewer reportViewer) {
            ReportViewer = reportViewer;
            PrepareReport(targetReport, SelectedReport.LocalizedReport, ReportParameters);
        }

        /// <summary>
        /// Sets the drill-through value on the shell's parameters and prepares the selected
        /// report's DrillThroughReport. ReportViewer is left as it was.
        /// </summary>
        public void PrepareDrillThroughReport(LocalReport targetReport, string drillThroughParam) {
            ReportParameters rptParameters = ReportParameters;
            rptParameters.DrillThroughParam = drillThroughParam;
            PrepareReport(targetReport, SelectedReport.LocalizedReport.DrillThroughReport, rptParameters);
        }

        private void PrepareReport(LocalReport targetReport, ILocalizedReport sourceReport, ReportParameters parameters) {

            // Registers the reporting resources assembly as trusted in the current app domain
            // before the definition is loaded.
            targetReport.AddTrustedCodeModuleInCurrentAppDomain("PELVELIO.Reporting.Resources");

            // The parameters are given to the source report before its data source and localized
            // definition are read from it.
            sourceReport.Parameters = parameters;

            var reportParamList = new System.Collections.Generic.List<ReportParameter>();

            // Each key/value pair from the parameter list becomes one ReportParameter with the
            // same name.
            foreach( var param in parameters.GetParameterList() ) {
                reportParamList.Add( new ReportParameter( param.Key, param.Value ) );
            }

            var reportDataSource = new ReportDataSource( sourceReport.ReportDsName, sourceReport.ReportDS );

            // The definition is loaded first so that the data source and parameter values apply to
            // it. Assigning TargetReport last then triggers the task-menu refresh.
            targetReport.LoadReportDefinition( sourceReport.GetLocalizedReportDefinition() );
            targetReport.DataSources.Add( reportDataSource );
            targetReport.SetParameters( reportParamList );
            TargetReport = targetReport;
        }

        /// <summary>
        /// Print and export are allowed only while the current rendering has completed.
        /// </summary>
        private bool CanExportAndPrint() {
            return IsReportRendered;
        }

        private void Print() {
            ReportViewer.PrintDialog();
        }

        private void ExportToExcel() {
            var renderingExtensions = TargetReport.ListRenderingExtensions();
            // Enumerable.First throws InvalidOperationException if no rendering extension has
            // exactly this name. The PDF and Word exports use the same lookup.
            var excelExtension = renderingExtensions.First( x => x.Name == "Excel" );
            ReportViewer.ExportDialog( excelExtension );
        }

        private void ExportToPdf() {
            var renderingExtensions = TargetReport.ListRenderingExtensions();
            var pdfExtension = renderingExtensions.First( x => x.Name == "PDF" );
            ReportViewer.ExportDialog( pdfExtension );
        }

        private void ExportToWord() {
            var renderingExtensions = TargetReport.ListRenderingExtensions();
            var wordExtension = renderingExtensions.First( x => x.Name == "WORD" );
            ReportViewer.ExportDialog( wordExtension );
        }

        /// <summary>
        /// Order matters here. The level options must exist before the level is set, and the report
        /// must be selected before the period is chosen from its options.
        /// </summary>
        protected override void OnInitialize() {
            base.OnInitialize();

            DisplayName = ReportRes.Report + GlobalRes.New;
            InitializeGeographicLevelOptions();

            SelectedReport = Reports.Count == 0 ? null : Reports[0];
            // Starting at Cluster disposes any existing selector and sets the grouping through the
            // level setter's rule.
            SelectedGeographicLevel = _geographicLevelOptions.First( x => x == GeographyType.Cluster );
            // Picks the first supported period in the order current, snapshot, date range. For
            // example, a report offering Snapshot|DateRange starts on Snapshot. With no reports,
            // no period is set here.
            if( SelectedReport != null ) {
                if( CanReportByCurrentDate ){
                    SelectedReportingPeriod = ReportingPeriodOption.Current;
                } else if( CanReportByStartDate ) {
                    SelectedReportingPeriod = ReportingPeriodOption.Snapshot;
                } else {
                    SelectedReportingPeriod = ReportingPeriodOption.DateRange;
                }
            }
        }

        /// <summary>
        /// Tears down in this order: dispose the selector, clear TargetReport (which also refreshes
        /// the menu), then clean up the view if one was loaded.
        /// </summary>
        protected override void OnShutdown() {
            base.OnShutdown();

            if( _locationSelector != null ) {
                _locationSelector.Dispose();
                _locationSelector = null;
            }

            TargetReport = null;

            if( ReportShellView != null ) {
                ReportShellView.Cleanup();
            }
            
        }

        protected override void OnInitializeTaskMenu() {
            base.OnInitializeTaskMenu();

            // This section has an empty title and Visibility set to false, and its four items all
            // share the CanExportAndPrint gate.
            var reportsSection = new TaskMenuSection {
                Title = "",
                Visibility = false
            };

            reportsSection.MenuItems.Add(
                new TaskMenuItem {
                    Caption = ReportRes.PrintReport,
                    Action = Print,
                    CanExecute = CanExportAndPrint
                } );

            reportsSection.MenuItems.Add(
                new TaskMenuItem {
                    Caption = ReportRes.ExportReportToExcel,
                    Action = ExportToExcel,
                    CanExecute = CanExportAndPrint
                } );

            reportsSection.MenuItems.Add(
                new TaskMenuItem {
                    Caption = ReportRes.ExportReportToPDF,
                    Action = ExportToPdf,
                    CanExecute = CanExportAndPrint
                } );

            reportsSection.MenuItems.Add(
                new TaskMenuItem {
                    Caption = ReportRes.ExportReportToWord,
                    Action = ExportToWord,
                    CanExecute = CanExportAndPrint
                } );

            // Subclasses that call this base method before inserting their own section at index 0
            // end up with their section above this one.
            TaskMenuSections.Insert( 0, reportsSection );
        }

        public override void ViewLoaded(object view, object context) {
            // The cast throws InvalidCastException if the view is not a ReportShellView.
            ReportShellView = (ReportShellView) view;            
            base.ViewLoaded(view, context);
        }

        /// <summary>
        /// The options are listed lowest to highest level, and GeographicGroupingOptions keeps this
        /// order.
        /// </summary>
        private void InitializeGeographicLevelOptions() {
            _geographicLevelOptions = new ObservableCollection<GeographyType>(
                new[] { GeographyType.Locality, GeographyType.Cluster, GeographyType.Region, GeographyType.NationalCommunity } );
        }

        private void LocationSelector_LocationSelected(object sender, LocationSelectorEventArgs e) {
            // Stores the chosen location for the report, then re-announces CanRunReport, which
            // checks the selector's selection.
            _reportParameters.Location = e.TargetLocation;

            NotifyOfPropertyChange( () => CanRunReport );

        }

        private void ReportViewer_RenderingComplete(object sender, EventArgs e) {
            // The handler unsubscribes itself, so each RunReport call enables print and export
            // after exactly one completed rendering, and the menu refresh lets the items re-check
            // their gate.
            IsReportRendered = true;
            ReportViewer.RenderingComplete -= ReportViewer_RenderingComplete;
            Mediator.Instance.NotifySubscribers(MediatorMessages.RefreshTaskMenu, null);
        }

        #endregion

    }
}
