/*
 * Code-behind for the new-request page. On each load it subscribes to the button list's
 * BeforeSubmit event, and the handler builds an item number from a department prefix and the
 * current time. Add and row-command events pass the detail repeater to the UserInfo control, which
 * adds or deletes its rows.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ProcessControl;
using System.Web.Services;
using System.Web.Configuration;
using System.Web.UI.WebControls;
namespace ProjectLogistics
{
    public partial class NewRequest : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            ButtonList btn = ButtonList1 as ButtonList;
            // Subscribing here runs on every request, including postbacks, so the handler is
            // attached before the submit event is raised.
            btn.BeforeSubmit += new System.ComponentModel.CancelEventHandler(NewRequest_BeforeSubmit);
        }
        void NewRequest_BeforeSubmit(object sender, System.ComponentModel.CancelEventArgs e)
        {
            UserInfo userInfo = this.Page.FindControl("UserInfo1") as UserInfo;
            //获取文本框控件：先获取其父控件UserInfo，再通过FindControl获取文本框控件
            TextBox deptName=userInfo.FindControl("var_CenterDepartment") as TextBox;
            // If the department text matches no case, this stays empty and the number begins with
            // "-".
            string DeptSymbol="";
            // 流程中心单号前缀
            switch (deptName.Text)
            {
                case "运营管理中心[10003810]":
                    DeptSymbol="YY";
                    break;
                case "市场部[1005053]":
                    DeptSymbol="SC";
                    break;
                case "质量安全部[1005056]":
                    DeptSymbol="ZL";
                    break;
                case "国际服务部[10003819]":
                    DeptSymbol="GJ";
                    break;
                case "财务部[1005051]":
                    DeptSymbol="CW";
                    break;
                case "人力资源部[1005052]":
                    DeptSymbol="RL";
                      break;
                 case "服务中心[1005069]":
                    DeptSymbol="FW";
                      break;
                case "咨询中心[1005081]":
                    DeptSymbol="ZX";
                     break;
               case "技术中心[10003812]":
                    DeptSymbol="JS";
                     break;
                case "工程中心[1005062]":
                    DeptSymbol="GC";
                    break;
                case "软件中心[1005086]":
                    DeptSymbol="RJ";
                    break;  
            }
            DateTime currentDate = System.DateTime.Now;
            // The 18-character timestamp is cut to 17 digits, dropping the last fraction digit and
            // leaving milliseconds.
            lblITEMNUMBER.Text = DeptSymbol + "-" + currentDate.ToString("yyyyMMddHHmmssffff").Substring(0, 17);
            // Both values come from the same currentDate, so the label and the field always match.
            fld_ITEMNUMBER.Text = DeptSymbol + "-" + currentDate.ToString("yyyyMMddHHmmssffff").Substring(0, 17);
 
        }

        protected void btnAdd_Click(object sender, EventArgs e)
        {
            UserInfo userInfo = this.Page.FindControl("UserInfo1") as UserInfo;
            // Row creation is handled by UserInfo, which receives the detail repeater.
            userInfo.AddNewRow(fld_detail_PROC_ITEMREIM_DETAIL);
        }
        protected void fld_detail_PROC_ITEMREIM_DETAIL_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            UserInfo userInfo = this.Page.FindControl("UserInfo1") as UserInfo;
            // The command arguments are passed through so UserInfo can identify the row to remove.
            userInfo.DeleteRow(fld_detail_PROC_ITEMREIM_DETAIL, e);
        }
    }
}
