/*
 * Renders a read-only HTML table of the current incident's steps, one row per step with its name,
 * recipient, status label, start time and end time. Render gets the page's task through
 * Form.TaskOf, then loads that task's incident and its status. A new request (incident 0), a
 * failed load or a missing step list leaves only the header row.
 */
using System;
using System.Web;
using System.Web.UI;
using Rensatix.WFServer;

namespace ProcessControl
{
	/// <summary>
	/// The steps of the form's incident so far: step, recipient, status and times.
	/// </summary>
	public class ApprovalHistory : UserControl
	{
		/// <summary>
		/// Maps the five listed status codes to labels; any other code falls back to its number, so
		/// 7 renders as "7".
		/// </summary>
		private static string StatusText(int nStatus)
		{
			switch (nStatus)
			{
				case TaskStatuses.TASK_STATUS_ACTIVE: return "处理中";
				case TaskStatuses.TASK_STATUS_INQUEUE: return "排队中";
				case TaskStatuses.TASK_STATUS_COMPLETED: return "已完成";
				case TaskStatuses.TASK_STATUS_REJECTED: return "已退回";
				case TaskStatuses.TASK_STATUS_ABORTED: return "已中止";
			}
			return nStatus.ToString();
		}

		/// <summary>
		/// Times arrive as OLE Automation dates; 0 is treated as unset and renders as an empty
		/// cell.
		/// </summary>
		private static string TimeText(double dTime)
		{
			return dTime == 0 ? "" : DateTime.FromOADate(dTime).ToString("yyyy-MM-dd HH:mm:ss");
		}

		protected override void Render(HtmlTextWriter writer)
		{
			Task task = Form.TaskOf(Page);
			Incident inc = new Incident();
			Incident.Status status;
			writer.Write("<table class=\"history\" id=\"" + ClientID + "\"><tr><th>步骤</th><th>处理人</th><th>状态</th><th>开始</th><th>完成</th></tr>");
			if (task.nIncidentNo != 0 && inc.LoadIncident(task.strProcessName, task.nIncidentNo) && inc.GetIncidentStatus(out status) && status.TaskStatuses != null)
				foreach (Incident.Status.StepStatus step in status.TaskStatuses)
					writer.Write("<tr><td>" + HttpUtility.HtmlEncode(step.strStepName) + "</td><td>" + HttpUtility.HtmlEncode(step.strStepRecipient) + "</td><td>"
						+ StatusText(step.nStepStatus) + "</td><td>" + TimeText(step.dtStartTime) + "</td><td>" + TimeText(step.dtEndTime) + "</td></tr>");
			writer.Write("</table>");
		}
	}
}
