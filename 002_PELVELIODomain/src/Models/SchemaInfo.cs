/*
 * Reads and writes the single schema_info row, whose Version is also its primary key and which
 * carries the RebuildIndex flag. Each helper takes the first row FindAll returns, so an empty
 * table makes it throw.
 */
using System;
using Castle.ActiveRecord;

namespace PELVELIO.Domain.Models
{
    [ActiveRecord("schema_info")]
    public class SchemaInfo : PELVELIOActiveRecordBase
    {
        [PrimaryKey]
        [Property]
        public int Version { get; set; }

        [Property]
        public bool RebuildIndex { get; set; }

        public static int GetVersion()
        {
            return ActiveRecordBase<SchemaInfo>.FindAll()[0].Version;
        }

        public static bool GetRebuildIndex()
        {
            return ActiveRecordBase<SchemaInfo>.FindAll()[0].RebuildIndex;
        }

        public static void SetRebuildIndex(bool value)
        {
            // The scope keeps the load and the save in one session.
            using (new SessionScope())
            {
                var info = ActiveRecordBase<SchemaInfo>.FindAll()[0];
                info.RebuildIndex = value;
                info.Save();
            }
        }
    }
}
