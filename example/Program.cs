/*
 * Runs the org chart and task list APIs for one user, taken from the first argument or a built-in
 * default name, and exits with code 1 if that user is unknown. With no arguments it also prints
 * every department with its members, then the user's supervisor and groups. In every case it lists
 * each of the user's views with its task count and tasks.
 */
using System;
using Rensatix.OC;
using Rensatix.WFServer;

namespace Example
{
	/// <summary>
	/// Prints the org chart, one user's supervisor and groups, and that user's views and tasks with
	/// their form URLs. Given a user name, it lists that user's tasks only.
	/// </summary>
	class Program
	{
		static void Main(string[] args)
		{
			OrgChart oc = new OrgChart();
			User user;
			string strUserName = args.Length > 0 ? args[0] : "liuyang";
			if (!oc.FindUser(strUserName, null, 0, out user))
			{
				Console.WriteLine("No such user: " + strUserName);
				Environment.Exit(1);
			}
			if (args.Length == 0)
			{
				Department[] depts;
				oc.GetDepartments(out depts);
				foreach (Department dept in depts)
				{
					User[] members;
					Console.WriteLine(dept.strDepartmentName + " [" + dept.strDepartmentID + "]");
					if (dept.GetDepartmentMembers(out members))
						foreach (User member in members)
							Console.WriteLine("\t" + member.strUserName + "\t" + member.strUserFullName + "\t" + member.strJobFunction);
				}
				string strSupervisor;
				Group[] groups;
				user.GetSupervisor(out strSupervisor);
				user.GetUserJFGs(out groups);
				Console.WriteLine();
				Console.WriteLine(user.strUserName + " (" + user.strUserFullName + "), supervisor: " + strSupervisor);
				foreach (Group group in groups)
					Console.WriteLine("\tgroup: " + group.strGroupName);
			}
			string[] views;
			user.GetViewList(out views);
			foreach (string strView in views)
			{
				Tasklist list = new Tasklist();
				list.LoadViewTasks(user.strUserName, strView);
				Console.WriteLine(strView + ": " + list.GetTasksCount() + " task(s)");
				// GetFirstTask and GetNextTask are called until they return null, printing each
				// task's ID, process, step, incident number and form URL.
				for (Task task = list.GetFirstTask(); task != null; task = list.GetNextTask())
					Console.WriteLine("\t" + task.strTaskId + "\t" + task.strProcessName + "\t" + task.strStepName + "\t" + task.nIncidentNo + "\t" + task.strFormUrl);
			}
		}
	}
}
