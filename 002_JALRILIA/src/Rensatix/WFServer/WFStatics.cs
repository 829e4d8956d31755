namespace Rensatix.WFServer
{
	/// <summary>
	/// Bitmask values of the tasklist filters.
	/// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
	public class Filters
	{
		/// <summary>
		/// Filters for initiation tasks
		/// </summary>
		public static int nFilter_Initiate = 1;
		/// <summary>
		/// Filters for the urgent tasks
		/// </summary>
		public static int nFilter_Urgent = 2;
		/// <summary>
		/// Filters for the overdue tasks
		/// </summary>
		public static int nFilter_Overdue = 4;
		/// <summary>
		/// Filters incidents with other incidents that are in process or pending
		/// </summary>
		public static int nFilter_Current = 8;
		/// <summary>
		/// Filters incidents that are already completed
		/// </summary>
		public static int nFilter_Complete = 16;
		/// <summary>
		/// Filters incidents that are in the archive
		/// </summary>
		public static int nFilter_Archive = 32;
	}

    /// <summary>
    /// These statuses are a plain sequence from 1 to 6, not bits, unlike Filters where each status
    /// is a separate power of two. Example: Urgent here is 4, the same number as the Overdue filter
    /// bit, so the two sets must not be mixed or Or'ed together.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
	public class TaskStatus
	{
		public const int Init = 1;
		public const int Current = 2;
		public const int Overdue = 3;
		public const int Urgent = 4;
		public const int Complete = 5;
		public const int Archive = 6;
	}

    /// <summary>
    /// These codes are saved with each view through TasklistFilter.m_nDateType, so changing a value
    /// alters how views already saved are read.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
	public class DateType
	{
		/// <summary>
		/// None means "due today", not "no date filter"; SetDateFilterToToday sets this value.
		/// </summary>
		public const int None = 1;		// today
		public const int From = 2;		// specific day
		public const int Range = 3;		// date range
		public const int Relative = 4;	// relative to today
	}

	/// <summary>
	/// Step type for a specific step, expressed as an enumeration.  The list below
	/// is not the entirety of the list.  Scripting language should check for ints from
	/// 2 - 7.
	/// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
	public class StepTypes
	{
		/// <summary>
		/// Step type begin
		/// </summary>
		public static int STEP_TYPE_BEGIN = 2;
		/// <summary>
		/// Step type end
		/// </summary>
		public static int STEP_TYPE_END	= 3;
		/// <summary>
		/// Step type user
		/// </summary>
		public static int STEP_TYPE_USER = 4;
		/// <summary>
		/// Step type is a fully-automated step - this function is handled internally by Rensatix and
		/// generally is not a Process Designers concern.
		/// </summary>
		public static int STEP_TYPE_FLOBOT = 5;
		/// <summary>
		/// Step type sub-flo, targeted step is a step that will activate another process instance
		/// </summary>
		public static int STEP_TYPE_PROCESS = 6;
		/// <summary>
		/// Step type XORJUNCT, junction step
		/// </summary>
		public static int STEP_TYPE_JUNCTION = 7;
    }
	
    /// <summary>
    /// These constants are deprecated and should no longer be used
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    internal class OldTaskStatuses
    {
        /// <summary>
        /// Where a status also appears in TaskStatuses, the numbers must stay equal. The values are
        /// not contiguous: 2, 5, 6, 14, 16 and 21 to 29 are unused here.
        /// </summary>
        public const int _TASK_STATUS_ACTIVE = 1;
        public const int _TASK_STATUS_COMPLETED = 3;
        public const int _TASK_STATUS_REJECTED = 4;
        public const int _TASK_STATUS_ABORTED = 7;
        public const int _TASK_STATUS_SENT = 8;
        public const int _TASK_STATUS_REASSIGNED = 9;
        public const int _TASK_STATUS_VALID = 10;
        public const int _TASK_STATUS_INVALID = 11;
        public const int _TASK_STATUS_SKIPPED = 12;
        public const int _TASK_STATUS_INQUEUE = 13;
        public const int _TASK_STATUS_OVERDUE = 15;
        public const int _TASK_STATUS_DELETED = 17;
        public const int _TASK_STATUS_DELAYED = 18;
        public const int _TASK_STATUS_FAILED = 19;
        public const int _TASK_STATUS_TEMPLATE = 20;
        public const int _TASK_STATUS_WAITING_FOR_COMPLETION = 30;
    }
    /// <summary>
    /// Part of a tasklist's status, expressed as an int, are either ACTIVE, COMPLETED, or ABORTED.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class TaskStatuses
    {
        /// <summary>
        /// The task is not yet done
        /// </summary>
        public const int TASK_STATUS_ACTIVE = 1;
        /// <summary>
        /// The task is queued in the act of waiting to be allocated
        /// </summary>
        public const int TASK_STATUS_INQUEUE = 13;
        /// <summary>
        /// The task is done
        /// </summary>
        public const int TASK_STATUS_COMPLETED = 3;
        /// <summary>
        /// The task has been explicitly rejected by a process designer-defined scripting function.
        /// </summary>
        public const int TASK_STATUS_REJECTED = 4;
        /// <summary>
        /// Task has been terminated.
        /// </summary>
        public const int TASK_STATUS_ABORTED = 7;
        /// <summary>
        /// Task was intentionally skipped by either the user or process designer.  This is a
        /// separate action than rejecting the task.
        /// </summary>
        public const int TASK_STATUS_SKIPPED = 12;
        /// <summary>
        /// Task execution was failed either by the user or process designer.  This is also a
        /// separate action than rejecting the task.
        /// </summary>
        public const int TASK_STATUS_FAILED = 19;
        /// <summary>
        /// Task was delayed, possibly by the passage of time, and possibly explicitly
        /// by a process designer
        /// </summary>
        public const int TASK_STATUS_DELAYED = 18;
    }

	/// <summary>
	/// represents the status of an incident
	/// <br>State: ACTIVE | COMPLETED | ABORTED | PENDING</br>
	/// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
	public class IncidentStatuses
	{
        /// <summary>
        /// State is ACTIVE
        /// </summary>
		public const int INCIDENT_STATUS_ACTIVE = 1;
        /// <summary>
        /// State is COMPLETE
        /// </summary>
		public const int INCIDENT_STATUS_COMPLETED = 2; //  meant from end step
        /// <summary>
        /// State is ABORTED
        /// </summary>
		public const int INCIDENT_STATUS_ABORTED = 4;
        /// <summary>
        /// State is PENDING
        /// </summary>
		public const int INCIDENT_STATUS_PENDING = 8;		// state of being pending
	}
	/// <summary>
	/// Sub-status of a task.
	/// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class TaskSubStatuses
    {
        /// <summary>
        /// Task is late, but is not yet overdue yet.  This task is still active.
        /// </summary>
        public static int TASK_STATUS_ACTIVE_LATE = 1;
        /// <summary>
        /// Task overdue... overdue is specific based on how a task might be allocated to
        /// a user.
        /// </summary>
        public static int TASK_STATUS_ACTIVE_OVERDUE = 2;
        /// <summary>
        /// A task was re-assigned
        /// </summary>
        public static int TASK_STATUS_ACTIVE_REASSIGNED = 4;
        /// <summary>
        /// A task has been conferred
        /// </summary>
        public static int TASK_STATUS_ACTIVE_CONFERED = 8;
        /// <summary>
        /// A task has been returned (i.e. the user who finished this step received a second chance)
        /// </summary>
        public static int TASK_STATUS_ACTIVE_RETURNED = 16;
        /// <summary>
        /// Task complete because the process designer wanted the process to be explicitly returned here
        /// </summary>
        public static int TASK_STATUS_COMPLETE_RETURNED = 1;
        /// <summary>
        /// Tasked failed... this is different from rejection.
        /// </summary>
        public static int TASK_STATUS_COMPLETE_FAILED = 2;
        /// <summary>
        /// Task completed because the incident itself has been completed.
        /// </summary>
        public static int TASK_STATUS_COMPLETE_INCIDENT_COMPLETE = 4;
        /// <summary>
        /// Task completed because it was in the process of being archived.
        /// </summary>
        public static int TASK_STATUS_COMPLETE_INCIDENT_ARCHIVED = 8;
    }
	/// <summary>
	/// status of the process itself
	/// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
	public class ProcessStatus
	{
		/// <summary>
		/// Process is active.
		/// </summary>
		public static int PROCESS_STATUS_ACTIVE = 1;
		/// <summary>
		/// Process is disabled.
		/// </summary>
		public static int PROCESS_STATUS_DISABLED = 2;
	}

	/// <summary>
	/// Compile of step types, precisely stored within a series of bits... since
	/// sprintf in VB does not implement string conversion of the hex values
	/// %x,%X, &H, and "&h", these bits and values were redone.
	/// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
	public class StepProps
	{
		/// <summary>
		/// Each value is a single bit, so properties combine with Or and are tested with And. 16^5
		/// is 2^20. The set runs from 2^12 (4096) to 2^23 (8388608), and 2^15 and 2^19 are not used
		/// here.
		/// </summary>
		public static int STEP_PROPERTY_PRIVATE				= 1048576;		// 16 ^ 5
        public static int STEP_PROPERTY_PROTECTED			= 2097152;
		public static int STEP_PROPERTY_NOTIFYTASKOWNER		= 4194304;
		public static int STEP_PROPERTY_NOTIFYSUPERVISOR	= 8388608;
		public static int STEP_PROPERTY_DOARCHIVE			= 65536;
		public static int STEP_PROPERTY_PERPETUAL			= 131072;
		public static int STEP_PROPERTY_XFERGLOBAL			= 262144;
		public static int STEP_PROPERTY_DISABLED			= 16384;
		/// <summary>
		/// 4096 is the same bit as OldStepProps.STEP_PROPERTY_REASSIGNED, so its meaning depends on
		/// which set the reader uses.
		/// </summary>
		public static int TASK_PROPERTY_TEMPLATE			= 4096;
		public static int TASK_PROPERTY_ARCHIVED			= 8192;
	}
    /// <summary>
    /// Deprecated and no longer to be used
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    internal class OldStepProps
    {
        /// <summary>
        /// 32768 and 524288 are the two bits StepProps leaves free. 4096 is shared with
        /// TASK_PROPERTY_TEMPLATE, and 256 and 512 are below the StepProps range.
        /// </summary>
        public static int STEP_PROPERTY_REASSIGNED			= 4096;
        public static int STEP_PROPERTY_REACTIVATED			= 524288;
        public static int STEP_PROPERTY_CONFERED			= 32768;
        public static int STEP_PROPERTY_OVERDUE				= 256;
        public static int STEP_PROPERTY_URGENT				= 512;
    }

	/// <summary>
	/// A task list filter is comprised of a property and sort order.  This enumeration enumerates all the filter
	/// (property) members that can be used to filter and sort tasklists.
	/// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
	public class TaskListFilterMembers
	{
		/// <summary>
		/// Members are of type ultFilterProcessname
		/// </summary>
		public static int TLFILTER_MEMBER_PROCESSNAME		= 1;
		/// <summary>
		/// Members are of type long
		/// </summary>
		public static int TLFILTER_MEMBER_INCIDENTS			= 2;
		/// <summary>
		/// Members are of type string
		/// </summary>
		public static int TLFILTER_MEMBER_INCIDENT_SUMMARY	= 4;
		/// <summary>
		/// Members are of type ultFilterStepLabel in Rev 4.2.1.2
		/// </summary>
		public static int TLFILTER_MEMBER_STEPLABELS		= 8;
		/// <summary>
		/// Members are of type ultFilterStepPriority in Rev 4.2.1.2
		/// </summary>
		public static int TLFILTER_MEMBER_PRIORITIES		= 16;
		/// <summary>
		/// Member is of type ultFilterSimpleTaskStatus in Rev 4.2.1.2
		/// </summary>
		public static int TLFILTER_MEMBER_SIMPLESTATUS		= 32;
		/// <summary>
		/// Member is of type ultFilterTaskStatus in Rev 4.2.1.2
		/// </summary>
		public static int TLFILTER_MEMBER_TASKSTATUS		= 64;
		/// <summary>
		/// Member is of type ultFilterTaskSubStatus in Rev 4.2.1.2
		/// </summary>
		public static int TLFILTER_MEMBER_TASKSUBSTATUS		= 128;
		/// <summary>
		/// Member is of type ultFilterTime in Rev 4.2.1.2
		/// </summary>
		public static int TLFILTER_MEMBER_DUEDATES			= 256;
        /// <summary>
        /// Member is of type ultFilterUser in Rev 4.2.1.2
        /// </summary>
        public static int TLFILTER_MEMBER_USERS				= 512;
        /// <summary>
        /// Members of type ultFilterDataboundColumn in Rev 4.2.1.2
        /// </summary>
		public static int TLFILTER_MEMBER_DATABOUNDCOLUMNS	= 2048;
        /// <summary>
        /// Tasklist Filter Member for Start Dates
        /// </summary>
        public static int TLFILTER_MEMBER_STARTDATES		= 8192;
	}

}
