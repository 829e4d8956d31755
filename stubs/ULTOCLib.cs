// Stand-in for the workflow server's COM library ULTOCLib (the org chart), working on WFServerStub.Server.
using System;
using System.Collections.Generic;
using WFServerStub;

namespace ULTOCLib
{
	public enum eSorts
	{
		SortbyNone = 0
	}

	/// <summary>
	/// The org chart as OrgChart.cs and User.cs call it (out parameters).
	/// </summary>
	public interface OrgChart
	{
		void GetDepartments(byte nSort, uint nFlags, string strKey, out object objData);
		void GetDepartmentMembers(byte nSort, uint nFlags, string strDeptID, out object objData);
		void GetJFGMembers(byte nSort, uint nFlags, string strJFG, out object objData);
		void GetGroups(byte nSort, uint nFlags, out object objData, int nWithProfiles);
		void GetGroup(byte nSort, uint nFlags, string strGroup, out object objData);
		void FindUser(byte nSort, uint nFlags, ref int nUserID, ref string strShortName, ref string strFullName, ref string strDepartment, ref string strJobFunction);
		void GetDepartmentID(byte nSort, uint nFlags, string strDeptName, out string strDeptID);
		void GetDepartmentName(byte nSort, uint nFlags, string strDeptID, out string strDeptName);
		void GetClientViews(byte nSort, uint nFlags, string strUser, ref short nIsDefault, ref object objData);
		void SetClientViews(byte nSort, uint nFlags, string strUser, int nIsDefault, object objData);
		void ShortNameToFullName(byte nSort, uint nFlags, string strShortName, out string strFullName);
		void GetPersonID(byte nSort, uint nFlags, string strShortName, out int nUserID);
		void GetPersonDepartment(byte nSort, uint nFlags, int nUserID, out string strDepartment);
		void GetUserDepartments(byte nSort, uint nFlags, string strUser, ref object objData);
		void GetUserGroups2(byte nSort, uint nFlags, string strUser, int nWithJFGs, ref object objData);
		void GetJFGID(byte nSort, uint nFlags, string strJobFunction, string strDepartment, out uint nJFGID);
		void GetSupervisor(byte nSort, uint nFlags, string strUser, out string strSupervisor);
		void GetUserJobIDInDepartment(byte nSort, uint nFlags, string strDepartment, string strUser, out string strJobID);
		void GetSupervisorFromID(byte nSort, uint nFlags, int nJobID, out string strSupervisor);
		void SetPersonFullName(byte nSort, uint nFlags, string strUser, string strFullName);
		void GetSubordinates2(byte nSort, uint nFlags, string strDepartment, string strIdentifier, ref object objData, int nOCView);
		void GetPrimaryJobFunction(byte nSort, uint nFlags, string strUser, out string strJobFunction);
		void GetManager(byte nSort, uint nFlags, string strUser, out string strManager);
		void GetManagerFromID(byte nSort, uint nFlags, int nJobID, out string strManager);
		void GetExactCaseUser(byte nSort, uint nFlags, string strUser, out string strExactUser);
		void GetUserPrefs(byte nSort, uint nFlags, string strUser, out string strEmail, out object objPrefs);
		void SetUserPrefs(byte nSort, uint nFlags, string strUser, string strEmail, object objPrefs);
	}

	/// <summary>
	/// The org chart as Department.cs and Group.cs call it (ref parameters).
	/// </summary>
	public interface IOrgChart
	{
		void GetDepartmentID(byte nSort, uint nFlags, string strDeptName, ref string strDeptID);
		void GetDepartments(byte nSort, uint nFlags, string strKey, ref object objData);
		void GetDepartmentMembers(byte nSort, uint nFlags, string strDeptID, ref object objData);
		void GetDepartmentMembers2(byte nSort, uint nFlags, string strDeptName, ref object objData);
		void GetPersonBelow(byte nSort, uint nFlags, int nLevel, string strDeptID, ref object objData);
		void GetPersonDepartment(byte nSort, uint nFlags, int nUserID, ref string strDepartment);
		void GetAllGroupPersonsWithWeights(byte nSort, uint nFlags, string strGroup, ref object objData);
	}

	public class OrgChartClass : OrgChart, IOrgChart
	{
		private Server m_srv = Server.Current;

		private BlobWriter Person(BlobWriter bw, Person p, string strJobFunction, int nType)
		{
			return bw.Version().CString(p.strName).CString(p.strFullName).Int32(p.nID).CString(strJobFunction).Int32(nType);
		}

