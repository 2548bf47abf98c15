// Plain stand-in for the Crystal Reports viewer control: it shows the rows bound to its
// report's first table in a read-only grid, and nothing more.
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;

namespace CrystalDecisions.Windows.Forms
{
    public class CrystalReportViewer : UserControl
    {
        private readonly DataGridView grid = new DataGridView
        {
            Dock = DockStyle.Fill,
            ReadOnly = true,
            AllowUserToAddRows = false,
            AllowUserToDeleteRows = false,
        };

        public CrystalReportViewer()
        {
            Controls.Add(grid);
        }

        public int ActiveViewIndex { get; set; }

        public bool DisplayGroupTree { get; set; }

        public object ReportSource { get; set; }

        /// <summary>The rows are bound when the control is first shown, after the caller has bound them to the report.</summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            ReportClass report = ReportSource as ReportClass;
            if (report != null && report.Database.Tables.Count > 0)
                grid.DataSource = report.Database.Tables[0].DataSource;
        }
    }
}
