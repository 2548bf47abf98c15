/*
 * Opens one report form filled with a few sample rows, so the form can be run without its usual
 * caller. Main reads the report name and the version from the command line. Open picks the form
 * and builds its rows through Table, which pads every row to the width that report reads.
 * Application.Run then keeps the process alive until that form closes.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using RALNEBEXReports;

namespace ReportExample
{
    /// <summary>
    /// Plays the calling program: ReportExample.exe [basket|limits|surveillance|surveillance-view] [version]
    /// builds a few rows for that report, sets Form1.nVerNo to the version (9 unless given) and opens the form.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            // With no arguments the basket report opens. A name that matches no case in Open also
            // falls through to the basket form.
            string report = args.Length > 0 ? args[0] : "basket";
            // This runs before Open constructs any form. A second argument that is not a whole
            // number makes int.Parse throw FormatException, and no window opens.
            Form1.nVerNo = args.Length > 1 ? int.Parse(args[1]) : 9;
            Application.Run(Open(report));
        }

        private static Form Open(string report)
        {
            switch (report)
            {
                case "limits":
                    // The width 39 matches the export's reads from dr[0] to dr[38]. Each sample
                    // row gives 18 cells, and Table fills cells 18 to 38 with "0", so those value
                    // columns export as "0.00".
                    return new AuditQauntityAndValueFrm(Table(39,
                        new[] { "14-12-2026", "Insert", "U001", "G1", "NSE-FUT", "Limits1", "Margin", "FUTIDX", "35001", "NIFTY", "", "25-12-2026", "-1", "XX", "100", "100", "2500000", "2500000" },
                        new[] { "14-12-2026", "Update", "U002", "G1", "NSEL Spot", "Limits2", "Delivery", "OPTSTK", "1594", "INFY", "EQ", "25-12-2026", "190000", "CE", "50", "50", "-1", "" }), "select");
                case "surveillance":
                case "surveillance-view":
                    // Both surveillance names share one 61-column table. Only the argument
                    // differs: the plain name passes the table with a query string, and the
                    // "-view" name passes the table's DefaultView.
                    DataTable surveillance = Table(61,
                        new[] { "14-12-2026", "Insert", "admin", "U001", "G1", "-9", "", "", "", "", "", "", "2", "1", "0", "1,2" },
                        new[] { "14-12-2026", "Update", "admin", "U002", "G2", "1594", "INFY", "EQ", "", "", "", "", "131070", "0", "1", "3" });
                    if (report == "surveillance")
                        return new AuditSurvFrm(surveillance, "select");
                    return new AuditSurvFrm(surveillance.DefaultView);
                default:
                    // Both rows give all 26 cells, so Table adds no padding here.
                    return new AuditProductwiseSBFrm(Table(26,
                        new[] { "14-12-2026", "Insert", "Basket1", "NSE-EQ", "INFY", "EQ", "1594", "20", "1", "1", "0", "0", "1", "0", "1", "", "0", "0", "0", "0", "0", "0", "10", "G1", "admin", "1765670400" },
                        new[] { "14-12-2026", "Update", "Basket1", "NSE-FO", "NIFTY", "", "35001", "15", "1", "0", "1", "1", "0", "0", "3", "FUT", "5", "5", "0", "0", "0", "0", "0", "G1", "admin", "0" }), "select");
            }
        }

        /// <summary>A table of the given width; cells a row does not give are "0".</summary>
        private static DataTable Table(int columns, params string[][] rows)
        {
            var table = new DataTable("rows");
            for (int i = 0; i < columns; i++)
                table.Columns.Add("Column" + i);
            foreach (string[] row in rows)
                table.Rows.Add(row.Concat(Enumerable.Repeat("0", columns - row.Length)).ToArray());
            return table;
        }
    }
}
