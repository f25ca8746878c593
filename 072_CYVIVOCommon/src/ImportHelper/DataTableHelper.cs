/*
 * Builds a standalone DataTable from separate DataRows, cloning the schema of the first row's
 * table; null or empty input gives an empty table with no columns.
 */
using System.Data;
using System.Linq;

namespace CYVIVO.Common.ImportHelper
{
    public class DataTableHelper
    {
        public static DataTable DataRowsToDataTable(DataRow[] dataRows)
        {
            if (dataRows == null || dataRows.Count() == 0)
            {
                return new DataTable();
            }
            DataTable dataTable = dataRows[0].Table.Clone();
            dataRows.ForEach(p =>
            {
                // Only the values in ItemArray are copied, so each row must fit the first row's
                // column layout.
                dataTable.Rows.Add(p.ItemArray);
            });

            return dataTable;
        }
    }
}
