/*
 * Reads headerless CSV, from a file or from a string, into an untyped DataTable. Columns are named
 * "0", "1" and so on by position, and every cell is a string.
 */
using System.Data;
using System.IO;
using LumenWorks.Framework.IO.Csv;

namespace PELVELIO.Domain.Import
{
    public class CsvToDataTable
    {
        public static DataTable Load(string filePath)
        {
            // CachedCsvReader with false for its second argument treats the first line as data,
            // not as column headers.
            using(
                var csvReader = new CachedCsvReader(new StreamReader(filePath), false)
                )
            {
                return MapCsvToTable(csvReader);
            }
            
        }

        public static DataTable LoadString(string csv)
        {
            var csvReader = new CsvReader(new StringReader(csv), false);
            return MapCsvToTable(csvReader);
        }

        private static DataTable MapCsvToTable(CsvReader csvReader)
        {
            var dt = new DataTable();
            // Naming columns by index lets the mappers read fields as row[0], row[1] and so on,
            // matching their position in the file.
            for (int i = 0; i < csvReader.FieldCount; i++)
            {
                dt.Columns.Add(i.ToString());
            }

            foreach (var rowContent in csvReader)
            {
                var dataRow = dt.NewRow();
                for (int i = 0; i < rowContent.Length; i++)
                {
                    // Cells past the end of a short row stay DBNull.
                    dataRow[i] = rowContent[i];
                }
                dt.Rows.Add(dataRow);
            }

            return dt;
        }
    }
}
