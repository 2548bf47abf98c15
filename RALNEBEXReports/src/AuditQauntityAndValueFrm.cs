/*
 * Shows limit-template audit rows in a report and can export the same rows to a tab, comma or pipe
 * separated file. The data constructor binds the DataTable to the report and keeps a reference in
 * DtTemp, which btnExport_Click later reads row by row. The export builds each line from 39 cells
 * in fixed order. It blanks some cells based on earlier cells of the same row and rescales value
 * columns through GetValueDividedByHundred. GetProductType and GetExchange turn numeric codes into
 * display names by exact string match.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Globalization;

namespace RALNEBEXReports
{
    public partial class AuditQauntityAndValueFrm : Form
    {
        
        /// <summary>
        /// Holds the query string passed to the data constructor. It stays "" when the
        /// parameterless constructor is used.
        /// </summary>
        string m_RptFinalQuery = "";
        /// <summary>
        /// This is the table the export reads. It stays null after the parameterless constructor,
        /// and then DtTemp.Select() throws inside the export's try, so the error message appears
        /// after only the header was written.
        /// </summary>
        private DataTable DtTemp = null;

        /// <summary>
        /// Builds the form with no data bound and leaves DtTemp null.
        /// </summary>
        public AuditQauntityAndValueFrm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Binds the audit rows to the report and keeps the same table for export. The table name
        /// must match a table defined in the report.
        /// </summary>
        public AuditQauntityAndValueFrm(DataTable LimitTemplateTable,string query)
        {
            InitializeComponent();

            AuditQVL1.Database.Tables["tbl_AuditLimitTemplateView"].SetDataSource(LimitTemplateTable);
            // This keeps a reference, not a copy. Rows added or changed in the caller's table
            // after construction appear in a later export.
            this.DtTemp = LimitTemplateTable;
            this.m_RptFinalQuery = query;
        }

        /// <summary>
        /// Asks for a target file, writes a header for the chosen separator, then writes one line
        /// per row of DtTemp. A failure to open the file, or a failure on any row, shows a message
        /// box and ends the export. The success message appears only when every row was written.
        /// </summary>
        private void btnExport_Click(object sender, EventArgs e)
        {
            SaveFileDialog oSaveFileDialog = new SaveFileDialog();
            oSaveFileDialog.Title = "Export Report";
            oSaveFileDialog.InitialDirectory = @"c:\";
            // The order of these three filters fixes the FilterIndex values 1, 2 and 3 tested
            // below. Reordering them changes which separator each choice writes.
            oSaveFileDialog.Filter = "Tab-seperated Text(*.ttx)|*.ttx|Comma Separated Values(*.csv)|*.csv|Pipe Separated Values(*.txt)|*.txt";
            oSaveFileDialog.FilterIndex = 0;
            // This puts the process's current directory back after the dialog closes, so later
            // relative paths are unaffected by the folder the user browsed to.
            oSaveFileDialog.RestoreDirectory = true;

            if (oSaveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                StreamWriter writer = null;
                try
                {
                    // FileMode.Create truncates an existing file. FileShare.ReadWrite lets other
                    // programs open it while the export runs.
                    FileStream fs = new FileStream(oSaveFileDialog.FileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                    // StreamWriter over a stream writes UTF-8 without a byte-order mark.
                    writer = new StreamWriter(fs);
                }
                catch(Exception ex)
                {
                    // Examples are a locked file, a read-only folder or missing rights. The
                    // system's message is shown and the method returns before any header is
                    // written.
                    MessageBox.Show(ex.Message);
                    return;
                }

                if (writer == null)
                    return;

                // Each line reaches the file as it is written, so rows written before a failing
                // row stay in the file.
                writer.AutoFlush = true;

                string strheader = "";
                // strLine holds the separator and is put before every field except the first, so a
                // line has 38 separators for 39 fields.
                string strLine = "";

                // After the dialog closes, FilterIndex is 1-based: 1 tab, 2 comma, 3 pipe. Each
                // header names 39 columns, and they must line up in order with dr[0] to dr[38]
                // below.
                if (oSaveFileDialog.FilterIndex == 1)
                {
                    strheader = "Date\tOperation\tUser Id\tGroup Id\tExchange\tTemplate Name\tProduct Type\tInstrument Name\tScrip Code\tSymbol\tSeries/Group\tExpiry\tStrike Price\tOption Type\tGross Buy Quantity - Daily\tGross Sell Quantity - Daily\tGross Buy Value - Daily\tGross Sell Value - Daily\tNet Quantity - Daily\tNet Lot - Daily\tNet Buy Value - Daily\tNet Sell Value - Daily\tTurnover - Daily\tGross Buy Quantity - Expiry\tGross Sell Quantity - Expiry\tGross Buy Value - Expiry\tGross Sell Value - Expiry\tNet Quantity - Expiry\tNet Lot - Expiry\tNet Buy Value - Expiry\tNet Sell Value - Expiry\tTurnover - Expiry\tMax Single Order Value\tMax Single Order Qty\tMinimum Single Order Value\tMinimum Single Order Qty\tPending Order Value\tPending Buy Order Value\tPending Sell Order Value";
                    writer.WriteLine(strheader);
                    strLine = "\t";
                }
                else if (oSaveFileDialog.FilterIndex == 2)
                {
                    strheader = "Date,Operation,User Id,Group Id,Exchange,Template Name,Product Type,Instrument Name,Scrip Code,Symbol,Series/Group,Expiry,Strike Price,Option Type,Gross Buy Quantity - Daily,Gross Sell Quantity - Daily,Gross Buy Value - Daily,Gross Sell Value - Daily,Net Quantity - Daily,Net Lot - Daily,Net Buy Value - Daily,Net Sell Value - Daily,Turnover - Daily,Gross Buy Quantity - Expiry,Gross Sell Quantity - Expiry,Gross Buy Value - Expiry,Gross Sell Value - Expiry,Net Quantity - Expiry,Net Lot - Expiry,Net Buy Value - Expiry,Net Sell Value - Expiry,Turnover - Expiry,Max Single Order Value,Max Single Order Qty,Minimum Single Order Value,Minimum Single Order Qty,Pending Order Value,Pending Buy Order Value,Pending Sell Order Value";
                    writer.WriteLine(strheader);
                    strLine = ",";
                }
                else if (oSaveFileDialog.FilterIndex == 3)
                {
                    strheader = "Date|Operation|User Id|Group Id|Exchange|Template Name|Product Type|Instrument Name|Scrip Code|Symbol|Series/Group|Expiry|Strike Price|Option Type|Gross Buy Quantity - Daily|Gross Sell Quantity - Daily|Gross Buy Value - Daily|Gross Sell Value - Daily|Net Quantity - Daily|Net Lot - Daily|Net Buy Value - Daily|Net Sell Value - Daily|Turnover - Daily|Gross Buy Quantity - Expiry|Gross Sell Quantity - Expiry|Gross Buy Value - Expiry|Gross Sell Value - Expiry|Net Quantity - Expiry|Net Lot - Expiry|Net Buy Value - Expiry|Net Sell Value - Expiry|Turnover - Expiry|Max Single Order Value|Max Single Order Qty|Minimum Single Order Value|Minimum Single Order Qty|Pending Order Value|Pending Buy Order Value|Pending Sell Order Value";
                    writer.WriteLine(strheader);
                    strLine = "|";
                }

                
               
                // One builder is reused for all rows. It is emptied after each WriteLine, and
                // nothing from a row that failed part-way is ever written.
                StringBuilder sb = new StringBuilder();

                // These carry the current row's Exchange and Instrument Name forward to the Expiry
                // and Option Type columns. Each row sets both before they are read.
                string strExchange = "";
                string strInstrument = "";

                try
                {
                    // Select() with no filter returns every row. An empty table gives a file with
                    // only the header.
                    DataRow[] rows = DtTemp.Select();

                    // Lines follow the order Select() returns, one line per row.
                    for (int i = 0; i < rows.Length; i++)
                    {
                        DataRow dr = rows[i];
                        string strValue = "";

                        // Each cell loses leading and trailing spaces and colons, then any other
                        // surrounding whitespace. For example, ": ABC :" becomes "ABC". A DBNull
                        // cell gives "".
                        sb.Append(dr[0].ToString().Trim(new Char[] { ' ', ':' }).Trim());
                        sb.Append(strLine + dr[1].ToString().Trim(new Char[] { ' ', ':' }).Trim());
                        sb.Append(strLine + dr[2].ToString().Trim(new Char[] { ' ', ':' }).Trim());
                        sb.Append(strLine + dr[3].ToString().Trim(new Char[] { ' ', ':' }).Trim());

                        strValue = dr[4].ToString().Trim(new Char[] { ' ', ':' }).Trim();
                        // Kept for the Expiry rule at cell 11. It must be set here, before cell 11
                        // is read.
                        strExchange = strValue;
                        sb.Append(strLine + strValue);
                        sb.Append(strLine + dr[5].ToString().Trim(new Char[] { ' ', ':' }).Trim());
                        sb.Append(strLine + dr[6].ToString().Trim(new Char[] { ' ', ':' }).Trim());

                        strValue = "";
                        strValue = dr[7].ToString().Trim(new Char[] { ' ', ':' }).Trim();
                        // Kept for the Option Type rule at cell 13. The trimmed value is what
                        // StartsWith tests.
                        strInstrument = strValue;
                        sb.Append(strLine + strValue);
                        sb.Append(strLine + dr[8].ToString().Trim(new Char[] { ' ', ':' }).Trim());
                        sb.Append(strLine + dr[9].ToString().Trim(new Char[] { ' ', ':' }).Trim());

                        strValue = "";
                        // Series/Group passes through as trimmed text. An empty cell gives an
                        // empty field, but its separator is still written.
                        strValue = dr[10].ToString().Trim(new Char[] { ' ', ':' }).Trim();
                        sb.Append(strLine + strValue);

                        strValue = "";
                        // In the example program's limits rows, the row with Exchange "NSEL Spot"
                        // writes an empty Expiry field, while the other row writes its expiry.
                        strValue = dr[11].ToString().Trim(new Char[] { ' ', ':' }).Trim();
                        // Expiry is left blank when the Exchange text is exactly "NSEL Spot", a
                        // spot market. Every other exchange gets its expiry; the column count
                        // stays the same on every line.
                        sb.Append(strLine + (strExchange == "NSEL Spot" ? "" : strValue));

                        strValue = "";
                        // With the example rows, "-1" prints "-1" and "190000" prints "1900.00".
                        strValue = dr[12].ToString().Trim(new Char[] { ' ', ':' }).Trim();
                        // Strike Price is stored in hundredths, so "12550" prints "125.50". Empty
                        // and "-1" pass through unchanged, as in the value columns below.
                        sb.Append(strLine + ((strValue != null && strValue != "" && strValue != "-1") ? GetValueDividedByHundred(strValue) : strValue));

                        strValue = "";
                        // Traced on the example rows, Instrument "FUTIDX" starts with "FUT", so
                        // its "XX" is dropped. "OPTSTK" does not, so "CE" is written. The test is
                        // case-sensitive, so "fut..." keeps its option type.
                        strValue = dr[13].ToString().Trim(new Char[] { ' ', ':' }).Trim();
                        // Option Type is left blank when Instrument Name starts with "FUT". An
                        // instrument that is null, empty or "-1" keeps the stored value.
                        sb.Append(strLine + (((strInstrument != null && strInstrument != "" && strInstrument != "-1") && strInstrument.StartsWith("FUT")) ? "" : strValue));


                        // Quantity and lot columns are written as stored. Only value columns are
                        // divided by 100.
                        sb.Append(strLine + dr[14].ToString().Trim(new Char[] { ' ', ':' }).Trim());
                        // Gross Buy and Gross Sell Quantity for the day, cells 14 and 15, are
                        // written as stored. In the example rows "100" stays "100".
                        sb.Append(strLine + dr[15].ToString().Trim(new Char[] { ' ', ':' }).Trim());

                        strValue = "";
                        strValue = dr[16].ToString().Trim(new Char[] { ' ', ':' }).Trim();
                        // Value columns are stored in hundredths. Empty and "-1" pass through
                        // unchanged, so a "-1" marker is not printed as "-0.01". Anything else is
                        // divided: "250000" prints "2500.00".
                        sb.Append(strLine + ((strValue != null && strValue != "" && strValue != "-1") ? GetValueDividedByHundred(strValue) : strValue));

                        strValue = "";
                        // Gross Sell Value follows the same rule as cell 16. In the example rows,
                        // "" stays an empty field and "2500000" becomes "25000.00".
                        strValue = dr[17].ToString().Trim(new Char[] { ' ', ':' }).Trim();
                        sb.Append(strLine + ((strValue != null && strValue != "" && strValue != "-1") ? GetValueDividedByHundred(strValue) : strValue));

                        // Net Quantity and Net Lot for the day, cells 18 and 19, are counts and
                        // are not scaled.
                        sb.Append(strLine + dr[18].ToString().Trim(new Char[] { ' ', ':' }).Trim());
                        sb.Append(strLine + dr[19].ToString().Trim(new Char[] { ' ', ':' }).Trim());

                        strValue = "";
                        // Cells 20 to 22 are Net Buy Value, Net Sell Value and Turnover for the
                        // day, all scaled. A padded "0" prints "0.00".
                        strValue = dr[20].ToString().Trim(new Char[] { ' ', ':' }).Trim();
                        sb.Append(strLine + ((strValue != null && strValue != "" && strValue != "-1") ? GetValueDividedByHundred(strValue) : strValue));

                        strValue = "";
                        strValue = dr[21].ToString().Trim(new Char[] { ' ', ':' }).Trim();
                        sb.Append(strLine + ((strValue != null && strValue != "" && strValue != "-1") ? GetValueDividedByHundred(strValue) : strValue));

                        strValue = "";
                        strValue = dr[22].ToString().Trim(new Char[] { ' ', ':' }).Trim();
                        sb.Append(strLine + ((strValue != null && strValue != "" && strValue != "-1") ? GetValueDividedByHundred(strValue) : strValue));

                        // Cells 23 to 31 repeat the daily layout of cells 14 to 22 for the expiry
                        // period. They go in the same order: two quantities as stored, two values
                        // scaled, net quantity and lot as stored, then three values scaled.
                        sb.Append(strLine + dr[23].ToString().Trim(new Char[] { ' ', ':' }).Trim());
                        sb.Append(strLine + dr[24].ToString().Trim(new Char[] { ' ', ':' }).Trim());

                        strValue = "";
                        strValue = dr[25].ToString().Trim(new Char[] { ' ', ':' }).Trim();
                        sb.Append(strLine + ((strValue != null && strValue != "" && strValue != "-1") ? GetValueDividedByHundred(strValue) : strValue));

                        strValue = "";
                        strValue = dr[26].ToString().Trim(new Char[] { ' ', ':' }).Trim();
                        sb.Append(strLine + ((strValue != null && strValue != "" && strValue != "-1") ? GetValueDividedByHundred(strValue) : strValue));

                        sb.Append(strLine + dr[27].ToString().Trim(new Char[] { ' ', ':' }).Trim());
                        sb.Append(strLine + dr[28].ToString().Trim(new Char[] { ' ', ':' }).Trim());

                        strValue = "";
                        strValue = dr[29].ToString().Trim(new Char[] { ' ', ':' }).Trim();
                        sb.Append(strLine + ((strValue != null && strValue != "" && strValue != "-1") ? GetValueDividedByHundred(strValue) : strValue));

                        strValue = "";
                        strValue = dr[30].ToString().Trim(new Char[] { ' ', ':' }).Trim();
                        sb.Append(strLine + ((strValue != null && strValue != "" && strValue != "-1") ? GetValueDividedByHundred(strValue) : strValue));

                        strValue = "";
                        strValue = dr[31].ToString().Trim(new Char[] { ' ', ':' }).Trim();
                        sb.Append(strLine + ((strValue != null && strValue != "" && strValue != "-1") ? GetValueDividedByHundred(strValue) : strValue));

                        strValue = "";
                        strValue = dr[32].ToString().Trim(new Char[] { ' ', ':' }).Trim();
                        // Column 32 is Max Single Order Value and 33 is its quantity, so only 32
                        // is scaled. Columns 34 and 35 split the same way.
                        sb.Append(strLine + ((strValue != null && strValue != "" && strValue != "-1") ? GetValueDividedByHundred(strValue) : strValue));

                        sb.Append(strLine + dr[33].ToString().Trim(new Char[] { ' ', ':' }).Trim());
                        strValue = "";
                        strValue = dr[34].ToString().Trim(new Char[] { ' ', ':' }).Trim();
                        sb.Append(strLine + ((strValue != null && strValue != "" && strValue != "-1") ? GetValueDividedByHundred(strValue) : strValue));
                        // Minimum Single Order Qty, cell 35, is written as stored, like cell 33.
                        sb.Append(strLine + dr[35].ToString().Trim(new Char[] { ' ', ':' }).Trim());

                        strValue = "";
                        // Cells 36 to 38 are the pending order values, and all three are scaled.
                        strValue = dr[36].ToString().Trim(new Char[] { ' ', ':' }).Trim();
                        sb.Append(strLine + ((strValue != null && strValue != "" && strValue != "-1") ? GetValueDividedByHundred(strValue) : strValue));

                        strValue = "";
                        strValue = dr[37].ToString().Trim(new Char[] { ' ', ':' }).Trim();
                        sb.Append(strLine + ((strValue != null && strValue != "" && strValue != "-1") ? GetValueDividedByHundred(strValue) : strValue));

                        strValue = "";
                        strValue = dr[38].ToString().Trim(new Char[] { ' ', ':' }).Trim();
                        sb.Append(strLine + ((strValue != null && strValue != "" && strValue != "-1") ? GetValueDividedByHundred(strValue) : strValue));

                        // Clearing the builder keeps each written line to exactly one row.
                        writer.WriteLine(sb.ToString());
                        sb.Length = 0;
                    }
                }
                catch (Exception ex)
                {
                    // Closing and returning here means the success message appears only when every
                    // row was written. Rows before the failing one remain in the file.
                    MessageBox.Show("Error :" + ex.Message);
                    writer.Close();
                    return;
                }

                // Close flushes and releases the file before the message shows, so another program
                // can read the whole export as soon as the user sees success.
                writer.Close();
                MessageBox.Show("Data successfully export!", "AuditScripBasket", MessageBoxButtons.OK);
            }
        }
        /// <summary>
        /// Parses in the current culture, divides by 100, and formats with two decimals and a "."
        /// separator whatever the machine's culture. For example, "5" gives "0.05", "12345" gives
        /// "123.45", and "12345.6" rounds to "123.46". Empty or non-numeric input throws
        /// FormatException.
        /// </summary>
        private string GetValueDividedByHundred(string lpstr)
        {
            // Because parsing follows the current culture while output always uses ".", a culture
            // with a comma decimal separator reads and writes the separator differently. Whole
            // numbers such as "250000" give "2500.00" in any culture.
            double value = Convert.ToDouble(lpstr) / 100;
            // A newly constructed CultureInfo is writable, so changing its NumberFormat here
            // leaves shared culture objects untouched.
            NumberFormatInfo formatSpecial = new System.Globalization.CultureInfo("en-US").NumberFormat;
            // This only changes the new instance's copy. NumberDecimalDigits sets the default
            // digits for the "f" format used below.
            formatSpecial.NumberDecimalDigits = 2;
            formatSpecial.NumberDecimalSeparator = ".";

            // Negative values keep their sign: "-250" gives "-2.50". The "-1" marker never arrives
            // here, because the export passes it through before calling this method.
            return value.ToString("f", formatSpecial);
        }

        /// <summary>
        /// Maps a product-type code to its display name. The match is an exact string match, so
        /// "02" or " 2" gives "", as does any code not listed, and "9" also returns "".
        /// </summary>
        private string GetProductType(string TYPE,int count)
        {
            string str = "";
           if (TYPE == "-9")
                str = "Across Product";
            else if (TYPE == "1")
                str = "Product Wise";
            else if (TYPE == "2")
                str = "Margin";
            else if (TYPE == "3")
                str = "CarryForWard";
            else if (TYPE == "4")
                str = "Delivery";
            else if (TYPE == "5")
                str = "Margin Plus";
            else if (TYPE == "6")
                str = "PTST";
            else if (TYPE == "7")
                str = "MTF";
            else if (TYPE == "8")
                str = "IntraDay";
            else if (TYPE == "9")
            {
                
            }
            return str;
        }

        /// <summary>
        /// Maps an exchange code to its display name by exact string match. Codes 40 to 43, codes
        /// above 44 and anything non-numeric return "".
        /// </summary>
        private string GetExchange(string TYPE)
        {
            string strexchange = "";
            if (TYPE == "1")
                strexchange = "NSE-EQ";
            else if (TYPE == "2")
                strexchange = "NSE-FUT";
            else if (TYPE == "3")
                strexchange = "NSE OPT";
            else if (TYPE == "4")
                strexchange = "BSE-EQ";
            else if (TYPE == "5")
                strexchange = "BSE-FUT";
            else if (TYPE == "6")
                strexchange = "BSE-OPT";
            else if (TYPE == "7")
                strexchange = "MCX";
            else if (TYPE == "8")
                strexchange = "NCDEX";
            else if (TYPE == "9")
                strexchange = "NSEL";
            else if (TYPE == "10")
                strexchange = "MSE-CF";
            else if (TYPE == "11")
                strexchange = "MSE-EQ";
            else if (TYPE == "12")
                strexchange = "MSE-FUT";
            else if (TYPE == "13")
                strexchange = "MSE-OPT";
            else if (TYPE == "14")
                strexchange = "DSE-EQ";
            else if (TYPE == "15")
                strexchange = "NMCE";
            else if (TYPE == "16")
                strexchange = "MSE-CO";
            else if (TYPE == "17")
                strexchange = "NSE-CF";
            else if (TYPE == "18")
                strexchange = "NSE-CO";
            else if (TYPE == "19")
                strexchange = "NSE IRDFUT";
            else if (TYPE == "20")
                strexchange = "NSE IRDOPT";
            else if (TYPE == "21")
                strexchange = "NSE IRTFUT";
            else if (TYPE == "22")
                strexchange = "NSE IRTOPT";
            else if (TYPE == "23")
                strexchange = "UCX-FUT";
            else if (TYPE == "24")
                strexchange = "UCX-OPT";
            else if (TYPE == "25")
                strexchange = "DGCX-FUT";
            else if (TYPE == "26")
                strexchange = "DGCX-OPT";
            else if (TYPE == "27")
                strexchange = "BFX-FUT";
            else if (TYPE == "28")
                strexchange = "BFX-OPT";
            else if (TYPE == "29")
                strexchange = "SMX-FUT";
            else if (TYPE == "30")
                strexchange = "SMX-OPT";
            else if (TYPE == "31")
                strexchange = "SMX-CUR";
            else if (TYPE == "32")
                strexchange = "DFM-EQ";
            else if (TYPE == "33")
                strexchange = "ADX";
            else if (TYPE == "34")
                strexchange = "GBOT-FUT";
            else if (TYPE == "35")
                strexchange = "GBOT-OPT";
            else if (TYPE == "36")
                strexchange = "GBOT-CUR";
            else if (TYPE == "37")
                strexchange = "GBOT-OPT";
            else if (TYPE == "38")
                strexchange = "ICEX";
            else if (TYPE == "39")
                strexchange = "ROR";
            else if (TYPE == "44")
                strexchange = "BSECDS";

            return strexchange;
        }
    }
}
