namespace ProjectLogistics
{
    public partial class NewRequest
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.UserControl UserInfo1;
        protected global::System.Web.UI.WebControls.TextBox fld_ITEMNAME;
        protected global::System.Web.UI.WebControls.TextBox fld_ITEMNO;
        protected global::System.Web.UI.WebControls.TextBox fld_ITEMSCALE;
        protected global::System.Web.UI.WebControls.DropDownList fld_ITEMCASE;
        protected global::System.Web.UI.WebControls.TextBox fld_COSTBELONG;
        protected global::System.Web.UI.WebControls.Label lblITEMNUMBER;
        protected global::System.Web.UI.WebControls.TextBox fld_ITEMNUMBER;
        protected global::System.Web.UI.WebControls.Label lblAmount;
        protected global::System.Web.UI.WebControls.TextBox fld_REIMAMOUNT;
        protected global::System.Web.UI.WebControls.Label lblUpper;
        protected global::System.Web.UI.WebControls.TextBox fld_UPPER;
        protected global::System.Web.UI.WebControls.TextBox fld_ACCOUNT;
        protected global::System.Web.UI.WebControls.TextBox fld_BANK;
        protected global::System.Web.UI.WebControls.TextBox fld_BANKID;
        protected global::System.Web.UI.WebControls.TextBox fld_DESCRIBE;
        protected global::System.Web.UI.WebControls.Button btnAdd;
        protected global::System.Web.UI.WebControls.Repeater fld_detail_PROC_ITEMREIM_DETAIL;
        protected global::System.Web.UI.UserControl Attachments1;
        protected global::System.Web.UI.UserControl ApprovalHistory1;
        protected global::System.Web.UI.UserControl ButtonList1;
    }
}