		/// <summary>
		/// "" gives the top-level departments, a department ID its sub-departments, anything else all.
		/// </summary>
		public void GetDepartments(byte nSort, uint nFlags, string strKey, out object objData)
		{
			List<Dept> depts = new List<Dept>();
			bool bAll = strKey != "" && m_srv.FindDept(strKey) == null;
			foreach (Dept d in m_srv.Depts)
				if (bAll || d.strParentID == (strKey ?? ""))
					depts.Add(d);
			BlobWriter bw = new BlobWriter().UInt32((uint)depts.Count);
			foreach (Dept d in depts)
				bw.Version().CString(d.strName).CString(d.strID).CString(d.strParentID).Int32(1);
			objData = bw.ToArray();
		}

		/// <summary>
		/// A department's people, its job function groups (type 16) and its sub-departments (type 32).
		/// </summary>
		public void GetDepartmentMembers(byte nSort, uint nFlags, string strDeptID, out object objData)
		{
			Dept dept = m_srv.GetDept(strDeptID);
			List<byte[]> records = new List<byte[]>();
			List<string> jfgs = new List<string>();
			foreach (Person p in m_srv.People)
				foreach (Job job in p.Jobs)
					if (job.strDeptID == dept.strID)
					{
						records.Add(Person(new BlobWriter(), p, job.strFunction, Server.TYPE_PERSON).ToArray());
						if (!jfgs.Contains(m_srv.JFGName(job)))
							jfgs.Add(m_srv.JFGName(job));
					}
			foreach (string strJFG in jfgs)
				records.Add(new BlobWriter().Version().CString(strJFG).CString(strJFG).Int32(0).CString(strJFG).Int32(Server.TYPE_JFG).ToArray());
			foreach (Dept d in m_srv.Depts)
				if (d.strParentID == dept.strID)
					records.Add(new BlobWriter().Version().CString(d.strName).CString(d.strName).Int32(0).CString("").Int32(Server.TYPE_DEPARTMENT).ToArray());
			objData = BlobWriter.Counted(records);
		}

		public void GetJFGMembers(byte nSort, uint nFlags, string strJFG, out object objData)
		{
			List<Person> people = m_srv.MembersOf(strJFG);
			if (people.Count == 0)
				throw Server.Fail("Unknown job function group: " + strJFG);
			BlobWriter bw = new BlobWriter().UInt32((uint)people.Count);
			foreach (Person p in people)
				Person(bw, p, strJFG, Server.TYPE_PERSON);
			objData = bw.ToArray();
		}

		public void GetGroups(byte nSort, uint nFlags, out object objData, int nWithProfiles)
		{
			BlobWriter bw = new BlobWriter().UInt32((uint)m_srv.Groups.Count);
			foreach (GroupInfo g in m_srv.Groups)
				bw.Version().CString(g.strName).CString(g.strProfile).Int32(g.nJobID);
			objData = bw.ToArray();
		}

		public void GetGroup(byte nSort, uint nFlags, string strGroup, out object objData)
		{
			GroupInfo g = m_srv.GetGroup(strGroup);
			objData = new BlobWriter().UInt32(1).Version().CString(g.strName).CString(g.strProfile).Int32(g.nJobID).ToArray();
		}

		/// <summary>
		/// Finds a user by short name, full name or ID; an unknown user has no department and job function.
		/// </summary>
		public void FindUser(byte nSort, uint nFlags, ref int nUserID, ref string strShortName, ref string strFullName, ref string strDepartment, ref string strJobFunction)
		{
			Person found = null;
			foreach (Person p in m_srv.People)
				if ((!string.IsNullOrEmpty(strShortName) && string.Equals(p.strName, strShortName.Trim(), StringComparison.OrdinalIgnoreCase))
					|| (string.IsNullOrEmpty(strShortName) && !string.IsNullOrEmpty(strFullName) && p.strFullName == strFullName.Trim())
					|| (string.IsNullOrEmpty(strShortName) && string.IsNullOrEmpty(strFullName) && p.nID == nUserID))
					found = p;
			if (found == null)
			{
				strDepartment = "";
				strJobFunction = "";
				return;
			}
			nUserID = found.nID;
			strShortName = found.strName;
			strFullName = found.strFullName;
			strDepartment = m_srv.DeptNameOf(found);
			Job job = m_srv.PrimaryJob(found);
			strJobFunction = job == null ? "" : job.strFunction;
		}

		/// <summary>
		/// "0" for a department that the org chart lacks.
		/// </summary>
		public void GetDepartmentID(byte nSort, uint nFlags, string strDeptName, out string strDeptID)
		{
			Dept d = m_srv.FindDept(strDeptName);
			strDeptID = d == null ? "0" : d.strID;
		}

		public void GetDepartmentName(byte nSort, uint nFlags, string strDeptID, out string strDeptName)
		{
			strDeptName = m_srv.GetDept(strDeptID).strName;
		}

