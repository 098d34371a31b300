/*
 * Exposes one locality's participant count for each of ten junior youth group books. Each book
 * number is passed as a level to the inherited lookup. All state lives in the base object built by
 * the constructor. The getters name no activity kind, so they pass the same level numbers as the
 * study circle object, and only the class type tells the two apart.
 */
namespace PELVELIO.Reporting.ReportObjects.Impl {
    using Domain.Models;

    public class SummaryJYGParticipationReportObject : SummaryActivityParticipationReportObject,
        ISummaryJYGParticipationReportObject {

        public SummaryJYGParticipationReportObject(Locality locality, ReportParameters parameters)
            : base(locality, parameters) {}

        #region ISummaryJYGParticipationReportObject Members

        /// <summary>
        /// Book N maps to level N, counting from 1, and every read repeats the lookup.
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

        public int NumParticipantsBook8 {
            get { return GetParticipationCountByLevel(8); }
        }

        public int NumParticipantsBook9 {
            get { return GetParticipationCountByLevel(9); }
        }

        /// <summary>
        /// Level 10 is the highest level this object asks for.
        /// </summary>
        public int NumParticipantsBook10 {
            get { return GetParticipationCountByLevel(10); }
        }

        #endregion
    }
}
