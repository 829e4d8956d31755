using System;
using MGlobalStructsLib;
using System.Runtime.InteropServices;
using ULTSECLib;
namespace Rensatix.WFServer
{
	/// <summary>
	/// This object describes a set of filters that retrieves the result set of a Raw Tasklist object.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[GuidAttribute("992018BF-0F02-4d5e-AE55-27220041E687")]
	public class TasklistFilter : MarshalByRefObject, ITasklistFilter
	{
		/// <summary>
		/// Created in the constructor. Only sort orders go into this native object, through
		/// SetSortOrder. The other filter values are kept in this class and read by
		/// TasklistView.SaveAs.
		/// </summary>
		internal MUTaskFilterClass taskFilter;
		private int m_nFiltersMask;
		private string	m_strProcessNameFilter;
		private string	m_strSummaryFilter;
		private string	m_strStepLabelFilter;
		private int m_nPriorityStart;
		private int m_nPriorityEnd;
		/// <summary>
		/// Public so TasklistView.SaveAs can write them directly. m_nDateType decides which of the
		/// date fields mean anything; the others keep whatever earlier calls left in them.
		/// </summary>
		public double m_dStartDate;
		public double m_dEndDate;
		public int m_nStartingDaysOfDueDateRelativeFromToday;
		public int m_nEndingDaysOfDueDateRelativeFromToday;
		public int m_nDateType;
		private int m_nIncidentNo;
		private string[] m_strArrUserName;
		internal double m_Span;
		
