using System.Windows.Forms;

namespace RALNEBEXReports
{
    public class Form1 : Form
    {
        /// <summary>The version number the calling program sets before it opens a report.</summary>
        public static int nVerNo;
    }
}
