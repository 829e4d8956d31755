/*
 * Exercises task lists against seeded workflow data. Each test first runs Prepare, which starts
 * three Expense incidents and has cash take two Check tasks, leaving the third in fin's queue. The
 * tests then load tasks through filters, queues, assignments and saved views, and compare counts,
 * incident numbers and ordering. Load and Filter build the filters and flatten a loaded Tasklist
 * into an array. The view test also edits a TasklistView, saves it under new names and reads it
 * back through the user. Those saves are checked for plain, empty and shorter stored view data.
 */
using System;
using System.IO;
using System.Linq;
using Rensatix.OC;
using Rensatix.WFServer;
using Xunit;

namespace ObsaLix.Tests
{
	public class TasklistTests : SeededTest
	{
		/// <summary>
		/// Fails the test if loading fails, then copies the tasks by index from 0 to
		/// GetTasksCount() - 1 so callers can use LINQ on them.
		/// </summary>
		private static Task[] Load(TasklistFilter filter)
		{
			Tasklist list = new Tasklist();
			Assert.True(list.LoadFilteredTasks(filter));
			return Enumerable.Range(0, list.GetTasksCount()).Select(i => list.GetAt(i)).ToArray();
		}

		/// <summary>
		/// Builds a filter for one user name and mask, leaving every other criterion at its
		/// default.
		/// </summary>
		private static TasklistFilter Filter(string strUser, int nMask)
		{
			TasklistFilter filter = new TasklistFilter();
			filter.strArrUserName = new[] { strUser };
			filter.nFiltersMask = nMask;
			return filter;
		}

		/// <summary>
		/// Three Expense incidents; cash takes the first two Check tasks from the queue.
		/// </summary>
		private static void Prepare()
		{
			TaskTests.Start("Taxi", 1);
			TaskTests.Start("Hotel", 2);
			TaskTests.Start("Taxi back", 3);
			string strError;
			Assert.True(new Task().InitializeFromNextQueueTask("cash", out strError));
			Assert.True(new Task().InitializeFromNextQueueTask("cash", out strError));
		}

		[Fact]
		public void FilterMembersAndDateModesSelectTasks()
		{
			Prepare();
			// Applies the setter to a fresh cash Current filter and checks that loading and
			// GetTaskCountForFilter agree on the count. The second filter is built anew through
			// With, so both calls see the same criteria without sharing an object.
			Func<Action<TasklistFilter>, int> count = set =>
			{
				TasklistFilter filter = Filter("cash", Filters.nFilter_Current);
				set(filter);
				Assert.Equal(Load(filter).Length, (int)new Tasklist().GetTaskCountForFilter(Filter("cash", Filters.nFilter_Current).With(set)));
				return Load(filter).Length;
			};
			double dToday = DateTime.Today.ToOADate();
			// With no extra criteria, cash sees the two Check tasks it took in Prepare. Each later
			// line narrows that pair.
			Assert.Equal(2, count(f => { }));
			Assert.Equal(2, count(f => f.strProcessNameFilter = "Expense"));
			Assert.Equal(0, count(f => f.strProcessNameFilter = "Other"));
			// "taxi" matches only "Taxi": incident 3, "Taxi back", is still in fin's queue, so it
			// never reaches cash's list.
			Assert.Equal(1, count(f => f.strSummaryFilter = "taxi"));
			Assert.Equal(2, count(f => f.strStepLabelFilter = "Check"));
			Assert.Equal(0, count(f => f.strStepLabelFilter = "Approve"));
			Assert.Equal(0, count(f => { f.nPriorityStart = 1; f.nPriorityEnd = 1; }));
			Assert.Equal(2, count(f => { f.nPriorityStart = 2; f.nPriorityEnd = 3; }));
			Assert.Equal(1, count(f => f.nIncidentNo = 2));
			// Only the ranges covering today + 2 match, so the seeded dates of both tasks fall on
			// that day. Today alone, today..today+1 and a one-day span from today all give 0,
			// while today+2 and ranges up to today+3 give 2.
			Assert.Equal(0, count(f => f.SetDateFilterToToday()));
			Assert.Equal(2, count(f => f.SetDateFilterToSpecificDay(dToday + 2)));
			Assert.Equal(2, count(f => f.SetDateFilterRelativeToToday(0, 3)));
			Assert.Equal(0, count(f => f.SetDateFilterRelativeToToday(0, 1)));
			Assert.Equal(2, count(f => f.SetDateFilter(dToday, dToday + 3)));
			Assert.Equal(0, count(f => f.SetDateFilterSpan(dToday, 1)));

			TasklistFilter sorted = Filter("cash", Filters.nFilter_Current);
			// Sorting on column 209 with direction 0 puts incident 2 before 1. The view test later
			// gets 1, 2 with direction 1.
			sorted.SetSortOrder(209, 0);
			Assert.Equal(new[] { 2, 1 }, Load(sorted).Select(t => t.nIncidentNo));

			// The start step S1 is the only Initiate task, both for acc and for the Anonymous
			// user.
			Assert.Equal("S1", Load(Filter("acc", Filters.nFilter_Initiate)).Single().strTaskId);
			Assert.Equal("S1", Load(Filter("Anonymous", Filters.nFilter_Initiate)).Single().strTaskId);
			// acc's Complete list holds the three incidents started in Prepare. The Archive list
			// is still empty.
			Assert.Equal(3, Load(Filter("acc", Filters.nFilter_Complete)).Length);
			Assert.Empty(Load(Filter("acc", Filters.nFilter_Archive)));

			int nIncident = 0;
			string strError;
			Task check = Load(Filter("cash", Filters.nFilter_Current))[0];
			// Sending cash's first task moves that incident to fin's Approve step. That step
			// counts as both overdue and urgent, while cash is left with nothing overdue.
			Assert.True(check.Send(null, null, null, ref nIncident, out strError));
			Assert.Equal("Approve", Load(Filter("fin", Filters.nFilter_Overdue)).Single().strStepName);
			Assert.Single(Load(Filter("fin", Filters.nFilter_Urgent)));
			Assert.Empty(Load(Filter("cash", Filters.nFilter_Overdue)));
		}

