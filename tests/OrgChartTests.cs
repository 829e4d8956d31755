/*
 * Tests the org chart wrapper against the seeded data. It covers browsing departments and their
 * members, finding departments by name or ID, empty and unknown departments, and groups and job
 * function groups. Each test gets a fresh OrgChart in m_oc, and the expected names, IDs and counts
 * are those of the seed.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Rensatix.OC;
using Xunit;

namespace ObsaLix.Tests
{
	public class OrgChartTests : SeededTest
	{
		private OrgChart m_oc = new OrgChart();

		[Fact]
		public void BrowsesDepartmentsAndTheirMembers()
		{
			Department[] all, top, subs;
			Assert.True(m_oc.GetDepartments(out all));
			// Four departments in all, of which two are top level; the first top-level one has two
			// subdepartments.
			Assert.Equal(4, all.Length);
			Assert.True(m_oc.GetTopLevelDepartments(out top));
			Assert.Equal(new[] { "运营管理中心", "技术中心" }, top.Select(d => d.strDepartmentName));
			Assert.True(top[0].GetSubDepartments(out subs));
			Assert.Equal(new[] { "1005051", "1005053" }, subs.Select(d => d.strDepartmentID));

			User[] members, managers, everyone;
			string[] names, jfgs;
			Department fin = subs[0];
			Assert.True(fin.GetDepartmentMembers(out members));
			Assert.Equal(new[] { "fin", "acc", "cash" }, members.Select(u => u.strUserName));
			Assert.Equal("Ac Count", members[1].strUserFullName);
			Assert.True(fin.GetDepartmentMemberNames(out names));
			Assert.Equal(new[] { "fin", "acc", "cash" }, names);
			Assert.True(fin.GetDepartmentManagers(out managers));
			Assert.Equal("fin", managers.Single().strUserName);
			Assert.Equal("财务部", managers[0].strDepartmentName);
			Assert.True(fin.GetDepartmentJobFunctionGroups(out jfgs));
			// Job function group names join the department name and the job function with an
			// asterisk.
			Assert.Equal(new[] { "财务部*Manager", "财务部*Accountant" }, jfgs);

			Assert.True(m_oc.GetAllOCMembers(out everyone));
			Assert.Equal(5, everyone.Length);	// acc holds jobs in two departments
			// acc is listed once for each department in which acc holds a job.
			Assert.Contains(everyone, u => u.strUserName == "acc" && u.strDepartmentName == "市场部");
		}

		[Fact]
		public void FindsDepartmentsByNameOrIdAndRefusesUnknownOnes()
		{
			Department dept;
			Assert.True(m_oc.FindDepartment("市场部", null, out dept));
			Assert.Equal("1005053", dept.strDepartmentID);
			Assert.True(m_oc.FindDepartment(null, "1005051", out dept));
			Assert.Equal("财务部", dept.strDepartmentName);
			// When both name and ID are given and match the same department, that department is
			// found.
			Assert.True(m_oc.FindDepartment("财务部", "1005051", out dept));
			Assert.Equal("1005051", dept.strDepartmentID);
			Assert.False(m_oc.FindDepartment("No such", null, out dept));
			Assert.False(m_oc.FindDepartment("", "", out dept));
			// The failures differ by input: an unknown name gives false, empty name and ID give
			// false, but an unknown ID throws a COMException with the not-found message.
			COMException ex = Assert.Throws<COMException>(() => m_oc.FindDepartment(null, "999", out dept));
			Assert.Equal("The requested item was not found on the server.", ex.Message);
		}

		[Fact]
		public void EmptyDepartmentHasNoManagersAndUnknownOneNoMembers()
		{
			Department tech, ghost = new Department();
			User[] users;
			m_oc.FindDepartment(null, "10003812", out tech);
			Assert.True(tech.GetDepartmentManagers(out users));
			// A known department without managers gives true and an empty array. A department
			// unknown to the chart gives false and null.
			Assert.Empty(users);
			ghost.strDepartmentID = "42";
			ghost.strDepartmentName = "Ghost";
			Assert.False(ghost.GetDepartmentMembers(out users));
			Assert.Null(users);
		}

		[Fact]
		public void GroupsAndJobFunctionGroups()
		{
			string[] groups;
			Group group;
			User[] holders;
			Assert.True(m_oc.GetGroupNames(out groups));
			Assert.Equal(new[] { "Approvers" }, groups);
			Assert.True(m_oc.GetGroup("Approvers", out group));
			Assert.Equal("Finance approvers", group.strGroupProfile);
			Assert.Equal(new[] { 1, 3 }, group.GroupMembers.Select(m => m.nWeight));
			// Weights and sequence numbers come per member, in the group's member order.
			Assert.Equal(new[] { 1, 2 }, group.GroupMembers.Select(m => m.nSequence));
			Assert.Equal("Ca Shier", group.GroupMembers[1].strFullName);
			Assert.True(group.IsMemberOfGroup("cash"));
			// Membership can be checked by user name or by full name; acc is in neither form a
			// member.
			Assert.True(group.IsMemberOfGroup("Fin Lead"));
			Assert.False(group.IsMemberOfGroup("acc"));
			// Asking the chart for an unknown group throws, while a Group object with an unknown
			// name simply answers false.
			Assert.Throws<COMException>(() => m_oc.GetGroup("Nobody", out group));
			Group unknown = new Group();
			unknown.strGroupName = "Nobody";
			Assert.False(unknown.IsMemberOfGroup("cash"));

			Assert.True(m_oc.GetJobFunctionGroupMembers("财务部*Accountant", out holders));
			Assert.Equal(new[] { "acc", "cash" }, holders.Select(u => u.strUserName));
			Assert.Equal("财务部", holders[0].strDepartmentName);
			Assert.Equal("Accountant", holders[0].strJobFunction);

			User acc;
			Group[] userGroups, jfgs;
			m_oc.FindUser("acc", null, 0, out acc);
			// The job function part is matched here in lower case, so this lookup ignores case in
			// it.
			Assert.True(acc.IsMemberOfGroup("财务部*accountant"));
			Assert.False(acc.IsMemberOfGroup("Approvers"));
			User cash;
			m_oc.FindUser("cash", null, 0, out cash);
			Assert.True(cash.GetUserGroups(out userGroups));
			Assert.Equal("Approvers", userGroups.Single().strGroupName);
			Assert.True(acc.GetUserJFGs(out jfgs));
			Assert.Equal(new[] { "财务部*Accountant", "市场部*Analyst" }, jfgs.Select(g => g.strGroupName));
			Assert.True(jfgs.All(g => g.nJobId > 0));
			// Each job a user holds has its own positive job ID.
			Assert.NotEqual(jfgs[0].nJobId, jfgs[1].nJobId);
		}
	}
}
