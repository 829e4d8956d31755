// Stand-in for the workflow server behind its COM type libraries: the in-memory server state
// (one per process) that the stand-in's COM classes work on, seeded from one XML file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;

namespace WFServerStub
{
	public class Dept
	{
		public string strID, strName, strParentID, strManager;
	}

	public class Job
	{
		public int nJobID;
		public string strDeptID, strFunction, strSupervisor;
	}

	public class Person
	{
		public string strName, strFullName, strPassword, strEmail;
		public int nID, nRights;
		public List<Job> Jobs = new List<Job>();
		public object objPrefs, objViews;
	}

	public class GroupMemberInfo
	{
		public string strName;
		public int nWeight, nSequence;
	}

	public class GroupInfo
	{
		public string strName, strProfile;
		public int nJobID;
		public List<GroupMemberInfo> Members = new List<GroupMemberInfo>();
	}

	/// <summary>
	/// The stand-in server's state: org chart, users, groups, processes, tasks and incidents.
	/// </summary>
	public partial class Server
	{
		public const int E_FAIL = -2147467259;
		public const int TYPE_PERSON = 1, TYPE_JFG = 16, TYPE_DEPARTMENT = 32;

		private static Server m_objCurrent;
		public List<Dept> Depts = new List<Dept>();
		public List<Person> People = new List<Person>();
		public List<GroupInfo> Groups = new List<GroupInfo>();

		/// <summary>
		/// The server of this process, seeded from WFSERVER_SEED or seed.xml in the application's folder.
		/// </summary>
		public static Server Current
		{
			get
			{
				lock (typeof(Server))
				{
					if (m_objCurrent == null)
					{
						string strPath = Environment.GetEnvironmentVariable("WFSERVER_SEED");
						if (string.IsNullOrEmpty(strPath))
							strPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.xml");
						Load(strPath);
					}
					return m_objCurrent;
				}
			}
		}

		/// <summary>
		/// Replaces the server's state with the one the seed file holds.
		/// </summary>
		public static void Load(string strPath)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(strPath);
			Server srv = new Server();
			Dictionary<string, int> jobIDs = new Dictionary<string, int>();
			foreach (XmlElement e in doc.DocumentElement.SelectNodes("department"))
			{
				Dept d = new Dept();
				d.strID = e.GetAttribute("id");
				d.strName = e.GetAttribute("name");
				d.strParentID = e.GetAttribute("parent");
				d.strManager = e.GetAttribute("manager");
				srv.Depts.Add(d);
			}
			foreach (XmlElement e in doc.DocumentElement.SelectNodes("person"))
			{
				Person p = new Person();
				p.strName = e.GetAttribute("name");
				p.strFullName = e.GetAttribute("fullName");
				p.nID = Convert.ToInt32(e.GetAttribute("id"));
				p.strPassword = e.GetAttribute("password");
				p.nRights = Convert.ToInt32(e.GetAttribute("rights"));
				p.strEmail = e.GetAttribute("email");
				foreach (XmlElement j in e.SelectNodes("job"))
				{
					Job job = new Job();
					job.strDeptID = j.GetAttribute("department");
					job.strFunction = j.GetAttribute("function");
					job.strSupervisor = j.GetAttribute("supervisor");
					string strKey = job.strDeptID + "*" + job.strFunction;
					if (!jobIDs.ContainsKey(strKey))
						jobIDs[strKey] = 100 + jobIDs.Count;
					job.nJobID = jobIDs[strKey];
					p.Jobs.Add(job);
				}
				srv.People.Add(p);
			}
			foreach (XmlElement e in doc.DocumentElement.SelectNodes("group"))
			{
				GroupInfo g = new GroupInfo();
				g.strName = e.GetAttribute("name");
				g.strProfile = e.GetAttribute("profile");
				g.nJobID = 0;
				foreach (XmlElement m in e.SelectNodes("member"))
				{
					GroupMemberInfo gm = new GroupMemberInfo();
					gm.strName = m.GetAttribute("name");
					gm.nWeight = Convert.ToInt32(m.GetAttribute("weight"));
					gm.nSequence = Convert.ToInt32(m.GetAttribute("sequence"));
					g.Members.Add(gm);
				}
				srv.Groups.Add(g);
			}
			srv.LoadProcesses(doc);
			lock (typeof(Server))
			{
				m_objCurrent = srv;
			}
		}

		public static COMException Fail(string strWhat)
		{
			return new COMException(strWhat, E_FAIL);
		}

		public Person FindPerson(string strName)
		{
			if (strName == null)
				return null;
			foreach (Person p in People)
				if (string.Equals(p.strName, strName.Trim(), StringComparison.OrdinalIgnoreCase))
					return p;
			return null;
		}

		public Person GetPerson(string strName)
		{
			Person p = FindPerson(strName);
			if (p == null)
				throw Fail("Unknown user: " + strName);
			return p;
		}