		/// <summary>
		/// The views the SDK stored for the user, as stored; null when there are none.
		/// </summary>
		public void GetClientViews(byte nSort, uint nFlags, string strUser, ref short nIsDefault, ref object objData)
		{
			Person p = m_srv.GetPerson(strUser);
			nIsDefault = 0;
			objData = p.objViews == null ? null : ((byte[])p.objViews).Clone();
		}

		public void SetClientViews(byte nSort, uint nFlags, string strUser, int nIsDefault, object objData)
		{
			m_srv.GetPerson(strUser).objViews = ((byte[])objData).Clone();
		}

		public void ShortNameToFullName(byte nSort, uint nFlags, string strShortName, out string strFullName)
		{
			strFullName = m_srv.GetPerson(strShortName).strFullName;
		}

		public void GetPersonID(byte nSort, uint nFlags, string strShortName, out int nUserID)
		{
			nUserID = m_srv.GetPerson(strShortName).nID;
		}

		public void GetPersonDepartment(byte nSort, uint nFlags, int nUserID, out string strDepartment)
		{
			strDepartment = m_srv.DeptNameOf(m_srv.GetPersonByID(nUserID));
		}

		public void GetUserDepartments(byte nSort, uint nFlags, string strUser, ref object objData)
		{
			List<string> names = new List<string>();
			foreach (Job job in m_srv.GetPerson(strUser).Jobs)
				if (!names.Contains(m_srv.GetDept(job.strDeptID).strName))
					names.Add(m_srv.GetDept(job.strDeptID).strName);
			objData = names.ToArray();
		}

		/// <summary>
		/// The user's groups; with nWithJFGs 1 its job function groups too.
		/// </summary>
		public void GetUserGroups2(byte nSort, uint nFlags, string strUser, int nWithJFGs, ref object objData)
		{
			objData = m_srv.GroupsOf(m_srv.GetPerson(strUser), nWithJFGs == 1).ToArray();
		}

		public void GetJFGID(byte nSort, uint nFlags, string strJobFunction, string strDepartment, out uint nJFGID)
		{
			nJFGID = 0;
			Dept d = m_srv.FindDept(strDepartment);
			foreach (Job job in m_srv.AllJobs())
				if (d != null && job.strDeptID == d.strID && job.strFunction == strJobFunction)
					nJFGID = (uint)job.nJobID;
		}

		public void GetSupervisor(byte nSort, uint nFlags, string strUser, out string strSupervisor)
		{
			Job job = m_srv.PrimaryJob(m_srv.GetPerson(strUser));
			strSupervisor = job == null ? "" : job.strSupervisor;
		}

		/// <summary>
		/// The ID of the user's job in a department (by name or ID), "" when the user has none there.
		/// </summary>
		public void GetUserJobIDInDepartment(byte nSort, uint nFlags, string strDepartment, string strUser, out string strJobID)
		{
			strJobID = "";
			Dept d = m_srv.GetDept(strDepartment);
			foreach (Job job in m_srv.GetPerson(strUser).Jobs)
				if (job.strDeptID == d.strID)
					strJobID = job.nJobID.ToString();
		}

		public void GetSupervisorFromID(byte nSort, uint nFlags, int nJobID, out string strSupervisor)
		{
			strSupervisor = m_srv.FindJob(nJobID).strSupervisor;
		}

		public void SetPersonFullName(byte nSort, uint nFlags, string strUser, string strFullName)
		{
			m_srv.GetPerson(strUser).strFullName = strFullName;
		}

		/// <summary>
		/// The people whose supervisor is the user (in the department if one is given); the OC view
		/// (nOCView 1) adds the sub-departments of the departments the user manages, as type 32.
		/// </summary>
		public void GetSubordinates2(byte nSort, uint nFlags, string strDepartment, string strIdentifier, ref object objData, int nOCView)
		{
			Person boss = m_srv.GetPersonByNameOrID(strIdentifier);
			Dept dept = m_srv.FindDept(strDepartment);
			List<byte[]> records = new List<byte[]>();
			foreach (Person p in m_srv.People)
				foreach (Job job in p.Jobs)
					if (string.Equals(job.strSupervisor, boss.strName, StringComparison.OrdinalIgnoreCase) && (dept == null || job.strDeptID == dept.strID))
					{
						BlobWriter bw = new BlobWriter().Version().CString(p.strName).CString(p.strFullName).Int32(p.nID).CString(job.strFunction);
						if (nOCView == 1)
							bw.Int32(0).Int32(0);
						records.Add(bw.Int32(Server.TYPE_PERSON).ToArray());
					}
			if (nOCView == 1)
				foreach (Dept managed in m_srv.Depts)
					if (string.Equals(managed.strManager, boss.strName, StringComparison.OrdinalIgnoreCase))
						foreach (Dept d in m_srv.Depts)
							if (d.strParentID == managed.strID)
								records.Add(new BlobWriter().Version().CString(d.strName).CString(d.strName).Int32(0).CString("").Int32(0).Int32(0).Int32(Server.TYPE_DEPARTMENT).ToArray());
			objData = BlobWriter.Counted(records);
		}

