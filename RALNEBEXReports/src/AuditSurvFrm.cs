/*
 * Shows audit surveillance master data in a Crystal Reports viewer and exports the same rows to a
 * delimited text file. Each data constructor binds the report's tbl_AuditSurveillanceMasterView
 * table to the supplied data and stores the rows in m_survMasterTable, which btnExport_Click later
 * reads. The export asks for a file name and writes a header line using the separator of the
 * chosen filter. It then writes one line per row: columns 0 to 60 followed by a running row
 * number. The private helpers turn raw cells into readable text along the way: periodicity codes
 * become labels, 0/1 flags become OFF/ON or Net/Gross, sentinels such as -1 become long runs of
 * nines, empty cells become -NA-, and scaled integers become decimals.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;



namespace RALNEBEXReports
{
    public partial class AuditSurvFrm : System.Windows.Forms.Form
    {
        private string m_RptFinalQuery = "";
        /// <summary>
        /// Rows read by the export. The DataTable constructor stores the caller's table itself, and
        /// the DataView constructor stores a copy. It stays null after the parameterless
        /// constructor.
        /// </summary>
        private DataTable m_survMasterTable = null;

        /// <summary>
        /// Builds the viewer and report without binding any data, so m_survMasterTable stays null
        /// and an export from this form fails inside the export's try block.
        /// </summary>
        public AuditSurvFrm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stores the table read by the export button. The wait cursor covers the report binding.
        /// </summary>
        public AuditSurvFrm(DataTable  survMasterTable,string lpQuery)
        {
            this.Cursor = Cursors.WaitCursor;
            m_survMasterTable = survMasterTable;
            InitializeComponent();
            // The report table is looked up by this name, which must match a table defined in the
            // report. This line must follow InitializeComponent, because AuditSurveillanceMaster1
            // is created there.
            AuditSurveillanceMaster1.Database.Tables["tbl_AuditSurveillanceMasterView"].SetDataSource(survMasterTable);
            m_RptFinalQuery = lpQuery;
            // The cursor goes back to normal once binding has finished.
            this.Cursor = Cursors.Default;

        }

        /// <summary>
        /// Binds the report to the view itself, so any row filter and sort set on the view apply to
        /// what the viewer shows.
        /// </summary>
        public AuditSurvFrm(DataView  survMasterView) 
        {

            // InitializeComponent must run first here as well, because it creates
            // AuditSurveillanceMaster1 and its Section2.
            InitializeComponent();
            AuditSurveillanceMaster1.Database.Tables["tbl_AuditSurveillanceMasterView"].SetDataSource(survMasterView);
            // The export button reads the view's rows from here.
            m_survMasterTable = survMasterView.ToTable();

            // When the static Form1.nVerNo is below 9, the report's Text32 object in Section2 is
            // emptied. The cast throws if that object is not a TextObject.
            if (Form1.nVerNo < 9)
            {
                TextObject txt = (TextObject)AuditSurveillanceMaster1.Section2.ReportObjects["Text32"];
                txt.Text = "";
            }

        }

        /// <summary>
        /// A DataRow cell holding DBNull converts to an empty string here, which GetUnlimitedValue
        /// and GetValueDividedByHundred later turn into -NA-.
        /// </summary>
        private static string ConvertToString( object obj )
        {
            return obj.ToString();
        }

        /// <summary>
        /// Runs the whole export on the UI thread, writing one line per row of m_survMasterTable.
        /// The header text and each column's conversion below must stay in the same order, and all
        /// three header strings must list the same names.
        /// </summary>
        private void btnExport_Click(object sender, EventArgs e)
        {

            System.Windows.Forms.SaveFileDialog saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            saveFileDialog1.Title = "Export Report";
            saveFileDialog1.InitialDirectory = @"c:\";
            // The filter string holds three description and pattern pairs. After ShowDialog,
            // FilterIndex is the 1-based position of the chosen pair: 1 for tab-separated .ttx, 2
            // for .csv, 3 for pipe-separated .txt.
            saveFileDialog1.Filter = "Tab-seperated Text(*.ttx)|*.ttx|Comma Separated Values(*.csv)|*.csv|Pipe Separated Values(*.txt)|*.txt";

            saveFileDialog1.FilterIndex = 0;
            // RestoreDirectory puts the process's current directory back to what it was before the
            // dialog was shown.
            saveFileDialog1.RestoreDirectory = true;
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                this.Cursor = Cursors.WaitCursor;
                System.IO.StreamWriter sw = null;
                try
                {
                    // FileMode.Create empties an existing file of the same name.
                    // FileShare.ReadWrite lets other programs open the file while it is being
                    // written. If opening fails, the user sees the exception message and no row is
                    // written.
                    System.IO.FileStream f = new System.IO.FileStream(saveFileDialog1.FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.ReadWrite);
                    sw = new System.IO.StreamWriter(f);
                }
                catch (Exception exception)
                {
                    this.Cursor = Cursors.Default;
                    MessageBox.Show(exception.Message);
                    return;
                }
                if (sw == null)
                    return;

                // With AutoFlush on, each WriteLine reaches the file at once, so every row already
                // written stays on disk if a later row fails.
                sw.AutoFlush = true;

                string strheader = "";
                // Every field after the first is prefixed with strLine, so this string acts
                // as the field separator for the chosen format.
                string strLine = "";
                

                // Each branch writes a header of 62 names, one for each of columns 0 to 60 and a
                // final RecordNumber for the row counter. It then sets the matching separator.
                if (saveFileDialog1.FilterIndex == 1)
                {
                   strheader = "Date\tOperation\tUpdatedBy\tUser Id\tGroup Code\tToken\tSymbol\tSeries\tInstrumentName\tExpiryDate\tStrikePrice\tOptionType\tPeriodicity\tRetainMultiplier\tOverRuleCRPLimitInclusionFlag\tMTMLimitInclusion\tMarginAndExposureLimitInclusion\tOptionLimitInclusion\tCASHDeposit\tADHOCDeposit\tNotionalDeposit\tMiscellaneousDeposit\tManualCollateral\tOverDraft\tDPCollateral\tPOOLCollateral\tSecurityCollateral\tDPCreditForSale\tPOOLCreditForSale\tSARCreditForSale\tDPPledgeCollateral\tPOOLPledgeCollateral\tOptionCFS\tMaxOptionCFS\tMaxCollateral\tMaxCFS\tGrossExposureMultipler\tGrossExposureLimit\tNetPurchaseMultiplier\tNetPurchaseLimit\tNetSaleMultiplier\tNetSaleLimit\tNetPremiumMultiplier\tNetPremiumLimit\tNetWriteMultiplier\tNetWriteLimit\tNetPositionMultiplier\tNetPositionLimit\tTurnoverMultiplier\tTurnoverLimit\tMTMMultiplier\tMTMLimit\tMarginMultiplier\tMarginLimit\tGrossOrNet\tUserCategory\tMaxSingleTransValue\tMaxSingleTransQty\tPendingOrdersLimit\tNetQuantityLimit\tRemarks\tRecordNumber";


                   sw.WriteLine(strheader);

                   strLine = "\t";


                }
                else if (saveFileDialog1.FilterIndex == 2)
                {

                    strheader = "Date,Operation,UpdatedBy,User Id,Group Code,Token,Symbol,Series,InstrumentName,ExpiryDate,StrikePrice,OptionType,Periodicity,RetainMultiplier,OverRuleCRPLimitInclusionFlag,MTMLimitInclusion,MarginAndExposureLimitInclusion,OptionLimitInclusion,CASHDeposit,ADHOCDeposit,NotionalDeposit,MiscellaneousDeposit,ManualCollateral,OverDraft,DPCollateral,POOLCollateral,SecurityCollateral,DPCreditForSale,POOLCreditForSale,SARCreditForSale,DPPledgeCollateral,POOLPledgeCollateral,OptionCFS,MaxOptionCFS,MaxCollateral,MaxCFS,GrossExposureMultipler,GrossExposureLimit,NetPurchaseMultiplier,NetPurchaseLimit,NetSaleMultiplier,NetSaleLimit,NetPremiumMultiplier,NetPremiumLimit,NetWriteMultiplier,NetWriteLimit,NetPositionMultiplier,NetPositionLimit,TurnoverMultiplier,TurnoverLimit,MTMMultiplier,MTMLimit,MarginMultiplier,MarginLimit,GrossOrNet,UserCategory,MaxSingleTransValue,MaxSingleTransQty,PendingOrdersLimit,NetQuantityLimit,Remarks,RecordNumber";

                    sw.WriteLine(strheader);

                    strLine = ",";

                }
                else if (saveFileDialog1.FilterIndex == 3)
                {
                    strheader = "Date|Operation|UpdatedBy|User Id|Group Code|Token|Symbol|Series|InstrumentName|ExpiryDate|StrikePrice|OptionType|Periodicity|RetainMultiplier|OverRuleCRPLimitInclusionFlag|MTMLimitInclusion|MarginAndExposureLimitInclusion|OptionLimitInclusion|CASHDeposit|ADHOCDeposit|NotionalDeposit|MiscellaneousDeposit|ManualCollateral|OverDraft|DPCollateral|POOLCollateral|SecurityCollateral|DPCreditForSale|POOLCreditForSale|SARCreditForSale|DPPledgeCollateral|POOLPledgeCollateral|OptionCFS|MaxOptionCFS|MaxCollateral|MaxCFS|GrossExposureMultipler|GrossExposureLimit|NetPurchaseMultiplier|NetPurchaseLimit|NetSaleMultiplier|NetSaleLimit|NetPremiumMultiplier|NetPremiumLimit|NetWriteMultiplier|NetWriteLimit|NetPositionMultiplier|NetPositionLimit|TurnoverMultiplier|TurnoverLimit|MTMMultiplier|MTMLimit|MarginMultiplier|MarginLimit|GrossOrNet|UserCategory|MaxSingleTransValue|MaxSingleTransQty|PendingOrdersLimit|NetQuantityLimit|Remarks|RecordNumber";
                    sw.WriteLine(strheader);
                    strLine = "|";

                }


                // One builder is reused for every row and cleared after each line is written.
                StringBuilder sb = new StringBuilder();
                int irow = 0;
                string sMTMFlag="";

                try
                {

                    // Select with no arguments returns every row of the table as an array.
                    DataRow[] drow = m_survMasterTable.Select();

                    foreach (System.Data.DataRow t in drow)
                    {
                        // The counter is raised before the row is built, so the first data line
                        // carries 1.
                        irow++;

                        sMTMFlag = "";
                        // Each cell becomes text, loses spaces and colons at both ends, then goes
                        // through a general whitespace trim, so " :12: " becomes "12". The first
                        // field takes no separator in front of it.
                        sb.Append(ConvertToString(t[0]).Trim(new char[] { ' ', ':' }).Trim() );
                        sb.Append(strLine + ConvertToString(t[1]).Trim(new char[] { ' ', ':' }).Trim());
                        sb.Append(strLine + ConvertToString(t[2]).Trim(new char[] { ' ', ':' }).Trim());
                        sb.Append(strLine + ConvertToString(t[3]).Trim(new char[] { ' ', ':' }).Trim());
                        sb.Append(strLine + ConvertToString(t[4]).Trim(new char[] { ' ', ':' }).Trim());
                        string sTmp = ConvertToString(t[5]).Trim(new char[] { ' ', ':' }).Trim();
                        // In column 5 the value -9 is written as ALL. Any other value is written
                        // as it stands.
                        sb.Append(strLine + (sTmp == "-9" ? "ALL" : sTmp));
                        sb.Append(strLine + ConvertToString(t[6]).Trim(new char[] { ' ', ':' }).Trim());
                        sb.Append(strLine + ConvertToString(t[7]).Trim(new char[] { ' ', ':' }).Trim());
                        sb.Append(strLine + ConvertToString(t[8]).Trim(new char[] { ' ', ':' }).Trim());
                        sb.Append(strLine + ConvertToString(t[9]).Trim(new char[] { ' ', ':' }).Trim());
                        sb.Append(strLine + ConvertToString(t[10]).Trim(new char[] { ' ', ':' }).Trim());
                        sb.Append(strLine + ConvertToString(t[11]).Trim(new char[] { ' ', ':' }).Trim());
                        // Column 12 is written as a periodicity label. A code missing from the
                        // GetPeriodicity table gives an empty field.
                        sb.Append(strLine + GetPeriodicity(ConvertToString(t[12]).Trim(new char[] { ' ', ':' }).Trim() ));
                        sTmp = ConvertToString(t[13]).Trim(new char[] { ' ', ':' }).Trim();
                        // This keeps the untranslated value of column 13 for the branch further
                        // down, which reads it through GetOnOFF as well.
                        sMTMFlag = sTmp;
                        sb.Append(strLine + GetOnOFF(sTmp) );
                        // Column 14 is also a 0/1 flag, so 0 is written as OFF and 1 as ON.
                        sTmp = ConvertToString(t[14]).Trim(new char[] { ' ', ':' }).Trim();
                        sb.Append(strLine + GetOnOFF(sTmp ));
                        // In columns 15 to 17, commas inside a value become plus signs, so "A,B"
                        // is written as "A+B" and cannot split a CSV field. The swap is made in
                        // every format, not only CSV.
                        sb.Append(strLine + ConvertToString(t[15]).Trim(new char[] { ' ', ':' }).Trim().Replace(',', '+'));
                        sb.Append(strLine + ConvertToString(t[16]).Trim(new char[] { ' ', ':' }).Trim().Replace(',', '+'));
                        sb.Append(strLine + ConvertToString(t[17]).Trim(new char[] { ' ', ':' }).Trim().Replace(',', '+'));
                        sb.Append(strLine + ConvertToString(t[18]).Trim(new char[] { ' ', ':' }).Trim());
                        sb.Append(strLine + ConvertToString(t[19]).Trim(new char[] { ' ', ':' }).Trim());

                        // Columns 20 and 21 go through GetUnlimitedValue: -1 becomes 999999999999,
                        // -0.01 becomes 9999999999999.99, and an empty cell becomes -NA-.
                        sb.Append(strLine + GetUnlimitedValue(ConvertToString(t[20]).Trim(new char[] { ' ', ':' }).Trim()));
                        sb.Append(strLine + GetUnlimitedValue(ConvertToString(t[21]).Trim(new char[] { ' ', ':' }).Trim()));
                        sb.Append(strLine + ConvertToString(t[22]).Trim(new char[] { ' ', ':' }).Trim());
                        sb.Append(strLine + ConvertToString(t[23]).Trim(new char[] { ' ', ':' }).Trim());

                        // Columns 24 to 28 hold values scaled by 100. For example, 12345 is
                        // written as 123.45 and 50 as 0.50.
                        sb.Append(strLine + GetValueDividedByHundred(ConvertToString(t[24]).Trim(new char[] { ' ', ':' }).Trim()));
                        sb.Append(strLine + GetValueDividedByHundred(ConvertToString(t[25]).Trim(new char[] { ' ', ':' }).Trim()));
                        sb.Append(strLine + GetValueDividedByHundred(ConvertToString(t[26]).Trim(new char[] { ' ', ':' }).Trim()));
                        sb.Append(strLine + GetValueDividedByHundred(ConvertToString(t[27]).Trim(new char[] { ' ', ':' }).Trim()));
                        sb.Append(strLine + GetValueDividedByHundred(ConvertToString(t[28]).Trim(new char[] { ' ', ':' }).Trim()));
                        // Columns 29 and 30 are written as trimmed text with no conversion.
                        sb.Append(strLine + ConvertToString(t[29]).Trim(new char[] { ' ', ':' }).Trim());
                        sb.Append(strLine + ConvertToString(t[30]).Trim(new char[] { ' ', ':' }).Trim());


                        sTmp = ConvertToString(t[31]).Trim(new char[] { ' ', ':' }).Trim();
                        // The scale of column 31 depends on the flag kept from column 13 in
                        // sMTMFlag. OFF ("0") divides by 100 (12345 gives 123.45); any other value
                        // divides by 10,000 (25000 gives 2.500).
                        if (GetOnOFF(sMTMFlag) == "OFF")
                        {
                            sb.Append(strLine + GetValueDividedByHundred(sTmp));

                        }
                        else
                        {
                            sb.Append(strLine + GetValueDividedByTenThousand(sTmp));
                        }


                        // Column 32 is always scaled by 10,000. Here an empty cell stays empty
                        // instead of becoming -NA-, because GetValueDividedByTenThousand has no
                        // empty-cell case.
                        sb.Append(strLine + GetValueDividedByTenThousand(ConvertToString(t[32]).Trim(new char[] { ' ', ':' }).Trim()));

                        // Columns 33 to 35 replace commas and then map the -1, -0.01 and empty
                        // sentinels.
                        sb.Append(strLine + GetUnlimitedValue(ConvertToString(t[33]).Trim(new char[] { ' ', ':' }).Trim().Replace(',', '+')));
                        sb.Append(strLine + GetUnlimitedValue(ConvertToString(t[34]).Trim(new char[] { ' ', ':' }).Trim().Replace(',', '+')));
                        sb.Append(strLine + GetUnlimitedValue(ConvertToString(t[35]).Trim(new char[] { ' ', ':' }).Trim().Replace(',', '+')));


                        // From column 36 to 53 the fields alternate. Even columns are written as
                        // text with commas replaced. Odd columns also go through
                        // GetUnlimitedValue, so -1 in column 37 is written as 999999999999.
                        sb.Append(strLine + ConvertToString(t[36]).Trim(new char[] { ' ', ':' }).Trim().Replace(',', '+'));
                        sb.Append(strLine + GetUnlimitedValue(ConvertToString(t[37]).Trim(new char[] { ' ', ':' }).Trim().Replace(',', '+')));
                        sb.Append(strLine + ConvertToString(t[38]).Trim(new char[] { ' ', ':' }).Trim().Replace(',', '+'));

                        sb.Append(strLine + GetUnlimitedValue(ConvertToString(t[39]).Trim(new char[] { ' ', ':' }).Trim().Replace(',', '+')));
                        sb.Append(strLine + ConvertToString(t[40]).Trim(new char[] { ' ', ':' }).Trim().Replace(',', '+'));
                        sb.Append(strLine + GetUnlimitedValue(ConvertToString(t[41]).Trim(new char[] { ' ', ':' }).Trim().Replace(',', '+')));

                        sb.Append(strLine + ConvertToString(t[42]).Trim(new char[] { ' ', ':' }).Trim().Replace(',', '+'));
                        sb.Append(strLine + GetUnlimitedValue(ConvertToString(t[43]).Trim(new char[] { ' ', ':' }).Trim().Replace(',', '+')));

                        sb.Append(strLine + ConvertToString(t[44]).Trim(new char[] { ' ', ':' }).Trim().Replace(',', '+'));
                        sb.Append(strLine + GetUnlimitedValue(ConvertToString(t[45]).Trim(new char[] { ' ', ':' }).Trim().Replace(',', '+')));

                        sb.Append(strLine + ConvertToString(t[46]).Trim(new char[] { ' ', ':' }).Trim().Replace(',', '+'));
                        sb.Append(strLine + GetUnlimitedValue(ConvertToString(t[47]).Trim(new char[] { ' ', ':' }).Trim().Replace(',', '+')));

                        sb.Append(strLine + ConvertToString(t[48]).Trim(new char[] { ' ', ':' }).Trim().Replace(',', '+'));
                        sb.Append(strLine + GetUnlimitedValue(ConvertToString(t[49]).Trim(new char[] { ' ', ':' }).Trim().Replace(',', '+')));

                        sb.Append(strLine + ConvertToString(t[50]).Trim(new char[] { ' ', ':' }).Trim().Replace(',', '+'));
                        sb.Append(strLine + GetUnlimitedValue(ConvertToString(t[51]).Trim(new char[] { ' ', ':' }).Trim().Replace(',', '+')));

                        sb.Append(strLine + ConvertToString(t[52]).Trim(new char[] { ' ', ':' }).Trim().Replace(',', '+'));
                        sb.Append(strLine + GetUnlimitedValue(ConvertToString(t[53]).Trim(new char[] { ' ', ':' }).Trim().Replace(',', '+')));

                        // Column 54 is written as Net for 0, Gross for 1, and as it stands
                        // otherwise.
                        sb.Append(strLine + GetGrossNet(ConvertToString(t[54]).Trim(new char[] { ' ', ':' }).Trim().Replace(',', '+')));
                        sb.Append(strLine + ConvertToString(t[55]).Trim(new char[] { ' ', ':' }).Trim().Replace(',', '+'));

                        // Column 56 is scaled by 100. Column 57 maps -1 to nine nines rather than
                        // twelve, and has no -0.01 case.
                        sb.Append(strLine + GetValueDividedByHundred(ConvertToString(t[56]).Trim(new char[] { ' ', ':' }).Trim().Replace(',', '+')));
                        sb.Append(strLine + GetUnlimitedSingleTransQtyValue(ConvertToString(t[57]).Trim(new char[] { ' ', ':' }).Trim().Replace(',', '+')));



                        // Column 58 is scaled by 100 and column 59 maps the sentinels, both after
                        // the comma swap.
                        sb.Append(strLine + GetValueDividedByHundred(ConvertToString(t[58]).Trim(new char[] { ' ', ':' }).Trim().Replace(',', '+')));
                        sb.Append(strLine + GetUnlimitedValue(ConvertToString(t[59]).Trim(new char[] { ' ', ':' }).Trim().Replace(',', '+')));

                        // Column 60 is trimmed, but its commas are not replaced.
                        sb.Append(strLine + ConvertToString(t[60]).Trim(new char[] { ' ', ':' }).Trim());

                        // The running row number is written as a whole number: 1, 2, 3.
                        sb.Append(strLine + irow.ToString());



                        // WriteLine adds the line terminator. Setting Length to 0 then empties the
                        // builder, so the next row starts from nothing.
                        sw.WriteLine(sb.ToString());
                        sb.Length = 0;
                    }

            }
                catch (Exception es)
                {
                    // The full exception text, including the stack trace, goes to ActivityLog. The
                    // user sees only the message.
                    ActivityLog.WriteLine(es.ToString());
                    // The rows before the failing one remain in the file; no success is reported.
                    MessageBox.Show("Error :" + es.Message);
                    // Closing the writer here also closes the underlying FileStream.
                    sw.Close();
                    this.Cursor = Cursors.Default;
                    return;
                }

              // This point is reached only after every row was written without an exception.
              sw.Close();
                MessageBox.Show("Data successfully export!", "Surveillance Master Details", MessageBoxButtons.OK);
            }
            // Resets the cursor after a completed export. It also runs when the dialog was
            // cancelled, which never set the wait cursor.
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Maps sentinel strings to display text: "-1" becomes 999999999999, "" becomes -NA-, and
        /// "-0.01" becomes 9999999999999.99. Any other string, such as "5000", is returned
        /// unchanged.
        /// </summary>
        private string GetUnlimitedValue(string lpstr)
        {
            string tmp = lpstr;

            if (lpstr == "-1")
            {
                tmp = "999999999999";
            }
            else if (lpstr == "")
            {
                tmp = "-NA-";
            }
            else if (lpstr == "-0.01")
            {
                tmp = "9999999999999.99";
            }
            return tmp;

        }

        /// <summary>
        /// Works like GetUnlimitedValue but maps "-1" to 999999999 (nine nines). Because it has no
        /// -0.01 case, "-0.01" is returned as it stands.
        /// </summary>
        private string GetUnlimitedSingleTransQtyValue(string lpstr)
        {
            string tmp = lpstr;

            if (lpstr == "-1")
            {
                tmp = "999999999";
            }
            else if (lpstr == "")
            {
                tmp = "-NA-";
            }
            
            return tmp;

        }

        /// <summary>
        /// Divides a numeric string by 100 and formats it with two decimals. The sentinel checks
        /// after the division decide the final text for "-1", "" and "-0.01".
        /// </summary>
        private  string GetValueDividedByHundred(string lpstr)
        {
            string tempval = "";
            if ((lpstr != "") && (lpstr != "-1"))
            {
                double val = 0;

                val = System.Convert.ToDouble(lpstr);
                val = val / 100;
                System.Globalization.NumberFormatInfo numFormat = new System.Globalization.CultureInfo("en-US").NumberFormat;
                numFormat.NumberDecimalDigits = 2;
                numFormat.NumberDecimalSeparator = ".";
                // The "f" format with no precision takes NumberDecimalDigits, so 12345 gives
                // 123.45 and 7 gives 0.07.
                tempval = val.ToString("f",numFormat);
            }

            // These checks run after the division and overwrite its result. So "-0.01", which is
            // also divided above, always ends as 9999999999999.99.
            if (lpstr == "-1")
            {
                tempval = "999999999999";
            }
            else if (lpstr == "")
            {
                tempval = "-NA-";
            }
            else if (lpstr == "-0.01")
            {
                tempval = "9999999999999.99";
            }
            return tempval;
        }


        /// <summary>
        /// Divides a numeric string by 10,000 and formats it with three decimals. For example,
        /// 123456 gives 12.3456, which rounds to 12.346.
        /// </summary>
        private string GetValueDividedByTenThousand(string lpstr)
        {
            // Starting from the input means an empty string is returned as empty. The
            // DividedByHundred helper returns -NA- for the same input.
            string tempval = lpstr;
            if ((lpstr != "") && (lpstr != "-1"))
            {
                double val = 0;

                val = System.Convert.ToDouble(lpstr);
                val = val / 10000;

                System.Globalization.NumberFormatInfo numFormat = new System.Globalization.CultureInfo("en-US").NumberFormat;
                // NumberDecimalDigits of 3 makes the "f" format below print three decimals.
                numFormat.NumberDecimalDigits = 3;
                numFormat.NumberDecimalSeparator = ".";
                tempval = val.ToString("f", numFormat);
            }
            // "-1" skips the division above and is written as twelve nines.
            if (lpstr == "-1")
            {
                tempval = "999999999999";
            }
            return tempval;



        }
        
        /// <summary>
        /// Turns a periodicity code string into its label by exact string comparison. Codes too
        /// large for an int, such as 8589934590, are never parsed, so they cannot overflow.
        /// </summary>
        private string GetPeriodicity(string str)
        {
            string result = "";
            // In each pair of codes, the even code gives a .DAILY label and the code one higher
            // gives the .SETT/EXP label: 4 gives NSE FUT.DAILY and 5 gives NSE FUT.SETT/EXP. Codes
            // 128 and 129 both give MCX DERIVATIVES.
            if (str == "2")
                result = "NSE EQ.DAILY";
            else if (str == "3")
                result = "NSE EQ.SETT/EXP";
            else if (str == "5")
                result = "NSE FUT.SETT/EXP";
            else if (str == "4")
                result = "NSE FUT.DAILY";
            else if (str == "9")
                result = "NSE OPT.SETT/EXP";
            else if (str == "8")
                result = "NSE OPT.DAILY";
            else if (str == "13")
                result = "NSE DERV.SETT/EXP";
            else if (str == "12")
                result = "NSE DERV.DAILY";
            else if (str == "15")
                result = "NSE COMB.SETT/EXP";
            else if (str == "14")
                result = "NSE COMB.DAILY";
            else if (str == "16")
                result = "BSE EQ.DAILY";
            else if (str == "17")
                result = "BSE EQ.SETT/EXP";
            else if (str == "19")
                result = "NSE+BSE EQ.SETT/EXP";
            else if (str == "18")
                result = "NSE+BSE EQ.DAILY";
            else if (str == "33")
                result = "BSE FUT.SETT/EXP";
            else if (str == "32")
                result = "BSE FUT.DAILY";
            else if (str == "65")
                result = "BSE OPT.SETT/EXP";
            else if (str == "64")
                result = "BSE OPT.DAILY";
            else if (str == "97")
                result = "BSE DERV.SETT/EXP";
            else if (str == "96")
                result = "BSE DERV.DAILY";
            else if (str == "109")
                result = "NSE+BSE DERV.SETT/EXP";
            else if (str == "108")
                result = "NSE+BSE DERV.DAILY";
            else if (str == "113")
                result = "BSE COMB.SETT/EXP";
            else if (str == "112")
                result = "BSE COMB.DAILY";
            else if (str == "127")
                result = "NSE+BSE.SETT/EXP";
            else if (str == "126")
                result = "NSE+BSE.DAILY";
            else if (str == "129")
                result = "MCX DERIVATIVES";
            else if (str == "128")
                result = "MCX DERIVATIVES";
            else if (str == "257")
                result = "NCDEX DERV.SETT/EXP";
            else if (str == "256")
                result = "NCDEX DERV.DAILY";
            else if (str == "385")
                result = "MCX+NCDEX.SETT/EXP";
            else if (str == "384")
                result = "MCX+NCDEX.DAILY";
            else if (str == "512")
                result = "NSEL SPOT.DAILY";
            else if (str == "513")
                result = "NSEL SPOT.SETT/EXP";
            else if (str == "896")
                result = "NSEL COMB.DAILY";
            else if (str == "897")
                result = "NSEL COMB.SETT/EXP";
            else if (str == "131070")
                result = "ALL EX.DAILY";
            else if (str == "131071")
                result = "ALL EX.SETT/EXP";
            else if (str == "1024")
                result = "MSE CURR.DAILY";
            else if (str == "1025")
                result = "MSE CURR.SETT/EXP";
            else if (str == "2048")
                result = "MSE EQ.DAILY";
            else if (str == "2049")
                result = "MSE EQ.SETT/EXP";
            else if (str == "66560")
                result = "CURR COMB.DAILY";
            else if (str == "66561")
                result = "CURR COMB.SETT/EXP";
            else if (str == "4096")
                result = "MSE FUT.DAILY";
            else if (str == "4097")
                result = "MSE FUT.SETT/EXP";
            else if (str == "8192")
                result = "MSE OPT.DAILY";
            else if (str == "8193")
                result = "MSE OPT.SETT/EXP";
            else if (str == "12288")
                result = "MSE DER.DAILY";
            else if (str == "12289")
                result = "MSE DER.SETT/EXP";
            else if (str == "12396")
                result = "ALL DERV.DAILY";
            else if (str == "12397")
                result = "ALL DERV.SETT/EXP";
            else if (str == "14336")
                result = "MSE EQ+DER.DAILY";
            else if (str == "14337")
                result = "MSE EQ+DER.SETT/EXP";
            else if (str == "16384")
                result = "DSE EQ.DAILY";
            else if (str == "16385")
                result = "DSE EQ.SETT/EXP";
            else if (str == "18450")
                result = "ALL EQ.DAILY";
            else if (str == "18451")
                result = "ALL EQ.SETT/EXP";
            else if (str == "30846")
                result = "ALL EQ+DER.DAILY";
            else if (str == "30847")
                result = "ALL EQ+DER.SETT/EXP";
            else if (str == "32768")
                result = "NMCE FUT.DAILY";
            else if (str == "32769")
                result = "NMCE FUT.SETT/EXP";
            else if (str == "33152")
                result = "COMMODITY.DAILY";
            else if (str == "33153")
                result = "COMMODITY.SETT/EXP";
            else if (str == "33664")
                result = "COMMODI+NSEL.DAILY";
            else if (str == "33665")
                result = "COMMODI+NSEL.SETT/EXP";
            else if (str == "65534")
                result = "COMBIND ALL.DAILY";
            else if (str == "65535")
                result = "COMBIND ALL.SETT/EXP";
            else if (str == "78956")
                result = "COMB DERV CURR.DAILY";
            else if (str == "78957")
                result = "COMB DERV CURR.SETT/EXP";
            else if (str == "112108")
                result = "COMB DERV COMM CURR.DAILY";
            else if (str == "112109")
                result = "COMB DERV COMM CURR.SETT/EXP";
            else if (str == "65536")
                result = "NSECDS.DAILY";
            else if (str == "65537")
                result = "NSECDS.SETT/EXP";
            else if (str == "97406")
                result = "All Eq + Eq Derv + Cur Derv.DAILY";
            else if (str == "97407")
                result = "All Eq + Eq Derv + Cur Derv.SETT/EXP";
            else if (str == "8589934590")
                result = "All Exchange Combined.DAILY";
            else if (str == "8589934591")
                result = "All Exchange Combined.SETT/EXP";
            else if (str == "243180")
                result = "Derivatives + Currency + Commodities Combined.DAILY";
            else if (str == "243181")
                result = "Derivatives + Currency + Commodities Combined.SETT/EXP";
            else if (str == "33554432")
                result = "ICEX.DAILY";
            else if (str == "33554433")
                result = "ICEX.SETT/EXP";
            else if (str == "131072")
                result = "UCX Futures.DAILY";
            else if (str == "131073")
                result = "UCX Futures.SETT/EXP";
            else if (str == "1048576")
                result = "BSE OTS.DAILY";
            else if (str == "1048577")
                result = "BSE OTS.SETT/EXP";
            else if (str == "2147483648")
                result = "NSE OTS.DAILY";
            else if (str == "2147483649")
                result = "NSE OTS.SETT/EXP";
            else if (str == "164224")
                result = "Commodity Combined.DAILY";
            else if (str == "164225")
                result = "Commodity Combined.SETT/EXP";
            else if (str == "164736")
                result = "Commodity Combined + NSEL.DAILY";
            else if (str == "164737")
                result = "Commodity Combined + NSEL.SETT/EXP";


                // Any string not listed, including an empty one, gives an empty string.
                return result;
        }

        /// <summary>
        /// Maps "0" to OFF and "1" to ON and returns any other string unchanged. The export relies
        /// on this to tell OFF from every other value of column 13.
        /// </summary>
        private string GetOnOFF(string str)
        {
            string result = str;
            if (str == "0")
                result = "OFF";
            else
                if (str == "1")
                    result = "ON";

            return result;

        }
        /// <summary>
        /// Maps "0" to Net and "1" to Gross and returns any other string unchanged.
        /// </summary>
        private string GetGrossNet(string str)
        {
            string result = str;
            if (str == "0")
                result = "Net";
            else
                if (str == "1")
                    result = "Gross";

            return result;
        }


    }
}
