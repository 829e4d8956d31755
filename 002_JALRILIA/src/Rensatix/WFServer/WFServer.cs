using Rensatix.OC;
using System;

namespace Rensatix.WFServer
{
	//***********************************************************************
	//
	// interface IIncident
	// 
	// Summary: Classes that implement IIncident deal with a specific
	//	UWF incident
	//
	//***********************************************************************
	#region Incident Class
	public interface IIncident
	{
		///////////////////////////////////////////////////////////////////////////
		//
		// Summary: Opens an incident of the specified process and loads
		//	the incident variables. 
		//
		//	Parameters: strProcessName - Name of the incident's process.
		//		  nIncidentNo - Incident number.
		//
		// Returns: true on success.
		//
		bool LoadIncident(string strProcessName, int nIncidentNo);
		///////////////////////////////////////////////////////////////////////////
		//
		// Summary: Aborts an incident.
		//
		// Parameters: strUserName - Name of the user requesting to abort the incident.
		//		strReason - User's input on reason for aborting the incident.
		//		strError - Receives the error description on failure.
		//
		// Returns: true on success.
		//
		bool AbortIncident(string strUserName, string strReason, out string strError);
				
		///////////////////////////////////////////////////////////////////////////
		//
		// Summary: Deletes an incident.
		//
		// Parameters: strError - Receives the error description on failure.
		//
		// Returns: true on success.
		//
		bool DeleteIncident(out string strError);

		bool GetIncidentStatus(out Incident.Status objStatus);

		string strProcessName {get;}
		int nVersion {get;}
		int nIncidentNo {get;}
		string strIncidentSummary {get;}
		string strIncidentOwner {get;}
		
		/// <summary>
		/// Every out parameter must be assigned on each normal return, so both the value and
		/// strError get something even when the call fails. Check the bool result before trusting
		/// either one.
		/// </summary>
		bool GetVariableValue(string strVariableName, out object objRetValue, out string strError);
		bool GetVariableValues(string strVariableName, out object[] objArrRetValues, out string strError);
		bool GetVariableValueAtIndex(string strVariableName, int index, out object objRetValue, out string strError);
		
		bool SetVariableValue(string strVariableName, object objVariableValue, out string strError);
		bool SetVariableValues(string strVariableName, object[] objArrVariableValue, out string strError);
		bool SetVariableValueAtIndex(string strVariableName, object objVariableValue, int index, out string strError);
		
		//Called internally to Initialize from exisiting UServer object
		bool InitFromUserv_Internal(Object objIRncident);
		
		//Called internally to release the UServer object
		int Release_Internal();
				
		///////////////////
		// V7.0 Update  
		///////////////////
		// Saves all the incident variables to the database.
		bool SaveVariables();
		bool ReloadVariables();
		bool DirectActivateStep(string strStepLabel);
	}
	#endregion
	//***********************************************************************
	// 
	// End of interface IIncident
	//
	//***********************************************************************

	//***********************************************************************
	// 
	// Class Status
	//
	//***********************************************************************
	#region Status Class

	public interface IStatus 
	{
		/// <summary>
		/// The graphic comes back as raw bytes in an out array, and decoding it is left to the
		/// caller.
		/// </summary>
		bool GetGraphicalStatus(string strProcessName, int nIncidentNo, int nVersion, out Byte[] bytesGif);
		
		int nIncidentStatus{get;}
		double dStartTime{get;}
		double dCompleteTime{get;}
		double dLateTime{get;}
		/// <summary>
		/// Step statuses come back as concrete Incident.Status.StepStatus objects, not as
		/// IStepStatus.
		/// </summary>
		Incident.Status.StepStatus[] TaskStatuses {get;}
	}

	public interface IStepStatus
	{
		string strStepName{get;}
		int nStepType{get;}
		/// <summary>
		/// This is the only settable member of IStepStatus; every other step field is read-only.
		/// </summary>
		string strStepRecipient{get;set;}
		int nStepStatus{get;}
		int nStepSubStatus{get;}
		int nStepProperties{get;}
		double dtStartTime{get;}
		double dtEndTime{get;}
	}