		public Person GetPersonByID(int nID)
		{
			foreach (Person p in People)
				if (p.nID == nID)
					return p;
			throw Fail("Unknown user ID: " + nID);
		}

		/// <summary>
		/// A user by user name, or by ID when the key is a number.
		/// </summary>
		public Person GetPersonByNameOrID(string strKey)
		{
			int nID;
			return int.TryParse(strKey, out nID) ? GetPersonByID(nID) : GetPerson(strKey);
		}

		/// <summary>
		/// A department by its ID or its name; null when there is none.
		/// </summary>
		public Dept FindDept(string strKey)
		{
			if (strKey == null)
				return null;
			foreach (Dept d in Depts)
				if (d.strID == strKey || d.strName == strKey.Trim())
					return d;
			return null;
		}

		public Dept GetDept(string strKey)
		{
			Dept d = FindDept(strKey);
			if (d == null)
				throw Fail("Unknown department: " + strKey);
			return d;
		}

		public GroupInfo GetGroup(string strName)
		{
			foreach (GroupInfo g in Groups)
				if (string.Equals(g.strName, strName, StringComparison.OrdinalIgnoreCase))
					return g;
			throw Fail("Unknown group: " + strName);
		}

		/// <summary>
		/// The name of a job function group: Department*JobFunction.
		/// </summary>
		public string JFGName(Job job)
		{
			return GetDept(job.strDeptID).strName + "*" + job.strFunction;
		}

		public List<Job> AllJobs()
		{
			List<Job> jobs = new List<Job>();
			foreach (Person p in People)
				jobs.AddRange(p.Jobs);
			return jobs;
		}

		public Job FindJob(int nJobID)
		{
			foreach (Job job in AllJobs())
				if (job.nJobID == nJobID)
					return job;
			throw Fail("Unknown job ID: " + nJobID);
		}

		public Job PrimaryJob(Person p)
		{
			return p.Jobs.Count > 0 ? p.Jobs[0] : null;
		}

		public string DeptNameOf(Person p)
		{
			Job job = PrimaryJob(p);
			return job == null ? "" : GetDept(job.strDeptID).strName;
		}

		/// <summary>
		/// Users and job function groups of a group, named as the org chart names them.
		/// </summary>
		public List<string> GroupsOf(Person p, bool bWithJFGs)
		{
			List<string> names = new List<string>();
			foreach (GroupInfo g in Groups)
				foreach (GroupMemberInfo m in g.Members)
					if (string.Equals(m.strName, p.strName, StringComparison.OrdinalIgnoreCase))
						names.Add(g.strName);
			if (bWithJFGs)
				foreach (Job job in p.Jobs)
					names.Add(JFGName(job));
			return names;
		}

		/// <summary>
		/// The people a group sends to: its users, or the holders of a job function group.
		/// </summary>
		public List<Person> MembersOf(string strGroupName)
		{
			List<Person> people = new List<Person>();
			foreach (Person p in People)
				foreach (Job job in p.Jobs)
					if (JFGName(job) == strGroupName && !people.Contains(p))
						people.Add(p);
			foreach (GroupInfo g in Groups)
				if (string.Equals(g.strName, strGroupName, StringComparison.OrdinalIgnoreCase))
					foreach (GroupMemberInfo m in g.Members)
						people.Add(GetPerson(m.strName));
			return people;
		}
	}

	/// <summary>
	/// Writes the blobs that the SDK reads with BinaryReader: C strings are a UInt32 length and UTF-8 bytes.
	/// </summary>
	public class BlobWriter
	{
		private MemoryStream m_ms = new MemoryStream();
		private BinaryWriter m_bw;

		public BlobWriter()
		{
			m_bw = new BinaryWriter(m_ms);
		}

		public BlobWriter Int16(short n) { m_bw.Write(n); return this; }
		public BlobWriter Int32(int n) { m_bw.Write(n); return this; }
		public BlobWriter UInt32(uint n) { m_bw.Write(n); return this; }
		public BlobWriter Bool(bool b) { m_bw.Write(b); return this; }
		public BlobWriter Version() { return Int16(5).Int16(3); }

		public BlobWriter CString(string str)
		{
			byte[] data = Encoding.UTF8.GetBytes(str ?? "");
			m_bw.Write((uint)data.Length);
			m_bw.Write(data);
			return this;
		}

		/// <summary>
		/// A UInt32 count followed by the records.
		/// </summary>
		public static byte[] Counted(List<byte[]> records)
		{
			List<byte> data = new List<byte>(BitConverter.GetBytes((uint)records.Count));
			foreach (byte[] record in records)
				data.AddRange(record);
			return data.ToArray();
		}

		public byte[] ToArray()
		{
			m_bw.Flush();
			return m_ms.ToArray();
		}
	}
}
