/*
 * Loads a user's task result set from the UServLib engine and lets callers walk through it. Each
 * Load method creates a fresh UTLServClass and asks it for serialized task data. It deserializes
 * that data into a new MUTasksResClass held in m_taskRes and releases the engine's COM reference
 * in finally. The navigation methods and GetTasksCount only read m_taskRes and wrap each returned
 * task in a Task, so a load must come first or they give null or zero. GetTaskCountForFilter just
 * returns a count. Failures go through Tracer.LogExceptionFalseOnEFAIL: a COM E_FAIL becomes a
 * false, zero or null result, and anything else is rethrown after logging.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using Rensatix;
using Rensatix.OC;

namespace Rensatix.WFServer {
	/// This class represents all the properties and methods of a tasklist.
	[Serializable]
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("D8C23B41-46D5-4ace-9FA5-F597AC506F4B")]
	public class Tasklist : MarshalByRefObject, ITasklist {

		/// <summary>
		/// The current result set: replaced by each successful load, read by every navigation
		/// method and released only by the finalizer.
		/// </summary>
		internal MGlobalStructsLib.MUTasksRes m_taskRes;
		
		/// <summary>
		/// The view found by LoadViewTasks, with its data-bound flag copied in; null after a failed
		/// view lookup.
		/// </summary>
		internal TasklistView TasklistViewObj;
		
		//Constructor
		public Tasklist() {
		}

		//Destructor
		~Tasklist() {
			// Drops this wrapper's COM reference to the last loaded result set when the Tasklist
			// is collected, and only if it is a COM object.
			if (m_taskRes != null)
				if (Marshal.IsComObject(m_taskRes)) Marshal.ReleaseComObject(m_taskRes);
		}

		public bool LoadViewTasks(string strUser, string strViewName) {
            UServLib.UTLServClass objEngine = null;
			try {
				
				OC.OrgChart oOC = new OC.OrgChart();
				ViewInfo[] listOfViews;
				oOC.GetViewList(strUser, out listOfViews);
				// If the user has no views at all, the load ends with false before any engine is
				// created.
				if (listOfViews == null) {
					Tracer.Trace(this, "listOfViews==null", Tracer.Level.Verbose);
					return false;
				}
				// Reset before the search, so a name that matches no view leaves null and returns
				// false instead of keeping an earlier view.
				TasklistViewObj = null;
				for (int i=0; i<listOfViews.Length; i++) {
					// Names compare with ordinal, case-sensitive string equality, and the first
					// match wins.
					if (listOfViews[i].m_strViewName == strViewName) {
						oOC.FillTaskListViewObject(listOfViews[i], out TasklistViewObj);
						TasklistViewObj.bDataBoundView = listOfViews[i].m_bDataBound;
						break;
					}
				}
				if (TasklistViewObj == null) {
					return false;
				}
				objEngine = new UServLib.UTLServClass();
				object objTaskData = null;
				objEngine.GetTasksForView(0, 0, 0, strUser, strViewName, ref objTaskData);
				// No task data still returns true, but m_taskRes keeps whatever an earlier load
				// put there.
				if (objTaskData == null) {
					Tracer.Trace(this, "objTaskData==null", Tracer.Level.Info);
					return true;
				}
				m_taskRes = new MGlobalStructsLib.MUTasksResClass();
				m_taskRes.DeSerialize(objTaskData);
				Tracer.Trace(this, "m_taskRes.DeSerialize successfully", Tracer.Level.Info);
				return true;
			} catch (Exception e) {
				if (Tracer.LogExceptionFalseOnEFAIL(this, e)) {
					throw e;
				}
				return false;
			} finally {
				if (objEngine != null)
					if (Marshal.IsComObject(objEngine)) Marshal.ReleaseComObject(objEngine);
			}

		}

		public bool LoadQueueTasks(string strUser) {
            UServLib.UTLServClass objEngine = null;
			try {
				objEngine = new UServLib.UTLServClass();		
				object objIUQueQuery = null;
				object objTaskData = null;
                // Boxed into object because GetQueTasks takes the user by ref as object;
                // objIUQueQuery is passed as null.
                object username = strUser;
				objEngine.GetQueTasks(0, 0, 0, ref username, ref objIUQueQuery, ref objTaskData);
				// Unlike LoadViewTasks, no data here returns false, and m_taskRes keeps its
				// earlier value.
				if (objTaskData == null) {
					Tracer.Trace(this, "objTaskData==null", Tracer.Level.Info);
					return false;
				}
				m_taskRes = new MGlobalStructsLib.MUTasksResClass();
				m_taskRes.DeSerialize(objTaskData);				
				Tracer.Trace(this, "m_taskRes.DeSerialize successfull ...", Tracer.Level.Info);
				return true;
			} catch (Exception e) {
				if (Tracer.LogExceptionFalseOnEFAIL(this, e)) {
					throw e;
				}
				return false;
			} finally {
				if (objEngine != null)
					if (Marshal.IsComObject(objEngine)) Marshal.ReleaseComObject(objEngine);
			}
		}

        /// <summary>
        /// Queries the server for a list of tasks assigned to user, who are involved in a process run instance
        /// </summary>
        /// <param name="strUser"></param>
        /// <returns></returns>
		public bool LoadAssignedTasks(string strUser) {
            UServLib.UTLServClass objEngine = null;
            MGlobalStructsLib.MUTaskQueryClass objQuery = null;
            MGlobalStructsLib.MUTaskFilterExpressionClass objUserExprA = null;
            MGlobalStructsLib.MUTaskFilterExpressionClass objUserExprB = null;
            MGlobalStructsLib.MUTaskFilterExpressionClass objStatusExpr = null;
            try
            {
				// Three filter expressions are built and serialized: status equal to active,
				// assigned-to-user not equal to strUser, and user equal to strUser. Any expression
				// that serializes to null ends the method with false before the engine is called.
				objStatusExpr = new MGlobalStructsLib.MUTaskFilterExpressionClass();
				objStatusExpr.SetExpression7((uint)MGlobalStructsLib.FilterFields.UFF_STATUS, (byte)MGlobalStructsLib.FilterCriteria.SFC_EQUAL, (uint)TaskStatuses.TASK_STATUS_ACTIVE);
				object objStatusTfe = objStatusExpr.Serialize();
				if (objStatusTfe == null) {
					Tracer.Trace(this, "objTfe==null", Tracer.Level.Info);
					return false;
				}
				objUserExprA = new MGlobalStructsLib.MUTaskFilterExpressionClass();
				objUserExprA.SetExpression1((uint)MGlobalStructsLib.FilterFields.UFF_ASSIGNED_TO_USER, (byte)MGlobalStructsLib.FilterCriteria.SFC_NOT_EQUAL, strUser, "");
				object objUserTfeA = objUserExprA.Serialize();
				if (objUserTfeA == null) {
					Tracer.Trace(this, "objTfe==null", Tracer.Level.Info);
					return false;
				}
				objUserExprB = new MGlobalStructsLib.MUTaskFilterExpressionClass();
				objUserExprB.SetExpression1((uint)MGlobalStructsLib.FilterFields.UFF_USER, (byte)MGlobalStructsLib.FilterCriteria.SFC_EQUAL, strUser, "");
				object objUserTfeB = objUserExprB.Serialize();
				if (objUserTfeB == null) {
					Tracer.Trace(this, "objTfe==null", Tracer.Level.Info);
					return false;
				}
				// Expressions are added in the order user, assigned-to-user, status; how they
				// combine is up to the query object and the engine.
				objQuery = new MGlobalStructsLib.MUTaskQueryClass();
				objQuery.AddExpression(ref objUserTfeB);
				objQuery.AddExpression(ref objUserTfeA);
				objQuery.AddExpression(ref objStatusTfe);
				object objQueryData = null;
				objQuery.Serialize(ref objQueryData);
				object objTaskData = null;
				objEngine = new UServLib.UTLServClass();
                objEngine.GetTasks(0, 0, 0, strUser, ref objQueryData, ref objTaskData);
				if (objTaskData == null) {
					Tracer.Trace(this, "after GetTasks .... objTaskData==null", Tracer.Level.Info);
					return false;
				}
				m_taskRes = new MGlobalStructsLib.MUTasksResClass();
				m_taskRes.DeSerialize(objTaskData);
				Tracer.Trace(this, "m_taskRes.DeSerialize", Tracer.Level.Info);
				return true;
			} catch (Exception e) {
				if (Tracer.LogExceptionFalseOnEFAIL(this, e)) {
					throw e;
				}
				return false;
			} finally {
				// Every COM wrapper created here is released whether the method returned early,
				// succeeded or threw; the null checks cover wrappers that were never created.
				if (objEngine != null)
					if (Marshal.IsComObject(objEngine)) Marshal.ReleaseComObject(objEngine);
				if (objQuery != null)
					if (Marshal.IsComObject(objQuery)) Marshal.ReleaseComObject(objQuery);
				if (objUserExprA != null)
					if (Marshal.IsComObject(objUserExprA)) Marshal.ReleaseComObject(objUserExprA);
				if (objUserExprB != null)
					if (Marshal.IsComObject(objUserExprB)) Marshal.ReleaseComObject(objUserExprB);
				if (objStatusExpr != null)
					if (Marshal.IsComObject(objStatusExpr)) Marshal.ReleaseComObject(objStatusExpr);
			}
		}

		/// <summary>
		/// Asks the engine only for a count and leaves m_taskRes untouched; it returns 0 when an
		/// E_FAIL COM error is swallowed.
		/// </summary>
		public uint GetTaskCountForFilter(TasklistFilter filter) {
			uint nTaskCount = 0;
            UServLib.UTLServClass objEngine = null;
			MGlobalStructsLib.MUTaskFilterClass objTaskFilter = null;
			try {
				// The shared builder adds filters to filter.taskFilter when it is set, so repeated
				// calls with the same TasklistFilter stack duplicate criteria on that object.
				objTaskFilter = ReadFilterInfoAndReturnTaskFilter(filter, false);
				object objTf = null;
				objTaskFilter.Serialize(ref objTf);
				objEngine = new UServLib.UTLServClass();
				objEngine.GetTaskCountForFilter(0, 0, 0, "", ref objTf, ref nTaskCount);
			} catch (Exception e) {
				if (Tracer.LogExceptionFalseOnEFAIL(this, e)) {
					throw e;
				}
			} finally {
				if (objEngine != null)
					if (Marshal.IsComObject(objEngine)) Marshal.ReleaseComObject(objEngine);
			}
			return nTaskCount;
		}

		public bool LoadFilteredTasks(TasklistFilter filter) {
            UServLib.UTLServClass objEngine = null;
			MGlobalStructsLib.MUTaskFilterClass objTaskFilter = null;
			object objTasks = null;
			
			try {
				objTaskFilter = ReadFilterInfoAndReturnTaskFilter(filter, false);
				object objTf = null;
				objTaskFilter.Serialize(ref objTf);
				objEngine = new UServLib.UTLServClass();
				// m_taskRes is replaced before querying, so a null result or a swallowed E_FAIL
				// leaves an unfilled result set instead of the previous tasks.
				m_taskRes = new MGlobalStructsLib.MUTasksResClass();
				// Only a list of exactly one user named "Anonymous" switches to the public task
				// query; a longer list that includes it takes the normal filter path.
				if (filter.strArrUserName != null && filter.strArrUserName.Length == 1 && filter.strArrUserName[0] == "Anonymous") {
					objEngine.GetPublicTasks(0, 0, 0, ref objTf, ref objTasks);
					m_taskRes.DeSerialize(objTasks);
					return true;
				}
				objEngine.GetTasksForFilter(0, 0, 0, "", ref objTf, ref objTasks);
				if (objTasks == null) {
					Tracer.Trace(this, "aftre GetTasksForFilter objTaskData==null", Tracer.Level.Info);
					return false;
				}
				m_taskRes.DeSerialize(objTasks);
			} catch (Exception e) {
				if (Tracer.LogExceptionFalseOnEFAIL(this, e)) {
					throw e;
				}
				return false;
			} finally {
				if (objEngine != null)
					if (Marshal.IsComObject(objEngine)) Marshal.ReleaseComObject(objEngine);
			}
			return true;
		}

        /// <summary>
        /// Returns the number of tasks in tasklist
        /// </summary>
		public int GetTasksCount() {
			// Zero also covers the case where no load has run or every load so far left m_taskRes
			// null.
			if (m_taskRes != null)
				return m_taskRes.GetTaskCount();
			return 0;
		}

		public Task GetFirstTask() {
			try {
				if (m_taskRes != null) {
                    // No loaded result set and no first task both give null.
                    MGlobalStructsLib.MUTaskClass objTask = (MGlobalStructsLib.MUTaskClass)m_taskRes.GetFirstTask();
					if (objTask == null)
						return null;
					return new Task(objTask);
				}
				return null;
			} catch (Exception e) {
				if (Tracer.LogExceptionFalseOnEFAIL(this, e)) {
					throw e;
				} 
				return null;
			}

		}

		public Task GetNextTask() {
			try {
				if (m_taskRes != null) {
                    MGlobalStructsLib.MUTaskClass objTask = (MGlobalStructsLib.MUTaskClass)m_taskRes.GetNextTask();
					if (objTask == null) {
						// The end of iteration shows as null and is logged at Info; GetPrevTask
						// and GetAt log their null at Error instead.
						Tracer.Trace(this, "m_taskRes.GetNextTask returned null", Tracer.Level.Info);
						return null;
					}
					return new Task(objTask);
				}
			} catch (Exception e) {
				if (Tracer.LogExceptionFalseOnEFAIL(this, e)) {
					throw e;
				} 
				return null;
			}
			return null;
		}
		public Task GetPrevTask() {
			try {
				if (m_taskRes != null) {
                    MGlobalStructsLib.MUTaskClass objTask = (MGlobalStructsLib.MUTaskClass)m_taskRes.GetPrevTask();
					if (objTask == null) {
						Tracer.Trace(this, "m_taskRes.GetPrevTask() returned null", Tracer.Level.Error);
						return null;
					}
					return new Task(objTask);
				}
				return null;
			} catch (Exception e) {
				if (Tracer.LogExceptionFalseOnEFAIL(this, e)) {
					throw e;
				} 
				return null;
			}
		}

		public Task GetAt(int position) {
			try {
				if (m_taskRes != null) {
                    // position goes to GetTaskAt unchanged; its base and range are left to the
                    // result object.
                    MGlobalStructsLib.MUTaskClass objTask = (MGlobalStructsLib.MUTaskClass)m_taskRes.GetTaskAt(position);
					if (objTask == null) {
						Tracer.Trace(this, "m_taskRes.GetTaskAt returned null", Tracer.Level.Error);
						return null;
					}
					return new Task(objTask);
				}
				return null;
			} catch (Exception e) {
				if (Tracer.LogExceptionFalseOnEFAIL(this, e)) {
					throw e;
				} 
				return null;
			}
		}

		/// <summary>
		/// Get MGlobalStructsLib.MUTaskFilterClass from TasklistFilter
		/// </summary>
		/// <param name="filterInfo"></param>
		/// <returns></returns>
        internal static MGlobalStructsLib.MUTaskFilterClass ReadFilterInfoAndReturnTaskFilter(TasklistFilter filterInfo, bool bIfAttachUserm) {
			MGlobalStructsLib.MUTaskFilterClass objFilter = null;
			try {
				// Starts from filterInfo.taskFilter when one is present, so that object is changed
				// in place and returned; otherwise a new filter is created.
				if (filterInfo.taskFilter == null)
                    objFilter = new MGlobalStructsLib.MUTaskFilterClass();
				else
					objFilter = filterInfo.taskFilter;

				if (filterInfo.strArrUserName != null) {
					foreach (string strUserName in filterInfo.strArrUserName)
						objFilter.AddUserFilter(strUserName);
				}
				// Each set bit of nFiltersMask adds its own status filter; for example, Current
				// and Overdue both set add two filters.
				if ((filterInfo.nFiltersMask & Filters.nFilter_Initiate) == Filters.nFilter_Initiate) 
					objFilter.AddSimpleStatusFilter((uint)TaskStatus.Init);
				if ((filterInfo.nFiltersMask & Filters.nFilter_Current) == Filters.nFilter_Current) 
					objFilter.AddSimpleStatusFilter((uint)TaskStatus.Current);
				if ((filterInfo.nFiltersMask & Filters.nFilter_Overdue) == Filters.nFilter_Overdue) 
					objFilter.AddSimpleStatusFilter((uint)TaskStatus.Overdue);
				if ((filterInfo.nFiltersMask & Filters.nFilter_Urgent) == Filters.nFilter_Urgent) 
					objFilter.AddSimpleStatusFilter((uint)TaskStatus.Urgent);
				if ((filterInfo.nFiltersMask & Filters.nFilter_Complete) == Filters.nFilter_Complete) 
					objFilter.AddSimpleStatusFilter((uint)TaskStatus.Complete);
				if ((filterInfo.nFiltersMask & Filters.nFilter_Archive) == Filters.nFilter_Archive) 
					objFilter.AddSimpleStatusFilter((uint)TaskStatus.Archive);
				if (filterInfo.strProcessNameFilter != "" && filterInfo.strProcessNameFilter != null) 
					objFilter.AddProcessFilter(filterInfo.strProcessNameFilter);
				if (filterInfo.strSummaryFilter != "" && filterInfo.strSummaryFilter != null) 
					objFilter.AddIncidentSummaryFilter(filterInfo.strSummaryFilter);
				if (filterInfo.strStepLabelFilter != "" && filterInfo.strStepLabelFilter != null)  
					objFilter.AddStepLabelFilter(filterInfo.strStepLabelFilter);
				// The priority range is added only when both ends are non-zero, with both cast to
				// ushort: 1 and 5 add the range 1 to 5, while 0 and 5 add nothing.
				if (filterInfo.nPriorityStart != 0 && filterInfo.nPriorityEnd != 0) 
					objFilter.AddPriorityFilter((ushort)filterInfo.nPriorityStart, (ushort)filterInfo.nPriorityEnd);
				// None still adds a due-date filter with zero bounds, and From uses only the start
				// date. Range needs both dates non-zero, or no date filter is added. Relative
				// passes day offsets from today, and any other value adds no date filter.
				switch(filterInfo.m_nDateType) {
					case DateType.None:
						objFilter.AddDueDateFilter((ushort)filterInfo.m_nDateType, 0, 0);
						break;
                    case DateType.From: objFilter.AddDueDateFilter((ushort)filterInfo.m_nDateType, filterInfo.m_dStartDate, 0);
						break;
                    case DateType.Range: 
						if (filterInfo.m_dStartDate != 0 && filterInfo.m_dEndDate != 0)
							objFilter.AddDueDateFilter((ushort)filterInfo.m_nDateType, filterInfo.m_dStartDate, filterInfo.m_dEndDate);
						break;
					case DateType.Relative: 
						objFilter.AddDueDateFilter((ushort)filterInfo.m_nDateType, filterInfo.m_nStartingDaysOfDueDateRelativeFromToday, filterInfo.m_nEndingDaysOfDueDateRelativeFromToday);
						break;
				}
				// A non-negative incident number becomes a one-value range, so 42 gives 42 to 42;
				// a negative number adds no incident filter.
				if (filterInfo.nIncidentNo >= 0)
					objFilter.AddIncidentFilter((uint)filterInfo.nIncidentNo, (uint)filterInfo.nIncidentNo);
			} catch (Exception e ) {
				// This static method has no instance, so the null sender makes Tracer report the
				// AppDomain; after an E_FAIL the caller gets null instead of a filter.
				if (Tracer.LogExceptionFalseOnEFAIL(null, e)) {
					throw e;
				} 
				return null;
			}
			return objFilter;
		}
	}
}