		/// <summary>
		/// Ascertains which filters (by GUI field) are applied.
		/// Filters are defined in Filters.ocx are used to bitmask these bits using Or.
		/// Alternately, use the following native constants 
		/// <UL>
		/// <br>Initiate = 1</br>
		/// <br>Urgent = 2</br>
		/// <br>Overdue = 4</br>
		/// <br>Current = 8</br>
		/// <br>Complete = 16</br>
		/// <br>Archive = 32</br>
		/// </UL>
		/// </summary>
		public int nFiltersMask
		{
			// Bits are combined with Or. TasklistView.SaveAs tests only the six Filters bits (1 to
			// 32) one by one, so any higher bit set here is not saved.
			get{ return m_nFiltersMask; }
			set{ m_nFiltersMask = value; }
		}
		/// <summary>
		/// A text string whose value filters the processes by process name in the
		/// task list.  Wildcards (*) may be used to return multiple processes if
		/// there is more than one process that matches the specified process name.
		/// </summary>
		public string strProcessNameFilter
		{
			get{ return m_strProcessNameFilter; }
			set{ m_strProcessNameFilter = value; }
		}
		/// <summary>
		/// A text string whose value filters incidents tasklist by incident
		/// subject (SQL Server databases only).  Wildcards (*) may be used to
		/// retrieve incidents from multiple subjects.
		/// </summary>
		public string strSummaryFilter
		{
			get{ return m_strSummaryFilter; }
			set{ m_strSummaryFilter = value; }
		}
		/// <summary>
		/// A text string whose value filters incidents tasklist by step label
		/// (SQL Server databases only).  Wildcards (*) may be used to retrieve
		/// incidents from multiple subjects.
		/// </summary>
		public string strStepLabelFilter
		{
			get{ return m_strStepLabelFilter; }
			set{ m_strStepLabelFilter = value; }
		}
		/// <summary>
		/// Filters the incidents tasklist to only show incidents
		/// with a priority number greater than or equal to the value
		/// of this value (SQL Server databases only).
		/// </summary>
		public int nPriorityStart
		{
			get{ return m_nPriorityStart; }
			set{ m_nPriorityStart = value; }
		}
		/// <summary>
		/// Filters the incident tasklist to only show incidents
		/// with a priority number less than or equal to the value
		/// of this value (SQL Server databases only).  To filter
		/// a single priority value, set this value equal to nPriorityStart.
		/// </summary>
		public int nPriorityEnd
		{
			get{ return m_nPriorityEnd; }
			set{ m_nPriorityEnd = value; }
		}
		/// <summary>
		/// Filters tasks by incident number and subject (which is used to
		/// optimize SQL Server tasklist queries).
		/// Only tasks for which the task's incident number and
		/// subject match exactly the specified values will be
		/// returned in the tasklist.
		/// </summary>
		public int nIncidentNo
		{
			get{ return m_nIncidentNo; }
			set{ m_nIncidentNo = value; }
		}
		/// <summary>
		/// Filters tasks by user.  If this property is set,
		/// tasks that do not apply to the specified users
		/// will not be included in the tasklist.  This applies
		/// to both SQL Server and Raw databases, but was primarily
		/// added for optimizing SQL Server tasklist queries.
		/// </summary>
		public string[] strArrUserName
		{
			get{ return m_strArrUserName; }
			set{ m_strArrUserName = value; }
		}
		/// <summary>
		/// Calls the native constructor to initialize internal
		/// structures.  Don't call this directly, as it is taken care
		/// of by the TasklistDispatcher object.
		/// </summary>
		public TasklistFilter()
		{
			// Created up front so SetSortOrder can call into it without a null check. The
			// finalizer releases it.
			taskFilter = new MUTaskFilterClass();	// start this engine too
			m_nIncidentNo = -1;
			m_strArrUserName = null;
			// Text filters start empty, not null. The setters still accept null, and
			// TasklistView.SaveAs turns null back into an empty string before writing.
			m_strProcessNameFilter = "";
			m_strStepLabelFilter = "";
			m_strSummaryFilter = "";
		}
		/// <summary>
		/// Explicitly releases COM DLL's
		/// </summary>
		~TasklistFilter()
		{
			// Runs on the finalizer thread. The IsComObject test keeps ReleaseComObject from
			// throwing when taskFilter is not a COM wrapper.
			if(taskFilter!=null)
				if (Marshal.IsComObject(taskFilter)) Marshal.ReleaseComObject(taskFilter);
		}
		/// <summary>
		/// Filters the tasklist to only show tasks or incidents
		/// (depending on the type of tasklist the filter is applied
		/// to) that fall between the specified dates.
		/// </summary>
		/// <param name="startDate">The starting date that filters the tasklist.  Tasks and incidents occurring after or on this date will be shown</param>
		/// <param name="endDate">The ending date for the date filter.  Tasks and incidents occurring on or before this date will be shown</param>
		public void SetDateFilter(double startDate, double endDate)
		{
			this.m_dStartDate = startDate;
            this.m_dEndDate = endDate;
			// Both stored dates apply for a range. The relative day offsets are left unchanged and
			// are still written when the view is saved.
			this.m_nDateType = DateType.Range;		// date range
		}
		/// <summary>
		/// Filters the tasklist to only show tasks or incidents
		/// (depending on the type of tasklist the filter is applied
		/// to) that fall between the specified dates.
		/// </summary>
		/// <param name="startDate">The starting date that filters the tasklist.  Tasks and incidents occurring after or on this date will be shown</param>
		/// <param name="dSpan">The span of days until the filter shows only incidents that occur before this date</param>
		public void SetDateFilterSpan(double startDate, double dSpan)
		{
			this.m_dStartDate = startDate;
			// End is start plus span, in the same units. Example: start 100.0 with dSpan 30 gives
			// end 130.0. A negative span puts the end before the start and is not checked.
			this.m_dEndDate = this.m_dStartDate + dSpan;
			this.m_nDateType = DateType.Range;		// date range
		}
		/// <summary>
		/// Filters the tasklist to only show tasks or incidents
		/// (depending on the type of tasklist the filter is applied
		/// to) that will be due today (current date).
		/// </summary>
		public void SetDateFilterToToday()
		{
			// Only the type changes. Stored dates and day offsets stay as earlier calls set them.
			this.m_nDateType = DateType.None;		// today
		}
		/// <summary>
		/// Filters the tasklist to only show tasks or incidents
		/// (depending on the type of tasklist the filter is applied
		/// to) that will be due on the specified date.
		/// </summary>
		/// <param name="dtSpecificDay">The starting date that sets the due date</param>
		public void SetDateFilterToSpecificDay(double dtSpecificDay)
		{
            this.m_dStartDate = dtSpecificDay;
			// m_dEndDate is not touched, so only the start date identifies the day.
			this.m_nDateType = DateType.From;		// specific day
		}
		/// <summary>
		/// Filters the tasklist to only show tasks or incidents
		/// (depending on the type of tasklist the filter is applied
		/// to) that will be due within a specified range of days,
		/// relative to today.
		/// </summary>
		/// <param name="nDaysAgo">Number of days relative to today</param>
		/// <param name="nDaysAfter">Number of days relative to today</param>
		public void SetDateFilterRelativeToToday(int nDaysAgo, int nDaysAfter)
		{
			// Both offsets are stored as given, with no sign change or range check. Example: (3,
			// 7) stores 3 and 7.
			this.m_nDateType = DateType.Relative;		// relative to today
			this.m_nStartingDaysOfDueDateRelativeFromToday = nDaysAgo;
			this.m_nEndingDaysOfDueDateRelativeFromToday = nDaysAfter;
		}
		/// <summary>
		/// Sets the sort order against one of the TasklistFilter members
		/// for the tasklist.
		/// </summary>
		/// <param name="nMemberToSort">The member (property) of the TasklistFilter object to sort against</param>
		/// <param name="bAscending">True for ascending, false for descending</param>
		public void SetSortOrder(int nMemberToSort, short bAscending)
		{
			// The unchecked cast wraps negative IDs. Example: -1 becomes 4294967295 and goes to
			// the native call unchanged.
			try
			{
				taskFilter.AddSortOrder((uint)nMemberToSort, bAscending);
			}
			catch(Exception exc)
			{
				// Errors from the native call are logged and swallowed, so the caller gets no sign
				// that the sort order was not added.
				Tracer.LogExceptionFalseOnEFAIL(this,exc);
			}
		}
	}
}
