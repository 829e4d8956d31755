/*
 * Checks org chart lookups and per-user storage against seeded users. Each test resolves users
 * through OrgChart.FindUser, either by name or by user ID. It then checks departments,
 * supervisors, managers, subordinates, rights and names, and round-trips preferences and task list
 * views. The views and preferences are written into the stub server's person record, which some
 * tests inspect or overwrite directly.
 */
using System;
using System.Collections;
using System.Linq;
using System.Runtime.InteropServices;
using Rensatix.OC;
using Xunit;

namespace ObsaLix.Tests
{
	public class UserTests : SeededTest
	{
		/// <summary>
		/// Each xUnit test gets a new instance, so every test works through its own OrgChart.
		/// </summary>
		private OrgChart m_oc = new OrgChart();

		/// <summary>
		/// Looks a user up by name alone, with a null second argument and ID 0, and fails the test
		/// if no user is found.
		/// </summary>
		private User Find(string strName)
		{
			User user;
			Assert.True(m_oc.FindUser(strName, null, 0, out user));
			return user;
		}

		[Fact]
		public void FindsAndVerifiesUsers()
		{
			User acc = Find("acc"), byId;
			Assert.Equal("Ac Count", acc.strUserFullName);
			Assert.Equal(3, acc.nUserID);
			Assert.Equal("财务部", acc.strDepartmentName);
			Assert.Equal("Accountant", acc.strJobFunction);
			// With a null name the lookup goes by the numeric ID, so 2 finds fin. An unknown name
			// makes the lookup return false.
			Assert.True(m_oc.FindUser(null, null, 2, out byId));
			Assert.Equal("fin", byId.strUserName);
			Assert.False(m_oc.FindUser("nobody", null, 0, out byId));

			// Password checks fail both for a wrong password and for an unknown user, without
			// throwing.
			Assert.True(m_oc.VerifyUser("acc", "a3"));
			Assert.False(m_oc.VerifyUser("acc", "wrong"));
			Assert.False(m_oc.VerifyUser("nobody", "a3"));
		}

		[Fact]
		public void DepartmentsSupervisorsAndManagers()
		{
			User acc = Find("acc");
			string str;
			Department[] depts;
			Assert.True(acc.GetDepartment(out str));
			Assert.Equal("财务部", str);
			Assert.True(acc.GetUserDepartments(out depts));
			// acc belongs to two departments. The supervisor depends on which department is asked
			// about: fin by default, boss under 市场部.
			Assert.Equal(new[] { "1005051", "1005053" }, depts.Select(d => d.strDepartmentID));
			Assert.True(acc.GetSupervisor(out str));
			Assert.Equal("fin", str);
			Assert.True(acc.GetSupervisorInDepartment("市场部", out str));
			Assert.Equal("boss", str);
			// For a department the user has no supervisor in, the result is false and the out
			// value is an empty string, not null.
			Assert.False(acc.GetSupervisorInDepartment("技术中心", out str));
			Assert.Equal("", str);
			// The job function must be qualified as department\job. A bare job name fails, and so
			// does an unknown job in a known department.
			Assert.True(acc.GetSupervisorOfJobFunction("财务部\\Accountant", out str));
			Assert.Equal("fin", str);
			Assert.False(acc.GetSupervisorOfJobFunction("Accountant", out str));
			Assert.False(acc.GetSupervisorOfJobFunction("财务部\\Pilot", out str));
			Assert.True(acc.GetManager(out str));
			Assert.Equal("fin", str);
			// GetManagerInDepartment takes a department ID rather than a name, and an unknown ID
			// throws a COMException instead of returning false.
			Assert.True(acc.GetManagerInDepartment("1005053", out str));
			Assert.Equal("boss", str);
			Assert.Throws<COMException>(() => acc.GetManagerInDepartment("Nowhere", out str));
		}

