using System;
using ULTSECLib;
using MGlobalStructsLib;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Rensatix.OC
{
	/// <summary>
	/// Interface for a department object in the OC class... extensions include methods to get department members.
	/// </summary>
	public interface IDepartment
	{
        /// <summary>
        /// Returns the name of the department
        /// </summary>
        string strDepartmentName
		{
			// Read-only through this interface. Other calls take a department by this name, such
			// as IUser.GetSupervisorInDepartment and GetManagerInDepartment, so the text must
			// match exactly.
			get;
		}
		/// <summary>
		/// Deprecated... remains for backwards compatibility.
		/// </summary>
        string strDepartmentID
		{
			// Still part of the interface, so every implementing class has to provide it. Removing
			// it breaks those classes and any caller that still reads it.
			get;
		}
		/// <summary>
		/// Retrieves a list of all members for this department
		/// </summary>
        /// <param name="UserList">(Out) List of users</param>
		/// <returns>True</returns>
		bool GetDepartmentMembers(out User[] UserList);
		/// <summary>
		/// Retrieves a list of all job function groups associated with this department
		/// </summary>
		/// <param name="strDeptJobFnGpsArr">(Out) String array of names to retrieve a list of job function groups</param>
		bool GetDepartmentJobFunctionGroups(out string[] strDeptJobFnGpsArr);
        /// <summary>
        /// Retrieves a list of all members for this department
        /// </summary>
        /// <param name="UserNamesList">(Out) List of users</param>
        /// <returns>True</returns>
		bool GetDepartmentMemberNames(out string[] UserNamesList);
	}
	/// <summary>
	/// Interface for a group object in the OC class
	/// </summary>
	public interface IGroup
	{
        /// <summary>
        /// Returns the name of the group
        /// </summary>
        string strGroupName
		{
			// Read-only here. IOrgChart.GetGroup and IUser.IsMemberOfGroup both find a group by
			// this name, not by any numeric key.
			get;
		}
		/// <summary>
		/// Returns the description of the group
		/// </summary>
		string strGroupProfile
		{
			// Descriptive text only. Nothing in these interfaces looks a group up by it.
			get;
		}
		/// <summary>
		/// Be careful of using this method - the group is actually a job function group
		/// since the multi-node hierarchical list of groups in the group tree is maintained by Rensatix and not
		/// the user.  Consequently, when you enumerate on the groups for a user and then create the group object,
		/// you'll find that "nJobId" is already set to zero for a garden variety group.
		/// </summary>
		int nJobId
		{
			// Branch on this value, not on the group name, when job function groups and plain
			// groups need different handling.
			get;
		}
        /// <summary>
        /// Returns a list of all members that belong to this group
        /// </summary>
		GroupMember[] GroupMembers
		{
			// Each element carries nWeight and nSequence. To test one user's membership, use
			// IsMemberOfGroup with the short name instead of scanning this array.
			get;
		}
        /// <summary>
        /// Verifies that the specified user is a member of this group.
        /// </summary>
        /// <param name="strUserName">Name of the user</param>
        bool IsMemberOfGroup(string strUserName);
	}
	/// <summary>
	/// Scriptable user group member object in the OC class
	/// </summary>
	public interface IGroupMember
	{
        /// <summary>
        /// Returns the name of the member
        /// </summary>
        string strMemberName
		{
			// A different value from strFullName below, which is the step-name form. Compare like
			// with like when matching members against users.
			get;
		}
        /// <summary>
        /// Returns the name of the group
        /// </summary>
		string strGroupName
		{
			get;
		}
        /// <summary>
        /// The full name of the user as it would be employed in a step name
        /// </summary>
		string strFullName
		{
			// This is the form that appears in step names. Match it against IUser.strUserFullName,
			// not against strUserName.
			get;
        }
        /// <summary>
        /// Has more significance in job function groups than garden variety groups.
        /// Garden variety groups must sequence their members in a specific way that
        /// is central to the workflow.
        /// </summary>
		int nWeight
		{
			get;
        }
        /// <summary>
        /// Has more significance in job function groups than garden variety groups.
        /// Garden variety groups must sequence their members in a specific way that
        /// is central to the workflow.  The index specifies the sequence number
        /// </summary>
		int nSequence
		{
			// Use this, not the element's position in GroupMembers, when the member order matters
			// to a workflow.
			get;
		}
	}
	/// <summary>
	/// Scriptable Orgchart object
	/// </summary>
	public interface IOrgChart
	{
        /// <summary>
        /// Returns a list of all members in the orgchart
        /// </summary>
        /// <param name="UserList">(Out) List of users</param>
        /// <returns>True</returns>
		bool GetAllOCMembers(out User[] UserList);
        /// <summary>
        /// Returns a list of users that make up the specified job function group
        /// </summary>
        /// <param name="strJobFunctionGroup">In - specified group</param>
        /// <param name="UserList">(Out) List of users</param>
        /// <returns>True</returns>
		bool GetJobFunctionGroupMembers(string strJobFunctionGroup, out User[] UserList);
        /// <summary>
        /// Verifies the integrity of the user and account, (used from earlier versions
        /// where DBMS's did not have any kind of security).
        /// </summary>
        /// <param name="strUser">Name of the user</param>
        /// <param name="strPassword">Password of the user</param>
        bool VerifyUser(string strUser, string strPassword);
        /// <summary>
        /// Returns a list of group names only - not any actual object components
        /// </summary>
        /// <param name="strGroupArr">(Out) List of names</param>
        /// <returns>True</returns>
		bool GetGroupNames(out string[] strGroupArr);
        /// <summary>
        /// Retrieves a specific group object from the orgchart
        /// </summary>
        /// <param name="strGroupName">Name of the group</param>
        /// <param name="group">Retrieved group</param>
        /// <returns>True</returns>
		bool GetGroup(string strGroupName, out Group group);
        /// <summary>
        /// Retrieves a user object from the orgchart searching by one of the three properties
        /// </summary>
        /// <param name="strShortName">User name (or specify if not using this)</param>
        /// <param name="strFullName">Full name (or specify if not using this)</param>
        /// <param name="UserId">User identifier (or specify if not using this)</param>
        /// <param name="user">User object retrieved</param>
        /// <returns>True</returns>
		bool FindUser(string strShortName, string strFullName, int UserId, out User user);
        /// <summary>
        /// Retrieves a list of departments
        /// </summary>
        /// <param name="DeptList">(Out) List of departments</param>
        /// <returns>True</returns>
		bool GetDepartments(out Department[] DeptList);
	}
	/// <summary>
	/// Scriptable IOrgChart User class
	/// </summary>
	public interface IUser
	{
        /// <summary>
        /// Returns name of the user for purposes of verification and validation
        /// </summary>
		string strUserName
		{
			// One of the three alternative keys IOrgChart.FindUser accepts, together with the full
			// name and nUserID.
			get;
		}
        /// <summary>
        /// Returns the full name of the user as would be used as a step name
        /// </summary>
		string strUserFullName
		{
			// This can be changed internally for "Unassigned" steps that use job functions.
			// SetPersonFullName exists to put the original value back.
			get;
		}
        /// <summary>
        /// Returns the job function associated with this user
        /// </summary>
		string strJobFunction
		{
			// A single string. Use GetUserJFGs when every job function group of the user is
			// needed.
			get;
		}
        /// <summary>
        /// Returns the numerical identifier of this user
        /// </summary>
		int nUserID
		{
			// Third search key for IOrgChart.FindUser. TasklistView.SaveAs stores it as an Int32
			// after the full and short names of each associate.
			get;
		}
        /// <summary>
        /// Returns the department of this user
        /// </summary>
        string strDepartmentName
		{
			// Only one department. GetUserDepartments returns all departments the user is a member
			// of.
			get;
		}
        /// <summary>
        /// Returns a list of view names, as in "Inbox" and "Archive".
        /// </summary>
        /// <param name="listOfViews">(Out) List of view names</param>
        bool GetViewList(out string[] listOfViews);
        /// <summary>
        /// Returns the department in which this user belongs
        /// </summary>
        /// <param name="strDepartment">The name of the department to which this user will belong</param>
        bool GetDepartment(out string strDepartment);
        /// <summary>
        /// Returns the name of the user's supervisor in the department in which he belongs
        /// </summary>
        /// <param name="strSupervisor">Name of the user's supervisor</param>
        /// <returns>True</returns>
		bool GetSupervisor(out string strSupervisor);
        /// <summary>
        /// Returns a list of sub-ordinates to this user
        /// </summary>
        /// <param name="SubOrdinatesArr">(Out) List of users</param>
        /// <returns>True</returns>
		bool GetSubOrdinates(out User[] SubOrdinatesArr);
        /// <summary>
        /// Returns the name of the person who is this user's manager.  This function
        /// will iterate through the department tree looking for a manager (not necessarily
        /// the supervisor) to the users in the current department.
        /// </summary>
        /// <param name="strManager">(Out) Name of user's manager</param>
        /// <returns>True</returns>
		bool GetManager(out string strManager);
        /// <summary>
        /// Returns the associated user settings that display in the "options" tab in the GUI
        /// </summary>
        /// <param name="lRights">Returns values of the ultUserRights enumeration</param>
		void GetUserRights(out int lRights);
		/// <summary>
		/// Verifies the user is a member of a specified user group.
		/// </summary>
		/// <param name="strGroupName">Name of the group</param>
		bool IsMemberOfGroup(string strGroupName);
        /// <summary>
        /// Returns the list of user preferences.
        /// </summary>
        /// <param name="UserPrefs">(Out) User preferences</param>
        /// <returns>True</returns>
		bool GetUserPrefs(out UserPreferences UserPrefs);
        /// <summary>
        /// Sets the user preferences for this user
        /// </summary>
        /// <param name="oUserPref">The user preferences</param>
        bool SetUserPrefs(UserPreferences oUserPref);
        /// <summary>
        /// Takes all pending tasks to this user and re-assigns them to another user
        /// </summary>
        /// <param name="strAssignedTo">The user to assign the tasks to</param>
        bool AssignAllCurrentTasks(string strAssignedTo);
        /// <summary>
        /// Re-assigns all current pending tasks and new tasks assigned to this user explicitly using the
        /// "User" step type by associating specified time span to how long the re-assignment should last.
        /// </summary>
        /// <param name="strAssignedTo">The user to assign the tasks to</param>
        /// <param name="DateAssignedUntil">The date until which the re-assignment lasts</param>
		bool AssignAllFutureTasks(string strAssignedTo, double DateAssignedUntil);
        /// <summary>
        /// Returns the supervisor of this user, given a different department
        /// </summary>
        /// <param name="strDepartment">The name of the department in which this supervisor is supposed to belong</param>
        /// <param name="strSupervisor">Returns the user designated as the supervisor (if any)</param>
		bool GetSupervisorInDepartment(string strDepartment, out string strSupervisor);
        /// <summary>
        /// Returns the manager of this user, given a different department
        /// </summary>
        /// <param name="strDepartment">The name of the department in which this manager is supposed to belong</param>
        /// <param name="strManager">Returns the user designated as the manager (if any)</param>
		bool GetManagerInDepartment(string strDepartment, out string strManager);
        /// <summary>
        /// Returns the list of department of which this user is a member
        /// </summary>
        /// <param name="DepartmentList">(Out) List of departments</param>
        bool GetUserDepartments(out Department[] DepartmentList);
        /// <summary>
        /// Returns a list of groups of which this user belongs
        /// </summary>
        /// <param name="GroupList">(Out) List of groups</param>
		bool GetUserGroups(out Group[] GroupList);
        /// <summary>
        /// Returns a list of job function's of which this user belongs
        /// </summary>
        /// <param name="JFGList">(Out) Job functions</param>
		bool GetUserJFGs(out Group[] JFGList);
        /// <summary>
        /// Returns the supervisor of the user, given a job function
        /// </summary>
        /// <param name="strJobFunction">The job function</param>
        /// <param name="strSupervisor">(Out) Name of the supervisor</param>
		bool GetSupervisorOfJobFunction(string strJobFunction, out string strSupervisor);
        /// <summary>
        /// Rensatix internally changes the full name of users for "Unassigned" steps using job functions.  It
        /// may be necessary sometimes to restore the full name identically back to how it was before.  This
        /// function assumes you'll only be using it to restore the full name as belonging to a user who was
        /// originally assigned to an "unassigned" step
        /// </summary>
        /// <param name="strFullName">The full name to restore</param>
		bool SetPersonFullName(string strFullName);
	}
	/// <summary>
	/// Scriptable IOrgChart User Preferences class
	/// </summary>
	public interface IUserPreferences
    {
        /// <summary>
        /// Name of the user
        /// </summary>
        string strUserName
        {
            // Settable so a preferences object can be filled in and passed back through
            // IUser.SetUserPrefs.
            get;set;
        }
        /// <summary>
        /// Email address
        /// </summary>
        string strEmail
        {
            // Settable like the other members. The interface itself puts no format rule on the
            // value.
            get;set;
        }
        /// <summary>
        /// Refresh rate, as an "ultRefreshRate" value converted to a string
        /// </summary>
        string strRefreshRate
        {
            // Kept as text, so callers convert an ultRefreshRate value to a string before setting
            // it and parse it back after reading.
            get;set;
        }
        /// <summary>
        /// Maximum task items to count up-on the screen before further inquiry is required by
        /// the user
        /// </summary>
        int nTasksPerPage
        {
            // The interface sets no range. Any meaning for zero or a negative count is left to the
            // implementing class.
            get;set;
        }
        /// <summary>
        /// Returns a list of Associates belonging to this user preference
        /// </summary>
        User[] AssociatesList
        {
            // The whole array is replaced through the setter. TasklistView.ListAssociates uses the
            // same User[] type.
            get;set;
        }
	}
}
