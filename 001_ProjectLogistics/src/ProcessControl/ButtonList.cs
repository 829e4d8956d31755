/*
 * Drives a form page's actions: a begin step shows only submit, and every other step shows approve
 * and return. Child controls are built in OnInit so their Click events are wired before post-back
 * events fire. OnLoad picks the buttons by step type and, on the first load of an existing
 * incident, fills the page through Form.Fill. Each click ends in Send, which gathers the page's
 * variables through Form.Collect, sends or returns the task, then reports the outcome and the next
 * step, with a link to that step's form when one is found.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Rensatix.WFServer;

namespace ProcessControl
{
	/// <summary>
	/// The form's buttons: submit on a begin step, approve and return on the others. Submit and approve
	/// raise BeforeSubmit; unless it is cancelled, the page's fields are sent with the task, and the
	/// control says what happened. On later steps it fills the page's fields from the task.
	/// </summary>
	public class ButtonList : UserControl
	{
		/// <summary>
		/// Raised for submit and approve but never for return; a handler sets Cancel to stop the
		/// send.
		/// </summary>
		public event CancelEventHandler BeforeSubmit;

		private Button btnSubmit = new Button();
		private Button btnApprove = new Button();
		private Button btnReturn = new Button();
		private Label lblMessage = new Label();
		private HyperLink lnkNext = new HyperLink();

		protected override void CreateChildControls()
		{
			btnSubmit.ID = "btnSubmit";
			btnSubmit.Text = "提交";
			btnSubmit.Click += delegate { Send(false); };
			btnApprove.ID = "btnApprove";
			btnApprove.Text = "同意";
			btnApprove.Click += delegate { Send(false); };
			btnReturn.ID = "btnReturn";
			btnReturn.Text = "退回";
			btnReturn.Click += delegate { Send(true); };
			lblMessage.ID = "lblMessage";
			lnkNext.ID = "lnkNext";
			lnkNext.Visible = false;
			foreach (Control control in new Control[] { btnSubmit, btnApprove, btnReturn, lblMessage, lnkNext })
				Controls.Add(control);
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			// Building the buttons this early lets ASP.NET find the posted button and raise its
			// Click during post-back.
			EnsureChildControls();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			Task task = Form.TaskOf(Page);
			bool bBegin = task.nStepType == StepTypes.STEP_TYPE_BEGIN;
			btnSubmit.Visible = bBegin;
			btnApprove.Visible = btnReturn.Visible = !bBegin;
			// Filling only on a non-post-back request keeps the user's edits from being
			// overwritten; a new request (incident 0) has nothing to load.
			if (!IsPostBack && task.nIncidentNo != 0)
				Form.Fill(Page, task);
		}

		private void Send(bool bReturn)
		{
			CancelEventArgs args = new CancelEventArgs();
			if (!bReturn && BeforeSubmit != null)
				BeforeSubmit(this, args);
			if (args.Cancel)
				return;
			Task task = Form.TaskOf(Page);
			Variable[] vars = Form.Collect(Page);
			int nIncident = 0;
			string strError;
			// The first value of the ITEMNUMBER variable, if present, is passed as the summary;
			// otherwise the summary is null.
			Variable number = Array.Find(vars, v => v.strVariableName == "ITEMNUMBER");
			string strSummary = number == null ? null : (string)number.objVariableValue[0];
			bool bSent = bReturn ? task.Return(vars, null, null, out strError) : task.Send(vars, null, strSummary, ref nIncident, out strError);
			if (!bSent)
			{
				lblMessage.Text = HttpUtility.HtmlEncode("发送失败：" + strError);
				return;
			}
			btnSubmit.Visible = btnApprove.Visible = btnReturn.Visible = false;
			// Only Send fills nIncident through its ref argument, so a return shows the task's own
			// incident number.
			if (bReturn)
				nIncident = task.nIncidentNo;
			lblMessage.Text = HttpUtility.HtmlEncode((bReturn ? "已退回" : "已发送") + "，流程实例 " + nIncident + "。" + NextStep(task.strProcessName, nIncident));
		}

		/// <summary>
		/// The step the incident waits on now, with the link to its form; or that it has completed.
		/// </summary>
		private string NextStep(string strProcess, int nIncident)
		{
			Incident inc = new Incident();
			Incident.Status status;
			if (!inc.LoadIncident(strProcess, nIncident) || !inc.GetIncidentStatus(out status))
				return "";
			if (status.nIncidentStatus == IncidentStatuses.INCIDENT_STATUS_COMPLETED)
				return "流程已结束。";
			// The first step still active or queued is reported as the next one; the link appears
			// only when that recipient's current task list for this incident holds a task.
			foreach (Incident.Status.StepStatus step in status.TaskStatuses)
				if (step.nStepStatus == TaskStatuses.TASK_STATUS_ACTIVE || step.nStepStatus == TaskStatuses.TASK_STATUS_INQUEUE)
				{
					TasklistFilter filter = new TasklistFilter();
					filter.strArrUserName = new[] { step.strStepRecipient };
					filter.nFiltersMask = Filters.nFilter_Current;
					filter.strProcessNameFilter = strProcess;
					filter.nIncidentNo = nIncident;
					Tasklist list = new Tasklist();
					if (list.LoadFilteredTasks(filter) && list.GetTasksCount() > 0)
					{
						lnkNext.NavigateUrl = list.GetFirstTask().strFormUrl;
						lnkNext.Text = step.strStepName;
						lnkNext.Visible = true;
					}
					return "下一步：" + step.strStepName + "（" + step.strStepRecipient + "）";
				}
			return "";
		}
	}
}
