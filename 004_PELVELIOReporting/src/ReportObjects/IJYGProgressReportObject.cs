/*
 * Read-only row for the junior youth group progress report, one participant per row: the group's
 * location, animator and dates, the participant's age and gender, a nullable enrollment flag, and
 * an int for each of nine books.
 */
using System;
using PELVELIO.Domain.Models;

namespace PELVELIO.Reporting.ReportObjects
{
    /// <summary>
    /// The Junior Youth Group Progress Report
    /// </summary>
    public interface IJYGProgressReportObject : IReportObject
    {
        string NationalCommunity { get; }
        string Region { get; }
        string Cluster { get; }
        string Locality { get; }
        String Animator { get; }
        DateTime? StartDate { get; }
        /// <summary>
        /// Nullable, so a group with no end date can still be reported.
        /// </summary>
        DateTime? EndDate { get;  }
        string Participant { get; }
        int Age { get; }
        String Gender { get; }
        bool? Enrolled { get; } 
        int HasBook1 { get;  }
        int HasBook2 { get;  }
        int HasBook3 { get;  }
        int HasBook4 { get;  }
        int HasBook5 { get;  }
        int HasBook6 { get;  }
        int HasBook7 { get;  }
        int HasBook8 { get;  }
        int HasBook9 { get;  }  
    }
}