		[Fact]
		public void SubordinatesRightsAndNames()
		{
			User fin = Find("fin"), boss = Find("boss"), acc = Find("acc");
			User[] subs;
			ArrayList ocSubs;
			Assert.True(fin.GetSubOrdinates(out subs));
			Assert.Equal(new[] { "acc", "cash" }, subs.Select(u => u.strUserName));
			Assert.Equal("财务部", subs[1].strDepartmentName);
			// A user without subordinates still gets true, but with a null array rather than an
			// empty one.
			Assert.True(acc.GetSubOrdinates(out subs));
			Assert.Null(subs);
			Assert.True(fin.GetOCSubOrdinates(out ocSubs));
			Assert.Equal(new[] { "acc", "cash" }, ocSubs.Cast<User>().Select(u => u.strUserName));
			// GetOCSubOrdinates returns an untyped ArrayList whose items depend on the user: fin's
			// are User objects, while boss's are Department objects.
			Assert.True(boss.GetOCSubOrdinates(out ocSubs));
			Assert.Equal(new[] { "1005051", "1005053" }, ocSubs.Cast<Department>().Select(d => d.strDepartmentID));

			int nRights;
			fin.GetUserRights(out nRights);
			Assert.Equal(2046, nRights);
			string strExact;
			// The lookup ignores case and returns the name as stored. An unknown name throws
			// rather than returning false.
			Assert.True(fin.GetExactCaseUser("FIN", out strExact));
			Assert.Equal("fin", strExact);
			Assert.Throws<COMException>(() => fin.GetExactCaseUser("nobody", out strExact));

			// The first name is rejected and the second accepted. A new Find reads the change
			// back, so the name is stored on the server.
			Assert.False(fin.SetPersonFullName("Fin Lead"));
			Assert.True(fin.SetPersonFullName("Fiona Lead"));
			Assert.Equal("Fiona Lead", Find("fin").strUserFullName);
		}

		[Fact]
		public void PreferencesAreStoredAndReadBack()
		{
			User acc = Find("acc");
			UserPreferences prefs;
			Assert.True(acc.GetUserPrefs(out prefs));
			Assert.Equal("acc@example.com", prefs.strEmail);
			Assert.Null(prefs.AssociatesList);

			// Every changed field survives a save and reload, including the associates list. That
			// list is read back as full User objects.
			prefs.strEmail = "ac@example.org";
			prefs.strRefreshRate = "30";
			prefs.nTasksPerPage = 25;
			prefs.AssociatesList = new[] { Find("cash") };
			Assert.True(acc.SetUserPrefs(prefs));
			Assert.True(acc.GetUserPrefs(out prefs));
			Assert.Equal("ac@example.org", prefs.strEmail);
			Assert.Equal("30", prefs.strRefreshRate);
			Assert.Equal(25, prefs.nTasksPerPage);
			User cash = prefs.AssociatesList.Single();
			Assert.Equal("cash", cash.strUserName);
			Assert.Equal(4, cash.nUserID);
			Assert.Equal("财务部", cash.strDepartmentName);
			Assert.Equal("Accountant", cash.strJobFunction);

			// preferences in the older format start with the associates' count, here 5
			System.IO.MemoryStream ms = new System.IO.MemoryStream();
			System.IO.BinaryWriter bw = new System.IO.BinaryWriter(ms);
			bw.Write(5);
			bw.Write("");
			bw.Write("60");
			for (int i = 0; i < 5; i++)
			{
				bw.Write("Ca Shier");
				bw.Write("cash");
				// Each entry is written with ID 0, yet all five read back with ID 4. The reader
				// therefore resolves associates by user name against the org chart.
				bw.Write(0);
			}
			WFServerStub.Server.Current.FindPerson("acc").objPrefs = ms.ToArray();
			Assert.True(acc.GetUserPrefs(out prefs));
			Assert.Equal("60", prefs.strRefreshRate);
			Assert.Equal(5, prefs.AssociatesList.Count(u => u.strUserName == "cash" && u.nUserID == 4));
		}

		[Fact]
		public void DefaultViewsAreCreatedStoredAndReadBack()
		{
			User acc = Find("acc");
			string[] views;
			// The person starts with no stored views. The first GetViewList creates the four
			// default views and stores them, and the second call reads the same list from that
			// stored data.
			Assert.Null(WFServerStub.Server.Current.FindPerson("acc").objViews);
			Assert.True(acc.GetViewList(out views));
			Assert.Equal(new[] { "Initiate", "Inbox", "Completed", "Archive" }, views);
			Assert.NotNull(WFServerStub.Server.Current.FindPerson("acc").objViews);
			Assert.True(acc.GetViewList(out views));
			Assert.Equal(new[] { "Initiate", "Inbox", "Completed", "Archive" }, views);
		}
	}
}