		[Fact]
		public void TasklistsWalkTheirTasksAndQueues()
		{
			Prepare();
			Tasklist queue = new Tasklist();
			// fin's queue holds only incident 3, because cash took incidents 1 and 2. Stepping
			// past the single entry returns null.
			Assert.True(queue.LoadQueueTasks("fin"));
			Assert.Equal(3, queue.GetFirstTask().nIncidentNo);
			Assert.Equal(1, queue.GetTasksCount());
			Assert.Null(queue.GetNextTask());

			Tasklist list = new Tasklist();
			Assert.True(list.LoadFilteredTasks(Filter("acc", Filters.nFilter_Complete)));
			// The cursor stays on the last task when GetNextTask runs off the end. That is why
			// GetPrevTask then returns incident 2 rather than 3.
			Assert.Equal(1, list.GetFirstTask().nIncidentNo);
			Assert.Equal(2, list.GetNextTask().nIncidentNo);
			Assert.Equal(3, list.GetNextTask().nIncidentNo);
			Assert.Null(list.GetNextTask());
			Assert.Equal(2, list.GetPrevTask().nIncidentNo);
			Assert.Equal(3, list.GetAt(2).nIncidentNo);
			// GetAt is zero-based and returns null past the end rather than throwing. An empty
			// Tasklist behaves the same for count and first task.
			Assert.Null(list.GetAt(3));
			Assert.Equal(0, new Tasklist().GetTasksCount());
			Assert.Null(new Tasklist().GetFirstTask());

			Task mine = Load(Filter("cash", Filters.nFilter_Current))[0];
			// After the task is assigned to acc it no longer lists under cash's assigned tasks. It
			// lists under "Approvers".
			Assert.True(mine.AssignTask("acc"));
			Tasklist assigned = new Tasklist();
			Assert.True(assigned.LoadAssignedTasks("cash"));
			Assert.Equal(0, assigned.GetTasksCount());
			Assert.True(assigned.LoadAssignedTasks("Approvers"));
			Assert.Equal(mine.strTaskId, assigned.GetFirstTask().strTaskId);

			Task init = new Task();
			Assert.True(init.InitializeFromInitiateTaskId("acc", "S1"));
			int nIncident = 0;
			string strError;
			// Sends a new incident from S1 with the third argument "No amount". That incident
			// becomes the second entry in fin's queue, whose one data-bound column holds an empty
			// value.
			Assert.True(init.Send(null, null, "No amount", ref nIncident, out strError));
			Assert.True(queue.LoadQueueTasks("fin"));
			Assert.Equal("", queue.GetAt(1).DataBoundColumns.Single().strColumnValue);
		}

