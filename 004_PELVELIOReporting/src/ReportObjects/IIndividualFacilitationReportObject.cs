/*
 * Read-only contract for one person's row in the individual facilitation report, on top of
 * IReportObject: location from national community down to locality, name, age, a nullable Bahai
 * flag, and one int per level of three sequences, six CC, nine JYG and eight SC.
 */
using System;
using PELVELIO.Domain.Models;

namespace PELVELIO.Reporting.ReportObjects
{
    /// <summary>
    /// The Individual Facilitation Report properties
    /// </summary>
    public interface IIndividualFacilitationReportObject : IReportObject
    {
        string NationalCommunity { get; }
        string Region { get; }
        string Cluster { get; }
        string Locality { get; }
        String Name { get; }
        int Age { get; }
        /// <summary>
        /// Nullable, so a third state besides true and false can reach the report.
        /// </summary>
        bool? IsBahai { get; }
        /// <summary>
        /// The level values are ints rather than bools, so this contract sets no range on them;
        /// what each number means is up to the implementing class.
        /// </summary>
        int HasCCLevel1 { get; }
        int HasCCLevel2 { get; }
        int HasCCLevel3 { get; }
        int HasCCLevel4 { get; }
        int HasCCLevel5 { get; }
        int HasCCLevel6 { get; }
        int HasJYGLevel1 { get; }
        int HasJYGLevel2 { get; }
        int HasJYGLevel3 { get; }
        int HasJYGLevel4 { get; }
        int HasJYGLevel5 { get; }
        int HasJYGLevel6 { get; }
        int HasJYGLevel7 { get; }
        int HasJYGLevel8 { get; }
        int HasJYGLevel9 { get; }
        int HasSCLevel1 { get; }
        int HasSCLevel2 { get; }
        int HasSCLevel3 { get; }
        int HasSCLevel4 { get; }
        int HasSCLevel5 { get; }
        int HasSCLevel6 { get; }
        int HasSCLevel7 { get; }
        int HasSCLevel8 { get; }
    }
}
