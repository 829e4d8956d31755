/*
 * Code-behind for the approval page; its Page_Load handler is empty, so any behaviour comes from
 * the markup and controls it hosts.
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
    public partial class Approval : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
