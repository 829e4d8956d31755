// Stand-in for the workflow server's COM library ULTSECLib (security), working on WFServerStub.Server.
using WFServerStub;

namespace ULTSECLib
{
	public enum eSorts
	{
		SortbyNone = 0
	}

	public class SecurityClass
	{
		/// <summary>
		/// Fails with E_FAIL for an unknown user or a wrong password.
		/// </summary>
		public void ValidateUser(byte nSort, uint nFlags, string strUser, string strPassword)
		{
			Person p = Server.Current.FindPerson(strUser);
			// The password is compared case-sensitively, and nSort and nFlags are ignored.
			if (p == null || p.strPassword != strPassword)
				throw Server.Fail("Invalid user name or password");
		}

		public int GetUserRights(byte nSort, uint nFlags, string strUser)
		{
			return Server.Current.GetPerson(strUser).nRights;
		}
	}
}
