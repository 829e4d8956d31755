/*
 * Tests the incident wrapper against the seeded WFServerStub server. Each test first starts
 * Expense incidents through TaskTests.Start, then loads them by number. It checks status and step
 * status, abort and delete, variables, direct activation and the engine-context calls. CheckTaskId
 * reads the server's task list directly, so tests can reach a task whose ID the wrapper never
 * handed out.
 */
using System;
using System.Linq;
using System.Text;
using Rensatix.WFServer;
using WFServerStub;
using Xunit;

namespace ObsaLix.Tests
{
	public class IncidentTests : SeededTest
	{
		/// <summary>
		/// Fails the test at once if the incident cannot be loaded, so the callers' assertions
		/// always run on a loaded incident.
		/// </summary>
		private static Incident Load(int nIncident)
		{
			Incident inc = new Incident();
			Assert.True(inc.LoadIncident("Expense", nIncident));
			return inc;
		}

		private static string CheckTaskId(int nIncident)
		{
			// Single throws when no task or more than one task matches, so this helper only works
			// while the incident's Check step has been activated exactly once.
			return Server.Current.Tasks.Single(t => t.Props.tdwIncidentNo == nIncident && t.Props.tbstrStepLabel == "Check").Props.tbstrTaskID;
		}

		[Fact]
		public void LoadsIncidentWithItsStatusAndSteps()
		{
			TaskTests.Start("Taxi", 1);
			Incident inc = Load(1);
			Assert.Equal("Expense", inc.strProcessName);
			Assert.Equal(3, inc.nVersion);
			Assert.Equal(1, inc.nIncidentNo);
			Assert.Equal("Taxi", inc.strIncidentSummary);
			Assert.Equal("acc", inc.strIncidentOwner);
			// Only incident 1 exists in this test, so number 0 and number 9 must both fail to
			// load.
			Assert.False(new Incident().LoadIncident("Expense", 0));
			Assert.False(new Incident().LoadIncident("Expense", 9));

			Incident.Status status;
			Assert.True(inc.GetIncidentStatus(out status));
			Assert.Equal(IncidentStatuses.INCIDENT_STATUS_ACTIVE, status.nIncidentStatus);
			Assert.True(status.dStartTime > 0);
			// The incident is still active, and its end time stays 0 until it completes or is
			// aborted.
			Assert.Equal(0, status.dCompleteTime);
			Incident.Status.StepStatus[] steps = status.TaskStatuses;
			// The status lists only the steps that have tasks so far. Approve and End, later steps
			// of Expense, are not yet in it.
			Assert.Equal(new[] { "Request", "Check" }, steps.Select(s => s.strStepName));
			Assert.Equal(StepTypes.STEP_TYPE_BEGIN, steps[0].nStepType);
			Assert.Equal("acc", steps[0].strStepRecipient);
			Assert.Equal(TaskStatuses.TASK_STATUS_COMPLETED, steps[0].nStepStatus);
			Assert.Equal(0, steps[0].nStepSubStatus);
			Assert.True(steps[0].dtEndTime >= steps[0].dtStartTime);
			Assert.Equal("Approvers", steps[1].strStepRecipient);
			// Check is addressed to a group, so its task waits in the group's queue instead of
			// being active for one user.
			Assert.Equal(TaskStatuses.TASK_STATUS_INQUEUE, steps[1].nStepStatus);

			byte[] gif;
			Assert.True(status.GetGraphicalStatus("Expense", 1, 3, out gif));
			// Only the six-byte GIF header is compared, not the image itself.
			Assert.Equal("GIF89a", Encoding.ASCII.GetString(gif, 0, 6));
			Assert.False(status.GetGraphicalStatus("Expense", 9, 3, out gif));
			Assert.Null(gif);
		}

