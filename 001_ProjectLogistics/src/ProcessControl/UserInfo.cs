/*
 * Shows the applicant's name and department in read-only var_ text boxes, which Form.Collect still
 * sends as ApplicantName and CenterDepartment. The boxes are filled from the org chart only on the
 * first load of a new request (incident 0). On later loads they keep their view state or take
 * values from Form.Fill. AddNewRow and DeleteRow read a detail repeater's rows, change the list
 * and rebind it.
 */
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using Rensatix.OC;
using Rensatix.WFServer;

namespace ProcessControl
{
	/// <summary>
	/// The applicant block: the applicant's name and department (Name[ID]), filled from the user of a
	/// new request; it keeps the rows of the page's detail repeater across post-backs.
	/// </summary>
	public class UserInfo : UserControl
	{
		private TextBox var_ApplicantName = new TextBox();
		private TextBox var_CenterDepartment = new TextBox();

		protected override void CreateChildControls()
		{
			var_ApplicantName.ID = "var_ApplicantName";
			var_ApplicantName.ReadOnly = true;
			var_CenterDepartment.ID = "var_CenterDepartment";
			var_CenterDepartment.ReadOnly = true;
			Controls.Add(new LiteralControl("<div class=\"userinfo\">申请人 "));
			Controls.Add(var_ApplicantName);
			Controls.Add(new LiteralControl(" 部门 "));
			Controls.Add(var_CenterDepartment);
			Controls.Add(new LiteralControl("</div>"));
		}

		protected override void OnInit(System.EventArgs e)
		{
			base.OnInit(e);
			EnsureChildControls();
		}

		protected override void OnLoad(System.EventArgs e)
		{
			base.OnLoad(e);
			Task task = Form.TaskOf(Page);
			if (IsPostBack || task.nIncidentNo != 0)
				return;
			User user;
			Department dept;
			OrgChart oc = new OrgChart();
			if (oc.FindUser(task.strAssignedToUser, null, 0, out user))
			{
				var_ApplicantName.Text = user.strUserFullName;
				if (oc.FindDepartment(user.strDepartmentName, null, out dept))
					var_CenterDepartment.Text = dept.strDepartmentName + "[" + dept.strDepartmentID + "]";
			}
		}

		public void AddNewRow(Repeater table)
		{
			List<string[]> rows = Form.ReadRows(table);
			rows.Add(new string[Form.Columns(table).Count]);
			Form.Bind(table, rows);
		}

		public void DeleteRow(Repeater table, RepeaterCommandEventArgs e)
		{
			List<string[]> rows = Form.ReadRows(table);
			// ItemIndex matches the index in the list read back, because ReadRows follows the
			// order of table.Items.
			rows.RemoveAt(e.Item.ItemIndex);
			Form.Bind(table, rows);
		}
	}
}