	#endregion
//**********************************************************************
// 
// End of Class Status
//
//***********************************************************************
	public interface ITask
	{
		/// <summary>
		/// nIncidentNo is passed by ref, so the call may overwrite the caller's variable. Pass a
		/// variable whose value may safely be replaced.
		/// </summary>
		bool Send(Variable[] listVars,   string strMemo,  string strSummmary,  ref int nIncidentNo, out string strError);
		bool Return(Variable[] listVars,   string strMemo,  string strSummmary, out string strError);
		bool Save(Variable[] listVars, out string strError);
		bool Refresh(Variable[] listVars, out string strError);

		bool ExtractFormURL( out string strURL);
		bool GetAllTaskVariables(out Variable[] listVars, out string strError);
		bool SetAllTaskVariables(Variable[] listVarInfo, out string strError);

		// Object is of type "Excel.CSpreadSheetObject"; to avoid reference to Excel library
		// causing a compile problem in Visual Basic (it does not compile the referenced library)
		// object is used at all levels, and the caller must handle conversion to specified class type.		
		bool GetLocalSS(out object pObjSpreadSheet);
		/// <summary>
		/// This takes object for the same reason GetLocalSS does, so the compiler cannot check the
		/// argument type.
		/// </summary>
		bool SetLocalSS(object ObjSpreadSheet);
		
		bool GetStepHelpURL( out string strHelpURL);
		bool GetProcessHelpURL( out string strHelpURL);
		bool AssignTask(string strAssignedTo);
		bool InitializeFromNextQueueTask(string strUserName, out string strError);
		bool InitializeFromTaskId(string strTaskId);

		/// <summary>
		/// The same out-parameter rule applies here. Check the bool result before using objRetValue
		/// or strError.
		/// </summary>
		bool GetVariableValue(string strVariableName, out object objRetValue, out string strError);
		bool GetVariableValues(string strVariableName, out object[] objArrRetValues, out string strError);
		bool GetVariableValueAtIndex(string strVariableName, int index, out object objRetValue, out string strError);

		bool SetVariableValue(string strVariableName, object objVariableValue, out string strError);
		bool SetVariableValues(string strVariableName, object[] objArrVariableValue, out string strError);
		bool SetVariableValueAtIndex(string strVariableName, object objVariableValue, int index, out string strError);
		bool PutTaskInQueue(out string strError);
		bool AssignQueueTask(string strAssignToUser, out string strAssignedUser, out string strError);

		string strTaskId {get;}
		string strProcessName {get;}
		int nProcessVersion {get;}
		string strRecipient {get;}
		string strRecipientFullName {get;}
		string strAssignedToUser {get;}
		string strAssignedToUserFullName {get;}
		string strStepName {get;}
		string strSummary {get;set;}
		string strStepId {get;}
		int nIncidentNo {get;}
		int nStepProperties {get;}
		int nPriority {get;set;}
		
		int nTaskStatus {get;}
		int nTaskSubStatus {get;}
		double dStartTime {get;}
		double dEndTime {get;}
		int nTaskRate { get ;}
		int nTaskTime { get;}
		double dOverDueTime { get;}
		int nStepType {get;}
		
		/// <summary>
		/// As with Send, nParamIncidentNo is passed by ref and may be rewritten by the call.
		/// </summary>
		bool SendFrom(string strUserName, Variable[] listVars, string strMemo, string strSummary,ref int nParamIncidentNo, out string strError);
		
		bool Abort(out string strError);
		
		/// <summary>
		/// As with IIncident, the parameter is typed object, so the compiler cannot check the
		/// argument type.
		/// </summary>
		bool InitFromUserv_Internal(object objITaskInfo);
		
		int Release_Internal();

