/*
 * ViewInfo carries the settings of one task list view in public fields. ReadViewInfo turns them
 * into a bracketed filter expression. The expression combines a CLIENT clause built from the
 * associates, STATUS conditions chosen by filter bits, and AND-ed equality tests on name, summary
 * and label. It adds an optional priority range and an OVERDUETIME window chosen by the due date
 * type, and always ends with a TYPE exclusion. Every embedded string value has its single quotes
 * doubled.
 */
using System;
using Rensatix.WFServer;


namespace Rensatix.OC
{
	[System.Runtime.InteropServices.ComVisible(false)]
	internal class ViewInfo
	{
		public bool   m_bDataBound = false;
		public string	m_strViewName ;
		public string	m_strToolTip ;
		/// <summary>
		/// Bit set tested against the Filters constants: Initiate, Archive, Current, Overdue,
		/// Urgent and Complete.
		/// </summary>
		public int		m_nFilters ;
		
		public string	m_strFilter_ProcessName ;
		public string	m_strSummary ;
		public string	m_strStepLabel ;

		/// <summary>
		/// Priorities are strings parsed with int.TryParse; text that does not parse becomes 0.
		/// </summary>
		public string	m_strStartingPriority ;
		public string	m_strEndingPriority ;

		/// <summary>
		/// Chooses one of the DateType cases in the due date switch.
		/// </summary>
		public int		m_iDueDateType ;
		/// <summary>
		/// OLE Automation date values, converted with DateTime.FromOADate.
		/// </summary>
		public double   m_DueDate_StartingFrom ;
		public double	m_DueDate_EndingAt ;

		public int		m_nSortColID ;
		public int		m_nSortDirection ;
		/// <summary>
		/// Day counts subtracted from and added to the current time for the Relative due date type.
		/// </summary>
		public int		m_iStartingDaysOfDueDateRelativeFromToday ;
		public int		m_iEndingDaysOfDueDateRelativeFromToday ;
		public Rensatix.WFServer.TasklistView.ViewButton[] m_listButtonsInViews ;
		public Rensatix.WFServer.TasklistView.ViewColumn[] m_listColumnInViews ;
		public User[]	ListAssociates ;
	}
	
