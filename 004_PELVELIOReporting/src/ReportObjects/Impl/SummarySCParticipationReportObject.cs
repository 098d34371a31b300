/*
 * Exposes one locality's participant count for each of eight study circle books, passing each book
 * number as a level to the inherited lookup. The constructor hands the locality and parameters to
 * the base object, which holds all the state these getters read.
 */
namespace PELVELIO.Reporting.ReportObjects.Impl {
    using Domain.Models;

    public class SummarySCParticipationReportObject : SummaryActivityParticipationReportObject,
        ISummarySCParticipationReportObject {

        public SummarySCParticipationReportObject(Locality locality, ReportParameters parameters)
            : base(locality, parameters) {}

        #region ISummarySCParticipationReportObject Members

        /// <summary>
        /// Book N maps to level N, counting from 1, and the getter repeats the lookup on every read
        /// instead of storing a value here.
        /// </summary>
        public int NumParticipantsBook1 {
            get { return GetParticipationCountByLevel(1); }
        }

        public int NumParticipantsBook2 {
            get { return GetParticipationCountByLevel(2); }
        }

        public int NumParticipantsBook3 {
            get { return GetParticipationCountByLevel(3); }
        }

        public int NumParticipantsBook4 {
            get { return GetParticipationCountByLevel(4); }
        }

        public int NumParticipantsBook5 {
            get { return GetParticipationCountByLevel(5); }
        }

        public int NumParticipantsBook6 {
            get { return GetParticipationCountByLevel(6); }
        }

        public int NumParticipantsBook7 {
            get { return GetParticipationCountByLevel(7); }
        }

        /// <summary>
        /// Only levels 1 through 8 are exposed, so no count above level 8 appears in this report.
        /// </summary>
        public int NumParticipantsBook8 {
            get { return GetParticipationCountByLevel(8); }
        }

        #endregion
    }
}
