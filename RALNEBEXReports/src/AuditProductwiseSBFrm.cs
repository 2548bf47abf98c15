/*
 * Shows an audit table in a Crystal Reports viewer and lets the user export the same rows to a
 * delimited text file. The data-bearing constructor binds the passed DataTable both to the
 * report's table and to DtTemp, which the export handler later reads. On export, the file type
 * chosen in the save dialog sets the header and delimiter. Each row is then written as 26 trimmed
 * fields: six flag columns become Y/N, one column goes through Grade, and the last is turned from
 * Unix seconds into a formatted date.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.IO;

namespace RALNEBEXReports
{
    public partial class AuditProductwiseSBFrm : Form
    {
        /// <summary>
        /// Holds the query string passed to the data-bearing constructor.
        /// </summary>
        string m_RptFinalQuery;
        /// <summary>
        /// Source of the exported rows; it stays null when the parameterless constructor is used.
        /// </summary>
        private DataTable DtTemp = null;

        public AuditProductwiseSBFrm()
        {
            InitializeComponent();
        }

        public AuditProductwiseSBFrm(DataTable clientRPTable, string lpquery)
        {
            InitializeComponent();
            this.DtTemp = clientRPTable;

            // The table name must match the table defined in the report, or the lookup fails
            // before the query is stored; the same DataTable instance feeds both the viewer and
            // the export.
            AuditProductwiseSBTemplateRpt1.Database.Tables["tbl_AuditProductScripBasketTemplateView"].SetDataSource(clientRPTable);
            this.m_RptFinalQuery = lpquery;
        }

        /// <summary>
        /// Maps exactly "1", "2" and "3" to "I", "II" and "III" and returns any other string
        /// unchanged, so "4" stays "4" and "" stays "". The caller trims the value first, so " 2 "
        /// still becomes "II".
        /// </summary>
        private string Grade(string str)
        {
            if (str == "1")
            {

                return "I";
            }
            else if (str == "2")
            {
                return "II";
            }
            else if (str == "3")
            {
                return "III";
            }
            else
                return str;

        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            SaveFileDialog oSaveFileDialog = new SaveFileDialog();
            oSaveFileDialog.Title = "Export Report";
            oSaveFileDialog.InitialDirectory = @"c:\";
            oSaveFileDialog.Filter = "Tab-seperated Text(*.ttx)|*.ttx|Comma Separated Values(*.csv)|*.csv|Pipe Separated Values(*.txt)|*.txt";
            // FilterIndex is one-based; after the dialog closes it holds the user's choice, which
            // the branches below read as 1 = tab, 2 = comma, 3 = pipe.
            oSaveFileDialog.FilterIndex = 0;
            oSaveFileDialog.RestoreDirectory = true;

            if (oSaveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                StreamWriter writer = null;
                try
                {
                    // FileMode.Create overwrites an existing file. If opening fails, the error is
                    // shown and nothing is written.
                    FileStream fs = new FileStream(oSaveFileDialog.FileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                    writer = new StreamWriter(fs);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    return;
                }

                if (writer == null)
                    return;

                // Each line is pushed to the file as it is written, so rows written before an
                // error stay on disk.
                writer.AutoFlush = true;

                string strheader = "";
                string strLine = "";

                // strLine is the field delimiter, not a line; it is put before every field except
                // the first.
                if (oSaveFileDialog.FilterIndex == 1)
                {
                    strheader = "Date\tOperation\tTemplateName\tMarketSegment\tSymbol\tSeries\tScripCode\tMarginPercentage\tBuyAllowed\tSellAllowed\tIntradayBuySqOffAllowed\tIntradaySellSqOffAllowed\tExpiryBuySqOffAllowed\tExpirySellSqoffAllowed\tType\tFutureorOption\tAwayFromSpotPercentageITM\tAwayFromSpotPercentageOTM\tIntheMoneyPercentage_Buy_Max\tIntheMoneyPercentage_Sell_Min\tOuttheMoneyPercentage_Buy_Max\tOuttheMoneyPercentage_Sell_Min\tShortSellMarginPercentage\tGroupId\tUpdatedBy\tLastUpdatedTime";
                    writer.WriteLine(strheader);
                    strLine = "\t";
                }
                else if (oSaveFileDialog.FilterIndex == 2)
                {
                    strheader = "Date,Operation,TemplateName,MarketSegment,Symbol,Series,ScripCode,MarginPercentage,BuyAllowed,SellAllowed,IntradayBuySqOffAllowed,IntradaySellSqOffAllowed,ExpiryBuySqOffAllowed,ExpirySellSqoffAllowed,Type,FutureorOption,AwayFromSpotPercentageITM,AwayFromSpotPercentageOTM,IntheMoneyPercentage_Buy_Max,IntheMoneyPercentage_Sell_Min,OuttheMoneyPercentage_Buy_Max,OuttheMoneyPercentage_Sell_Min,ShortSellMarginPercentage,GroupId,UpdatedBy,LastUpdatedTime";
                    writer.WriteLine(strheader);
                    strLine = ",";
                }
                else if (oSaveFileDialog.FilterIndex == 3)
                {
                    strheader = "Date|Operation|TemplateName|MarketSegment|Symbol|Series|ScripCode|MarginPercentage|BuyAllowed|SellAllowed|IntradayBuySqOffAllowed|IntradaySellSqOffAllowed|ExpiryBuySqOffAllowed|ExpirySellSqoffAllowed|Type|FutureorOption|AwayFromSpotPercentageITM|AwayFromSpotPercentageOTM|IntheMoneyPercentage_Buy_Max|IntheMoneyPercentage_Sell_Min|OuttheMoneyPercentage_Buy_Max|OuttheMoneyPercentage_Sell_Min|ShortSellMarginPercentage|GroupId|UpdatedBy|LastUpdatedTime";
                    writer.WriteLine(strheader);
                    strLine = "|";
                }

                StringBuilder sb = new StringBuilder();

                try
                {
                    // Select() with no filter returns every row of the table.
                    DataRow[] rows = DtTemp.Select();

                    for (int i = 0; i < rows.Length; i++)
                    {
                        DataRow dr = rows[i];
                        // Each field is stripped of spaces and colons at both ends, then of any
                        // other surrounding whitespace; for example " 10:30: " becomes "10:30".
                        sb.Append(dr[0].ToString().Trim(new Char[] { ' ', ':' }).Trim());
                        sb.Append(strLine + dr[1].ToString().Trim(new Char[] { ' ', ':' }).Trim());
                        sb.Append(strLine + dr[2].ToString().Trim(new Char[] { ' ', ':' }).Trim());
                        sb.Append(strLine + dr[3].ToString().Trim(new Char[] { ' ', ':' }).Trim());
                        sb.Append(strLine + dr[4].ToString().Trim(new Char[] { ' ', ':' }).Trim());
                        sb.Append(strLine + dr[5].ToString().Trim(new Char[] { ' ', ':' }).Trim());
                        sb.Append(strLine + dr[6].ToString().Trim(new Char[] { ' ', ':' }).Trim());
                        sb.Append(strLine + dr[7].ToString().Trim(new Char[] { ' ', ':' }).Trim());

                        // Only an exact "0" gives N; any other value, including an empty cell,
                        // gives Y.
                        if (dr[8].ToString().Trim(new Char[] { ' ', ':' }).Trim() == "0")
                            sb.Append(strLine + "N");
                        else
                            sb.Append(strLine + "Y");

                        if (dr[9].ToString().Trim(new Char[] { ' ', ':' }).Trim() == "0")
                            sb.Append(strLine + "N");
                        else
                            sb.Append(strLine + "Y");

                        if (dr[10].ToString().Trim(new Char[] { ' ', ':' }).Trim() == "0")
                            sb.Append(strLine + "N");
                        else
                            sb.Append(strLine + "Y");

                        if (dr[11].ToString().Trim(new Char[] { ' ', ':' }).Trim() == "0")
                            sb.Append(strLine + "N");
                        else
                            sb.Append(strLine + "Y");

                        if (dr[12].ToString().Trim(new Char[] { ' ', ':' }).Trim() == "0")
                            sb.Append(strLine + "N");
                        else
                            sb.Append(strLine + "Y");

                        if (dr[13].ToString().Trim(new Char[] { ' ', ':' }).Trim() == "0")
                            sb.Append(strLine + "N");
                        else
                            sb.Append(strLine + "Y");

                        sb.Append(strLine + Grade(dr[14].ToString().Trim(new Char[] { ' ', ':' }).Trim()));
                        sb.Append(strLine + dr[15].ToString().Trim(new Char[] { ' ', ':' }).Trim());
                        sb.Append(strLine + dr[16].ToString().Trim(new Char[] { ' ', ':' }).Trim());
                        sb.Append(strLine + dr[17].ToString().Trim(new Char[] { ' ', ':' }).Trim());
                        sb.Append(strLine + dr[18].ToString().Trim(new Char[] { ' ', ':' }).Trim());
                        sb.Append(strLine + dr[19].ToString().Trim(new Char[] { ' ', ':' }).Trim());
                        sb.Append(strLine + dr[20].ToString().Trim(new Char[] { ' ', ':' }).Trim());
                        sb.Append(strLine + dr[21].ToString().Trim(new Char[] { ' ', ':' }).Trim());
                        sb.Append(strLine + dr[22].ToString().Trim(new Char[] { ' ', ':' }).Trim());
                        sb.Append(strLine + dr[23].ToString().Trim(new Char[] { ' ', ':' }).Trim());
                        sb.Append(strLine + dr[24].ToString().Trim(new Char[] { ' ', ':' }).Trim());
                        Double unixTimeStamp = Convert.ToDouble(dr[25].ToString().Trim(new Char[] { ' ', ':' }).Trim());

                        string str = "";
                        // A zero timestamp leaves the cell empty instead of printing the 1970
                        // epoch.
                        if (unixTimeStamp != 0)
                        {
                            DateTime origin = new DateTime(1970, 1, 1, 0, 0, 0);
                            // Seconds are added to midnight, 1 January 1970, with no time-zone
                            // conversion; 86400 gives "02-01-1970 00:00:00".
                            origin = origin.AddSeconds(unixTimeStamp);
                            str = origin.ToString("dd-MM-yyyy HH:mm:ss");
                        }

                        sb.Append(strLine + str);
                        writer.WriteLine(sb.ToString());
                        // Clears the builder so the next row starts empty.
                        sb.Length = 0;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error :" + ex.Message);
                    // On any row error the file is closed and keeps only the header and the rows
                    // written before the failure; the success message is skipped.
                    writer.Close();
                    return;
                }

                writer.Close();
                MessageBox.Show("Data successfully export!", "AuditProductWiseScripBasket", MessageBoxButtons.OK);
            }
        }
    }
}