		[Fact]
		public void AbortsStepsAndIncidentsAndDeletesOnlyStoppedOnes()
		{
			TaskTests.Start("Taxi", 1);
			TaskTests.Start("Hotel", 2);
			Incident first = Load(1), second = Load(2);
			Assert.False(second.AbortStep("Check"));	// its task still waits in the queue
			string strError;
			// cash takes the first incident's queued Check task. That makes it active, and only
			// this active task lets AbortStep succeed on the first incident.
			new Task().InitializeFromNextQueueTask("cash", out strError);
			Assert.True(first.AbortStep("Check"));
			int nStatus;
			Assert.True(first.GetStepStatus("Check", out nStatus));
			Assert.Equal((int)UServLib.WFSTEP_STATUS.WF_ABORTED_STEP, nStatus);
			Assert.True(second.GetStepStatus("Check", out nStatus));
			// The second incident's Check task is still queued, and a queued task counts as open,
			// so its step stays running.
			Assert.Equal((int)UServLib.WFSTEP_STATUS.WF_RUNNING_STEP, nStatus);

			// A running incident cannot be deleted; it must be aborted or completed first.
			Assert.False(first.DeleteIncident(out strError));
			Assert.True(first.AbortIncident("acc", "duplicate", out strError));
			Incident.Status status;
			first.GetIncidentStatus(out status);
			Assert.Equal(IncidentStatuses.INCIDENT_STATUS_ABORTED, status.nIncidentStatus);
			Assert.True(first.DeleteIncident(out strError));
			Assert.False(first.DeleteIncident(out strError));
			// After a successful delete, the incident is gone, so a second delete reports it as
			// not found.
			Assert.Equal("The requested item was not found on the server.", strError);
			Assert.False(new Incident().LoadIncident("Expense", 1));
			Assert.True(Load(2).GetIncidentStatus(out status));
		}

		[Fact]
		public void VariablesStepLabelsAndDirectActivation()
		{
			TaskTests.Start("Taxi", 7);
			Incident inc = Load(1);
			object objValue;
			object[] values;
			string strError;
			Assert.True(inc.GetVariableValue("AMOUNT", out objValue, out strError));
			Assert.Equal(7, objValue);
			Assert.False(inc.GetVariableValue("NOPE", out objValue, out strError));
			Assert.True(inc.SetVariableValue("NOTE", "checked", out strError));
			Assert.True(inc.SetVariableValues("LIST", new object[] { 1, 2 }, out strError));
			// Index 2 is one past the end of the two-item list, so the value is appended, giving
			// 1, 2, 3.
			Assert.True(inc.SetVariableValueAtIndex("LIST", 3, 2, out strError));
			Assert.True(inc.SaveVariables());
			Assert.True(inc.SetVariableValue("NOTE", "unsaved", out strError));
			// Reloading drops the unsaved "unsaved" NOTE and restores the saved "checked" value,
			// which the Check task then reads.
			Assert.True(inc.ReloadVariables());
			Assert.True(inc.GetVariableValues("LIST", out values, out strError));
			Assert.Equal(new object[] { 1, 2, 3 }, values);
			Assert.True(inc.GetVariableValueAtIndex("LIST", 1, out objValue, out strError));
			Assert.Equal(2, objValue);
			Task check = TaskTests.Open(CheckTaskId(1));
			check.GetVariableValue("NOTE", out objValue, out strError);
			Assert.Equal("checked", objValue);

			// LIST was saved above but is not among the expected names.
			Assert.Equal(new[] { "AMOUNT", "NOTE" }, inc.GetVariableNames());
			Assert.Equal(new[] { "Request", "Check", "Approve", "End" }, inc.GetProcessStepLabels());
			int nStatus;
			Assert.True(inc.GetStepStatus("Approve", out nStatus));
			Assert.Equal((int)UServLib.WFSTEP_STATUS.WF_NOT_ACTIVATED_STEP, nStatus);
			Assert.True(inc.DirectActivateStep("Approve"));
			Assert.True(inc.GetStepStatus("Approve", out nStatus));
			Assert.Equal((int)UServLib.WFSTEP_STATUS.WF_RUNNING_STEP, nStatus);
			// Direct activation gives Approve to its own recipient, fin, without the Check task
			// being sent.
			Assert.Equal("fin", Server.Current.Tasks.Last().Props.tbstrAssignedToUser);
		}

