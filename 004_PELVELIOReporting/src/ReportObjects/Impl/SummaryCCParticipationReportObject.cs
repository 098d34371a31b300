/*
 * Reports one locality's participant count for each children's class grade. Each grade property is
 * passed to the inherited level lookup, so grade N is read as level N. The class keeps no state of
 * its own, and every count comes from the base object set up in the constructor.
 */
namespace PELVELIO.Reporting.ReportObjects.Impl {
    using Domain.Models;

    public class SummaryCCParticipationReportObject : SummaryActivityParticipationReportObject,
        ISummaryCCParticipationReportObject {

        /// <summary>
        /// Passes the locality and report parameters on unchanged, so the base object decides what
        /// the counts cover.
        /// </summary>
        public SummaryCCParticipationReportObject(Locality locality, ReportParameters parameters)
            : base(locality, parameters) {}

        #region ISummaryCCParticipationReportObject Members

        /// <summary>
        /// The getter repeats the lookup on every read, and the levels start at 1 to match the
        /// grade number.
        /// </summary>
        public int NumParticipantsGrade1 {
            get { return GetParticipationCountByLevel(1); }
        }

        public int NumParticipantsGrade2 {
            get { return GetParticipationCountByLevel(2); }
        }

        public int NumParticipantsGrade3 {
            get { return GetParticipationCountByLevel(3); }
        }

        public int NumParticipantsGrade4 {
            get { return GetParticipationCountByLevel(4); }
        }

        public int NumParticipantsGrade5 {
            get { return GetParticipationCountByLevel(5); }
        }

        public int NumParticipantsGrade6 {
            get { return GetParticipationCountByLevel(6); }
        }

        #endregion
    }
}