		public void GetPrimaryJobFunction(byte nSort, uint nFlags, string strUser, out string strJobFunction)
		{
			Person p = m_srv.GetPersonByNameOrID(strUser);
			Job job = m_srv.PrimaryJob(p);
			strJobFunction = job == null ? "" : job.strFunction;
		}

		public void GetManager(byte nSort, uint nFlags, string strUser, out string strManager)
		{
			Job job = m_srv.PrimaryJob(m_srv.GetPerson(strUser));
			strManager = job == null ? "" : m_srv.GetDept(job.strDeptID).strManager;
		}

		public void GetManagerFromID(byte nSort, uint nFlags, int nJobID, out string strManager)
		{
			strManager = m_srv.GetDept(m_srv.FindJob(nJobID).strDeptID).strManager;
		}

		public void GetExactCaseUser(byte nSort, uint nFlags, string strUser, out string strExactUser)
		{
			strExactUser = m_srv.GetPerson(strUser).strName;
		}

		public void GetUserPrefs(byte nSort, uint nFlags, string strUser, out string strEmail, out object objPrefs)
		{
			Person p = m_srv.GetPerson(strUser);
			strEmail = p.strEmail;
			objPrefs = p.objPrefs;
		}

		public void SetUserPrefs(byte nSort, uint nFlags, string strUser, string strEmail, object objPrefs)
		{
			Person p = m_srv.GetPerson(strUser);
			p.strEmail = strEmail;
			p.objPrefs = objPrefs;
		}

		void IOrgChart.GetDepartmentID(byte nSort, uint nFlags, string strDeptName, ref string strDeptID)
		{
			GetDepartmentID(nSort, nFlags, strDeptName, out strDeptID);
		}

		void IOrgChart.GetDepartments(byte nSort, uint nFlags, string strKey, ref object objData)
		{
			GetDepartments(nSort, nFlags, strKey, out objData);
		}

		void IOrgChart.GetDepartmentMembers(byte nSort, uint nFlags, string strDeptID, ref object objData)
		{
			GetDepartmentMembers(nSort, nFlags, strDeptID, out objData);
		}

		/// <summary>
		/// The people of a department by name, with their full records; null for an unknown department.
		/// </summary>
		void IOrgChart.GetDepartmentMembers2(byte nSort, uint nFlags, string strDeptName, ref object objData)
		{
			Dept dept = m_srv.FindDept(strDeptName);
			if (dept == null)
			{
				objData = null;
				return;
			}
			List<byte[]> records = new List<byte[]>();
			foreach (Person p in m_srv.People)
				foreach (Job job in p.Jobs)
					if (job.strDeptID == dept.strID)
						records.Add(new BlobWriter().Version().CString(dept.strName).CString(p.strName).CString(job.strFunction).CString(p.strFullName)
							.CString("").Int32(job.nJobID).Int32(p.nID).Int32(Server.TYPE_PERSON).Int32(0).Bool(p.strName == dept.strManager).ToArray());
			objData = BlobWriter.Counted(records);
		}

		/// <summary>
		/// The manager of a department.
		/// </summary>
		void IOrgChart.GetPersonBelow(byte nSort, uint nFlags, int nLevel, string strDeptID, ref object objData)
		{
			Dept dept = m_srv.GetDept(strDeptID);
			Person manager = m_srv.FindPerson(dept.strManager);
			BlobWriter bw = new BlobWriter().UInt32(manager == null ? 0u : 1u);
			if (manager != null)
			{
				Job job = manager.Jobs.Find(j => j.strDeptID == dept.strID) ?? m_srv.PrimaryJob(manager);
				Person(bw, manager, job == null ? "" : job.strFunction, Server.TYPE_PERSON);
			}
			objData = bw.ToArray();
		}

		void IOrgChart.GetPersonDepartment(byte nSort, uint nFlags, int nUserID, ref string strDepartment)
		{
			GetPersonDepartment(nSort, nFlags, nUserID, out strDepartment);
		}

		void IOrgChart.GetAllGroupPersonsWithWeights(byte nSort, uint nFlags, string strGroup, ref object objData)
		{
			GroupInfo g = m_srv.GetGroup(strGroup);
			BlobWriter bw = new BlobWriter().UInt32((uint)g.Members.Count);
			foreach (GroupMemberInfo m in g.Members)
				bw.Version().CString(m.strName).CString(m_srv.GetPerson(m.strName).strFullName).Int32(0).Int32(0).Int32(m.nWeight).Int32(m.nSequence);
			objData = bw.ToArray();
		}
	}
}