		[Fact]
		public void ViewsListTheirTasksAndSaveAsAddsAView()
		{
			Prepare();
			User cash;
			new OrgChart().FindUser("cash", null, 0, out cash);
			Tasklist list = new Tasklist();
			// Loading by view name uses each view's stored filter: Inbox gives cash's two tasks,
			// Completed gives acc's three, and Initiate gives S1. An unknown view name makes the
			// load return false.
			Assert.True(list.LoadViewTasks("cash", "Inbox"));
			Assert.Equal(2, list.GetTasksCount());
			Assert.True(list.LoadViewTasks("acc", "Completed"));
			Assert.Equal(3, list.GetTasksCount());
			Assert.True(list.LoadViewTasks("acc", "Initiate"));
			Assert.Equal("S1", list.GetFirstTask().strTaskId);
			Assert.False(list.LoadViewTasks("acc", "No such view"));

			TasklistView view;
			Assert.True(cash.GetTaskListView("Inbox", out view));
			Assert.Equal(12, view.GetButtonCount());
			Assert.Equal(9, view.GetColumnCount());
			TasklistView.ViewColumn column;
			// Column indexes are zero-based, so index 9 of the nine columns yields null. After
			// column 8 is removed, removing index 8 again fails.
			view.GetColumnAt(2, out column);
			Assert.Equal("Incident #", column.strName);
			view.GetColumnAt(9, out column);
			Assert.Null(column);
			Assert.True(view.RemoveColumnAt(8));
			Assert.False(view.RemoveColumnAt(8));
			Assert.False(view.bDataBoundView);
			// Adding a column with data binding switches the whole view to a data-bound view.
			Assert.True(view.AddColumn(300, "AMOUNT", 80, true, true));
			Assert.True(view.bDataBoundView);
			// Button 11 is replaced by "Mine" with its show flag off, so the saved view keeps 12
			// buttons.
			Assert.True(view.RemoveButtonAt(11));
			Assert.True(view.AddButton(20, "Mine", false));
			TasklistView.ViewButton button;
			view.GetButtonAt(11, out button);
			Assert.Equal("Mine", button.strText);
			User[] associates;
			view.GetAssociates(out associates);
			Assert.Equal("cash", associates.Single().strUserName);
			// A view's associates are filled only for a view read from a user. A new view gives an
			// empty array, not null.
			new TasklistView().GetAssociates(out associates);
			Assert.Empty(associates);

			TasklistFilter filter = new TasklistFilter();
			filter.nFiltersMask = Filters.nFilter_Current;
			filter.strSummaryFilter = "hotel";
			view.SetFilter(filter);
			view.GetFilter(out filter);
			Assert.Equal("hotel", filter.strSummaryFilter);
			view.nSortColID = 209;
			// Saving under a new name appends it after the four default views. It leaves the
			// default views untouched, as Archive's button 11 still shows.
			Assert.True(view.SaveAs("Hotels", "cash"));

			string[] names;
			Assert.True(cash.GetViewList(out names));
			Assert.Equal(new[] { "Initiate", "Inbox", "Completed", "Archive", "Hotels" }, names);
			TasklistView archive, saved;
			Assert.True(cash.GetTaskListView("Archive", out archive));
			archive.GetButtonAt(11, out button);
			Assert.True(button.bShowIt);
			// The summary filter "hotel" matches "Hotel" regardless of case, so the saved view
			// loads incident 2 alone.
			Assert.True(list.LoadViewTasks("cash", "Hotels"));
			Assert.Equal(2, list.GetFirstTask().nIncidentNo);
			Assert.Equal(1, list.GetTasksCount());
			Assert.True(cash.GetTaskListView("Hotels", out saved));
			Assert.True(saved.bDataBoundView);
			Assert.Equal(209, saved.nSortColID);
			saved.GetButtonAt(11, out button);
			Assert.Equal("Mine", button.strText);
			Assert.False(button.bShowIt);

			// With the summary filter cleared and direction 1, the same column 209 sorts cash's
			// tasks ascending: 1 then 2.
			filter.strSummaryFilter = "";
			view.SetFilter(filter);
			view.nSortDirection = 1;
			Assert.True(view.SaveAs("Ascending", "cash"));
			Assert.True(list.LoadViewTasks("cash", "Ascending"));
			Assert.Equal(1, list.GetFirstTask().nIncidentNo);
			Assert.Equal(2, list.GetNextTask().nIncidentNo);

			// stored views the server can't read give way to the saved one
			WFServerStub.Server.Current.GetPerson("cash").objViews = new byte[0];
			Assert.True(view.SaveAs("Hotels", "cash"));
			Assert.True(cash.GetViewList(out names));
			Assert.Equal(new[] { "Hotels" }, names);

			// views stored in the older format keep a column's data binding
			WFServerStub.Server.Current.GetPerson("cash").objViews = new byte[4];
			Assert.True(view.SaveAs("Older", "cash"));
			TasklistView older;
			Assert.True(cash.GetTaskListView("Older", out older));
			// The data-bound column added earlier ended up at index 8, because the old column 8
			// had been removed first.
			older.GetColumnAt(8, out column);
			Assert.Equal("AMOUNT", column.strName);
			Assert.True(column.bDatabound);

			// a view without a filter is not saved and leaves no temporary file behind (counted over ten tries,
			// since other programs make and remove temporary files too)
			int nTempFiles = Directory.GetFiles(Path.GetTempPath(), "tmp*").Length;
			for (int i = 0; i < 10; i++)
				Assert.False(new TasklistView().SaveAs("No filter", "cash"));
			Assert.True(Directory.GetFiles(Path.GetTempPath(), "tmp*").Length - nTempFiles < 10);
		}
	}

	/// <summary>
	/// Provides inline setup for filters in expressions.
	/// </summary>
	internal static class FilterExtensions
	{
		/// <summary>
		/// Runs the setter on the given filter and returns that same instance, so it changes the
		/// argument rather than a copy.
		/// </summary>
		public static TasklistFilter With(this TasklistFilter filter, Action<TasklistFilter> set)
		{
			set(filter);
			return filter;
		}
	}
}
