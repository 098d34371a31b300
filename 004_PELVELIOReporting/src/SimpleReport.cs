/*
 * Builds the report's data set from OriginalDataSource. It finds the first non-interface-equal
 * type assignable to ReportObjectType in that interface's assembly and constructs one report
 * object per source item, passing the item and Parameters. Subclasses set ReportObjectType and
 * override OriginalDataSource.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Castle.ActiveRecord;
using PELVELIO.Reporting.ReportObjects;

namespace PELVELIO.Reporting
{
    public class SimpleReport<TA> : LocalizedReport, ISimpleReport<TA>
    {
        public virtual IEnumerable<TA> OriginalDataSource
        {
            get { return null; }
        }

        public Type ReportObjectType { get; set; }

        public override object ReportDS
        {
            get
            {
                IEnumerable<TA> orgDS = OriginalDataSource;
                if (orgDS == null || ReportObjectType == null)
                {
                    return null;
                }

                // The interface itself is excluded. First throws when no other type in the
                // assembly is assignable to it.
                IEnumerable<Type> implementations = ReportObjectType.Assembly.GetTypes()
                    .Where(type => ReportObjectType.IsAssignableFrom(type) && ReportObjectType != type);

                //for simplicity - lets assume there is just one implementation
                Type implementation = implementations.First();

                List<IReportObject> reportObjects = new List<IReportObject>();
                IReportObject reportObject;

                // Enumerating the source and building the rows run inside one SessionScope, so
                // queries in OriginalDataSource and in the report object constructors share it.
                using (new SessionScope())
                {
                    foreach (TA obj in orgDS)
                    {
                        reportObject = Activator.CreateInstance(implementation, new object[] { obj, Parameters }) as IReportObject;
                        reportObjects.Add(reportObject);
                    }
                }

                return reportObjects;
            }
        }

        public override string ReportDsName
        {
            // Dots become underscores, so a type named A.B.IRow gives A_B_IRow.
            get { return ReportObjectType.FullName.Replace('.', '_'); }
        }
    }
}