		[Fact]
		public void EngineContextAllowsMethodsByItsEvent()
		{
			TaskTests.Start("Taxi", 1);
			string strProcess = "Expense", strError;
			int nIncident = 1;
			Incident inc;
			Task task;
			object objValue;
			// Under the routing-rule event, task variables can be read. Send and reading incident
			// variables are refused with the context error.
			Assert.True(Incident.ReCreateEngineContext(ref strProcess, ref nIncident, CheckTaskId(1), (int)UServLib.RensatixEvent.UEVENT_ROUTING_RULE, out inc, out task));
			Assert.Equal("Taxi", inc.strIncidentSummary);
			Assert.Equal("Check", task.strStepName);
			Assert.True(task.GetVariableValue("AMOUNT", out objValue, out strError));
			Assert.Equal(1, objValue);
			int nNo = 1;
			Assert.False(task.Send(null, null, null, ref nNo, out strError));
			Assert.Equal("This function is not available in the current context.", strError);
			Assert.False(inc.GetVariableValue("AMOUNT", out objValue, out strError));
			task.SetEvalInfo("2", 9, DateTime.Now, "info");

			// Under the new-incident event, access is reversed: incident variables can be read,
			// task variables cannot.
			Assert.True(Incident.ReCreateEngineContext(ref strProcess, ref nIncident, CheckTaskId(1), (int)UServLib.EventsForContext.E_NEW_INCIDENT, out inc, out task));
			Assert.True(inc.GetVariableValue("AMOUNT", out objValue, out strError));
			Assert.False(task.GetVariableValue("AMOUNT", out objValue, out strError));
			Assert.Throws<Exception>(() => inc.ActivateStepAfterTask(ref task, "Nope", false));
			// The failed activation of an unknown step leaves the Check task queued.
			Assert.Equal((int)MGlobalStructsLib.TaskStatus.TASK_STATUS_INQUEUE, TaskTests.Open(CheckTaskId(1)).nTaskStatus);
			Assert.True(inc.ActivateStepAfterTask(ref task, "Approve", false));
			// Activating a step after a task completes that task, here Check, and activates the
			// named step Approve.
			Assert.Equal((int)MGlobalStructsLib.TaskStatus.TASK_STATUS_COMPLETE, TaskTests.Open(CheckTaskId(1)).nTaskStatus);
			Task approve = TaskTests.Open(Server.Current.Tasks.Last().Props.tbstrTaskID);
			Assert.Equal("Approve", approve.strStepName);
			Assert.True(inc.DirectActivateStepEx(ref task, "Approve"));
			int nUserType = 1;
			string strUser = "cash";
			// User type 1 with cash activates the context task's step, Check, again for cash as
			// its user.
			Assert.True(inc.ActivateStepWithRecipient(ref task, ref nUserType, ref strUser));
			Assert.Equal("cash", Server.Current.Tasks.Last().Props.tbstrAssignedToUser);
			Assert.Equal("Check", Server.Current.Tasks.Last().Props.tbstrStepLabel);
			// An Incident that was never loaded refuses the activation.
			Assert.False(new Incident().ActivateStepWithRecipient(ref task, ref nUserType, ref strUser));

			byte[] blob = { 1, 2, 3 };
			Assert.True(inc.CallDotNetCode(null, ref blob));
			Assert.Null(blob);	// the buffer comes back as the reply, and the stand-in runs no code that replies
			blob = new byte[] { 1, 2, 3 };
			Assert.True(inc.CallDotNetCode(task, ref blob));
			blob = new byte[] { 1, 2, 3 };
			Assert.True(inc.CallWebService(ref blob));
			Assert.Null(blob);
			// The server logs one entry per call, in call order. Only the call that was given a
			// task carries that task's ID.
			Assert.Equal(new[] { "DotNet:102::3", "DotNet:102:" + task.strTaskId + ":3", "WebService:102::3" }, Server.Current.Incidents[0].Calls);
		}
	}
}
