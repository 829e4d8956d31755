namespace ProjectLogistics
{
    public partial class Approval1
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.UserControl UserInfo1;
        protected global::System.Web.UI.WebControls.Label fld_ITEMNAME;
        protected global::System.Web.UI.WebControls.Label fld_ITEMNO;
        protected global::System.Web.UI.WebControls.Label fld_ITEMSCALE;
        protected global::System.Web.UI.WebControls.Label fld_ITEMCASE;
        protected global::System.Web.UI.WebControls.Label fld_COSTBELONG;
        protected global::System.Web.UI.WebControls.Label fld_ITEMNUMBER;
        protected global::System.Web.UI.WebControls.Label fld_REIMAMOUNT;
        protected global::System.Web.UI.WebControls.Label fld_UPPER;
        protected global::System.Web.UI.WebControls.Label fld_ACCOUNT;
        protected global::System.Web.UI.WebControls.Label fld_BANK;
        protected global::System.Web.UI.WebControls.Label fld_BANKID;
        protected global::System.Web.UI.WebControls.Label fld_DESCRIBE;
        protected global::System.Web.UI.WebControls.Repeater fld_detail_PROC_ITEMREIM_DETAIL;
        protected global::System.Web.UI.UserControl Attachments1;
        protected global::System.Web.UI.UserControl ApprovalHistory1;
        protected global::System.Web.UI.UserControl ButtonList1;
    }
}