		///////////////////
		// V7.0 Update	
		///////////////////	
		bool InitializeFromInitiateTaskId(string strUserstring, string strTaskId);

		bool  TakeBack(string strUser);
	}
	public interface IVariable
	{
		string strVariableName { get; set;}
		/// <summary>
		/// The value is typed object[], so even a single value is read and written as an array.
		/// </summary>
		object[] objVariableValue { get;set; }
	}

	#region Tasklist 
	public interface ITasklist
	{
		bool LoadViewTasks(string strUser, string strViewName);
		
		bool LoadQueueTasks(string strUser);

		bool LoadAssignedTasks(string strUser);
		bool LoadFilteredTasks(TasklistFilter filter);
		
		/// <summary>
		/// This returns uint, while GetTasksCount returns int. Cast explicitly before comparing or
		/// adding the two counts.
		/// </summary>
		uint GetTaskCountForFilter(TasklistFilter filter);

		int GetTasksCount();
		
		Task GetFirstTask();
		
		Task GetNextTask();
		
		Task GetPrevTask();
		
		Task GetAt(int position);

	}
#endregion

	public interface ITasklistFilter
	{
		void SetDateFilter(double startDate, double endDate);
		void SetDateFilterSpan(double startDate,double dSpan);
		void SetDateFilterToToday();
		void SetDateFilterToSpecificDay(double dtSpecificDay);
		void SetDateFilterRelativeToToday(int nDaysAgo, int nDaysAfter);
		int nFiltersMask{get;set;}
		string strProcessNameFilter {get;set;}
		string strSummaryFilter{get;set;}
		string strStepLabelFilter{get;set;}
		int nPriorityStart{get;set;}
		int nPriorityEnd{get;set;}
		int nIncidentNo{get;set;}
		string[] strArrUserName{get;set;}
		/// <summary>
		/// The direction flag is typed short, not bool, so callers pass a number rather than true
		/// or false.
		/// </summary>
		void SetSortOrder(int nMemberToSort,short bAscending);
	}

	public interface ITasklistView
	{
		string strViewName{get;}
		string strHelpText{get;}
		bool bDataBoundView{get;}
		int nSortColID{get;}
		int nSortDirection{get;}
		
		int GetButtonCount();
		/// <summary>
		/// The return type is void, so the button comes back only through the out parameter, with
		/// no success flag to test.
		/// </summary>
		void GetButtonAt( int nIndex,out TasklistView.ViewButton button);


		bool AddButton( int nID ,  string strButtonText, bool bDefaultShow) ;
		
		bool RemoveButtonAt(int nIndex);
		void RemoveAllButtons();
		
		int GetColumnCount();
		
		/// <summary>
		/// As with GetButtonAt, there is no success flag. The column is delivered only through the
		/// out parameter.
		/// </summary>
		void GetColumnAt(int nIndex,out TasklistView.ViewColumn column);

		bool AddColumn( int nID ,  string strColumnHeading, int nWidth, bool bDefaultShow,bool bDatabound);
			
		bool RemoveColumnAt(int nIndex);
		void RemoveAllColumns();
		///////////////////
		// V7.0 Update	
		///////////////////
		Rensatix.OC.User[] ListAssociates {set;get;}
		void GetAssociates(out Rensatix.OC.User[] strListAssociates);
		
		void SetFilter(TasklistFilter filter);
		void GetFilter(out TasklistFilter filter);
		
		bool SaveAs(string strViewName,string strUser);
	}
	
	// Tasklist view button. Used in the tasklist view object.
	public interface IViewButton
	{
		string strText {get;set;}
		int nID {get;set;}
		bool bShowIt {get;set;}
	}

	// Tasklist column object. Used in the tasklist view object.
	public interface IViewColumn 
	{
		string  strName {get;set;}
		int nID { get;set;}
		bool bShowIt{get;set;}
		int nWidth{get;set;}
		bool bDatabound{get;set;}

	}
}