	[System.Runtime.InteropServices.ComVisible(false)]
	internal class ReadViewInfo
	{
		/// <summary>
		/// Builds the task list filter clause for the given view.
		/// </summary>
		internal static string ReadViewInfoAndReturnQueryString(ViewInfo viewInfo)
		{
			// Starts empty so the Length checks below can tell the first associate from the later
			// ones.
			string  strFilterOptions ="" ;
			string  strConditionsMainClause;
			string	strFilterClause;
			string	strSortClause;
			string	strQueryStr =""; 
			int i;
			if (
				( viewInfo.m_nFilters & Filters.nFilter_Initiate) 
				!= Filters.nFilter_Initiate
				)
			{
				// Requires ListAssociates and each associate's strUserName to be non-null whenever
				// the Initiate bit is clear.
				for (i=0; i<viewInfo.ListAssociates.Length ; i++)
				{
					//here we check if we have process Archive
					//if we have archive processes we break from this loop 
					if (
						( viewInfo.m_nFilters & Filters.nFilter_Archive) 
						== Filters.nFilter_Archive
						) break;
					if (strFilterOptions.Length > 0 )
						strFilterOptions += (" OR ");
					else
						strFilterOptions += ("(") ;
					strFilterOptions += ("([CLIENT] = '") ;
					string strUserName =
						viewInfo.ListAssociates[i].strUserName.Replace("'", "''");
					strFilterOptions += strUserName ;
					strFilterOptions += ("')");
				}
				if (strFilterOptions.Length > 0)
					strFilterOptions+= (") ");
			}
				strConditionsMainClause = "" ;
			// Initiate selects statuses 10, 11 and 20.
			if	((viewInfo.m_nFilters & Rensatix.WFServer.Filters.nFilter_Initiate) == Rensatix.WFServer.Filters.nFilter_Initiate)
			{
				strConditionsMainClause = "([STATUS]=10 OR [STATUS]=11 OR [STATUS]=20)";
			}
			// Current, Overdue and Urgent form an else-if chain, and all three add STATUS=1, so at
			// most one copy is added when several bits are set.
			if	((viewInfo.m_nFilters & Filters.nFilter_Current) == Filters.nFilter_Current)
			{
				if (strConditionsMainClause !=null && strConditionsMainClause != "")
					strConditionsMainClause+=" OR " ;
				strConditionsMainClause += "([STATUS]=1)";
			}
			else if	((viewInfo.m_nFilters & Filters.nFilter_Overdue) == Filters.nFilter_Overdue)
			{
				if (strConditionsMainClause !=null && strConditionsMainClause != "")
					strConditionsMainClause+=" OR " ;
				strConditionsMainClause += "([STATUS]=1)";
			}
			else if	((viewInfo.m_nFilters & Filters.nFilter_Urgent) == Filters.nFilter_Urgent)
			{
				if (strConditionsMainClause !=null && strConditionsMainClause != "")
					strConditionsMainClause+=" OR " ;
				strConditionsMainClause += "([STATUS]=1)";
			}
			if	((viewInfo.m_nFilters & Filters.nFilter_Complete) == Filters.nFilter_Complete)
			{
				if (strConditionsMainClause !=null && strConditionsMainClause != "")
					strConditionsMainClause+=" OR " ;
				strConditionsMainClause += "([STATUS]=3)";
			}
			// Archive overwrites every status condition built so far.
			if	((viewInfo.m_nFilters & Filters.nFilter_Archive) == Filters.nFilter_Archive)
			{
				strConditionsMainClause="(([ARCHIVE] = 1) AND ([STATUS] = 3))";
			}
			// The parentheses are applied only when conditions exist. Example: Initiate plus
			// Complete gives "(([STATUS]=10 OR [STATUS]=11 OR [STATUS]=20) OR ([STATUS]=3))".
			string strCondTemp = "(" + strConditionsMainClause + ")";
			if (strConditionsMainClause.Length > 0)
			{
				strConditionsMainClause = strCondTemp;
			}
			// A null value skips the test, while an empty string still adds ([NAME] = '').
			if (viewInfo.m_strFilter_ProcessName != null)
			{
				if (strConditionsMainClause.Length > 0) strConditionsMainClause+=" AND " ;
				strConditionsMainClause+="([NAME] = '";
				strConditionsMainClause +=viewInfo.m_strFilter_ProcessName.Replace("'", "''");
				strConditionsMainClause+="')";
			}
			if (viewInfo.m_strSummary != null)
			{
				if (strConditionsMainClause.Length > 0) strConditionsMainClause+=" AND " ;
				strConditionsMainClause+="([SUMMARY] = '";
				strConditionsMainClause +=viewInfo.m_strSummary.Replace("'", "''");
				strConditionsMainClause+="')";
			}
			if (viewInfo.m_strStepLabel != null)
			{
				if (strConditionsMainClause.Length > 0) strConditionsMainClause+=" AND " ;
				strConditionsMainClause+="([LABEL] = '";
				strConditionsMainClause+=viewInfo.m_strStepLabel.Replace("'", "''");
				strConditionsMainClause+="')";
			}
			// Applied unless the start is null or "0". The end is parsed on its own. Example: "2"
			// and "5" give ([PRIORITY] >=2 AND [PRIORITY] <=5).
			if (viewInfo.m_strStartingPriority != "0" && viewInfo.m_strStartingPriority != null)
			{
				int nStartingPriority, nEndingPriority;
				int.TryParse(viewInfo.m_strStartingPriority, out nStartingPriority);
				int.TryParse(viewInfo.m_strEndingPriority, out nEndingPriority);
				if (strConditionsMainClause.Length > 0) strConditionsMainClause+=" AND " ;
				strConditionsMainClause+="([PRIORITY] >=";
				strConditionsMainClause+=nStartingPriority;
				strConditionsMainClause+=" AND [PRIORITY] <=";
				strConditionsMainClause+=nEndingPriority;
				strConditionsMainClause+=")";
			}
			// Case labels must be distinct constants, so the DateType values differ from 0. A
			// value matching no case adds nothing.
			switch(viewInfo.m_iDueDateType)
			{
				case DateType.None:
					if (strConditionsMainClause.Length > 0) strConditionsMainClause+=" AND " ;
					// Today's window runs from 00:00:00 to 23:59:59 with strict comparisons,
					// written as ODBC {ts '...'} literals.
					DateTime temp = DateTime.Today;
					int nDay  = temp.Day;
					int nMonth = temp.Month;
					int nYear = temp.Year;
					string SelectionVarPreTime = Convert.ToString(nYear);
					SelectionVarPreTime +="-";
					nMonth= temp.Month; 
					// Month and day below 10 are zero-padded; month 3 and day 5 give "-03-05".
					if ( nMonth < 10)
						SelectionVarPreTime +="0";
					SelectionVarPreTime += Convert.ToString(nMonth);
					SelectionVarPreTime +="-";
					nDay= temp.Day;
					if ( nDay < 10)
						SelectionVarPreTime +="0";
					SelectionVarPreTime += Convert.ToString(nDay);
					SelectionVarPreTime +=" 00:00:00";
					nDay  = temp.Day;
					nMonth =temp.Month ;
					nYear = temp.Year;
					string SelectionVarPostTime = Convert.ToString(nYear);
					SelectionVarPostTime +="-";
					nMonth= temp.Month; 
					if ( nMonth < 10)
						SelectionVarPostTime +="0";
					SelectionVarPostTime += Convert.ToString(nMonth);
					SelectionVarPostTime +="-";
					nDay= temp.Day;
					if ( nDay < 10)
						SelectionVarPostTime +="0";
					SelectionVarPostTime += Convert.ToString(nDay);
					SelectionVarPostTime +=" 23:59:59";
					strConditionsMainClause+="([OVERDUETIME] > {ts ";
					strConditionsMainClause +="'"+SelectionVarPreTime+"'}";
					strConditionsMainClause+=" AND [OVERDUETIME] < {ts ";
					strConditionsMainClause +="'"+SelectionVarPostTime+"'}";
					strConditionsMainClause+=")";
					break;
				// Both bounds come from the starting date, so the window covers that single day.
				case DateType.From:
					if (strConditionsMainClause.Length > 0) strConditionsMainClause+=" AND " ;
					DateTime temp1 = DateTime.FromOADate(viewInfo.m_DueDate_StartingFrom);
					int nDay1  = temp1.Day;
					int nMonth1 = temp1.Month;
					int nYear1 = temp1.Year;
					string SelectionVarPreTimeAT = Convert.ToString(nYear1);
					SelectionVarPreTimeAT +="-";
					nMonth1= temp1.Month; 
					if ( nMonth1 < 10)
						SelectionVarPreTimeAT +="0";
					SelectionVarPreTimeAT += Convert.ToString(nMonth1);
					SelectionVarPreTimeAT +="-";
					nDay1= temp1.Day;
					if ( nDay1 < 10)
						SelectionVarPreTimeAT +="0";
					SelectionVarPreTimeAT += Convert.ToString(nDay1);
					SelectionVarPreTimeAT +=" 00:00:00";
					nDay1  = temp1.Day;
					nMonth1 =temp1.Month ;
					nYear1 = temp1.Year;
					string SelectionVarPostTimeAT = Convert.ToString(nYear1);
					SelectionVarPostTimeAT +="-";
					nMonth1= temp1.Month; 
					if ( nMonth1 < 10)
						SelectionVarPostTimeAT +="0";
					SelectionVarPostTimeAT += Convert.ToString(nMonth1);
					SelectionVarPostTimeAT +="-";
					nDay1= temp1.Day;
					if ( nDay1 < 10)
						SelectionVarPostTimeAT +="0";
					SelectionVarPostTimeAT += Convert.ToString(nDay1);
					SelectionVarPostTimeAT +=" 23:59:59";
					strConditionsMainClause+="([OVERDUETIME] > {ts ";
					strConditionsMainClause +="'"+SelectionVarPreTimeAT+"'}";
					strConditionsMainClause+=" AND [OVERDUETIME] < {ts ";
					strConditionsMainClause +="'"+SelectionVarPostTimeAT+"'}";
					strConditionsMainClause+=")";
					break;
				// Spans from the start of the StartingFrom day to the end of the EndingAt day.
				case DateType.Range:
					if (strConditionsMainClause.Length > 0) strConditionsMainClause+=" AND " ;
					DateTime temp2 = DateTime.FromOADate(viewInfo.m_DueDate_StartingFrom);
					int nDay2  = temp2.Day;
					int nMonth2 = temp2.Month;
					int nYear2 = temp2.Year;
					string SelectionVarPreTimeBT = Convert.ToString(nYear2);
					SelectionVarPreTimeBT +="-";
					nMonth2= temp2.Month; 
					if ( nMonth2 < 10)
						SelectionVarPreTimeBT +="0";
					SelectionVarPreTimeBT += Convert.ToString(nMonth2);
					SelectionVarPreTimeBT +="-";
					nDay2= temp2.Day;
					if ( nDay2 < 10)
						SelectionVarPreTimeBT +="0";
					SelectionVarPreTimeBT += Convert.ToString(nDay2);
					SelectionVarPreTimeBT +=" 00:00:00";
					DateTime temp3 = DateTime.FromOADate(viewInfo.m_DueDate_EndingAt);
					int nDay3  = temp3.Day;
					int nMonth3 = temp3.Month;
					int nYear3 = temp3.Year;
					string SelectionVarPostTimeBT = Convert.ToString(nYear3);
					SelectionVarPostTimeBT +="-";
					nMonth3= temp3.Month; 
					if ( nMonth3 < 10)
						SelectionVarPostTimeBT +="0";
					SelectionVarPostTimeBT += Convert.ToString(nMonth3);
					SelectionVarPostTimeBT +="-";
					nDay3= temp3.Day;
					if ( nDay3 < 10)
						SelectionVarPostTimeBT +="0";
					SelectionVarPostTimeBT += Convert.ToString(nDay3);
					SelectionVarPostTimeBT +=" 23:59:59";
					strConditionsMainClause+="([OVERDUETIME] > {ts ";
					strConditionsMainClause +="'"+SelectionVarPreTimeBT+"'}";
					strConditionsMainClause+=" AND [OVERDUETIME] < {ts ";
					strConditionsMainClause +="'"+SelectionVarPostTimeBT+"'}";
					strConditionsMainClause+=")";
					break;
				// Example: starting 3 and ending 7 give a window from 3 days ago at 00:00:00 to 7
				// days ahead at 23:59:59. Negative values move the bounds the other way.
				case DateType.Relative:
					if (strConditionsMainClause.Length > 0) strConditionsMainClause+=" AND " ;
					DateTime temp4 = DateTime.Now;
					TimeSpan timeSpan =new TimeSpan(viewInfo.m_iStartingDaysOfDueDateRelativeFromToday,0,0,0);
					temp4 = temp4.Subtract(timeSpan);
					int nDay4  = temp4.Day;
					int nMonth4 = temp4.Month;
					int nYear4 = temp4.Year;
					string SelectionVarPreTimeDF = Convert.ToString(nYear4);
					SelectionVarPreTimeDF +="-";
					nMonth4= temp4.Month; 
					if ( nMonth4 < 10)
						SelectionVarPreTimeDF +="0";
					SelectionVarPreTimeDF += Convert.ToString(nMonth4);
					SelectionVarPreTimeDF +="-";
					nDay4= temp4.Day;
					if ( nDay4 < 10)
						SelectionVarPreTimeDF +="0";
					SelectionVarPreTimeDF += Convert.ToString(nDay4);
					SelectionVarPreTimeDF +=" 00:00:00";
					DateTime temp5 = DateTime.Now;
					TimeSpan timeSpan1 = new TimeSpan(viewInfo.m_iEndingDaysOfDueDateRelativeFromToday,0,0,0);
					temp5 = temp5.Add(timeSpan1);
					int nDay5  = temp5.Day;
					int nMonth5 = temp5.Month;
					int nYear5 = temp5.Year;
					string SelectionVarPostTimeDF = Convert.ToString(nYear5);
					SelectionVarPostTimeDF +="-";
					nMonth5= temp5.Month; 
					if ( nMonth5 < 10)
						SelectionVarPostTimeDF +="0";
					SelectionVarPostTimeDF += Convert.ToString(nMonth5);
					SelectionVarPostTimeDF +="-";
					nDay5= temp5.Day;
					if ( nDay5 < 10)
						SelectionVarPostTimeDF +="0";
					SelectionVarPostTimeDF += Convert.ToString(nDay5);
					SelectionVarPostTimeDF +=" 23:59:59";
					strConditionsMainClause+="([OVERDUETIME] > {ts ";
					strConditionsMainClause +="'"+SelectionVarPreTimeDF+"'}";
					strConditionsMainClause+=" AND [OVERDUETIME] < {ts ";
					strConditionsMainClause +="'"+SelectionVarPostTimeDF+"'}";
					strConditionsMainClause+=")";
					break;
				case 0:
					//Do nothing
					break;
			}
			strFilterClause="";
			// The CLIENT options are used only when neither the Archive bit nor the Initiate bit
			// is set. Their trailing space makes the join read ") AND (".
			if ( (viewInfo.m_nFilters & Filters.nFilter_Archive) != Filters.nFilter_Archive && (viewInfo.m_nFilters & Rensatix.WFServer.Filters.nFilter_Initiate)  != Rensatix.WFServer.Filters.nFilter_Initiate)
			{
				strFilterClause+= strFilterOptions ;
				if (strFilterOptions.Length > 0 && strConditionsMainClause.Length > 0)
					strFilterClause+= ("AND ");
			}
			if (strConditionsMainClause != null && strConditionsMainClause != "")
			{
				// The status and field conditions are wrapped once more so that they bind as one
				// term after the CLIENT clause.
				string strWhereClause ="(" ;
				strWhereClause+= strConditionsMainClause ;
				strWhereClause+= (")") ;
				strFilterClause+=strWhereClause ;
			}
			// "AND" is added without spaces next to the closing parenthesis. With nothing else
			// selected the result is just "(([TYPE]<>5))".
			strFilterClause+=(strFilterClause.Length > 0 ? "AND" : "") + "(([TYPE]<>5))" ;
			return strFilterClause;
		}
	}
}
