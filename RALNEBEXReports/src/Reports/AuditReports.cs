using CrystalDecisions.CrystalReports.Engine;

namespace RALNEBEXReports.Reports
{
    /// <summary>Audit of product-wise scrip basket templates.</summary>
    public class AuditProductwiseSBTemplateRpt : ReportClass
    {
        public AuditProductwiseSBTemplateRpt() : base("tbl_AuditProductScripBasketTemplateView") { }
    }

    /// <summary>Audit of quantity and value limit templates.</summary>
    public class AuditQVL : ReportClass
    {
        public AuditQVL() : base("tbl_AuditLimitTemplateView") { }
    }

    /// <summary>Audit trail of the surveillance master.</summary>
    public class NSE_AuditTrailSurv : ReportClass
    {
        public NSE_AuditTrailSurv() : base("tbl_AuditSurveillanceMasterView") { }

        public Section Section2 { get; } = new Section(new TextObject("Text32", "Text32"));
    }
}
