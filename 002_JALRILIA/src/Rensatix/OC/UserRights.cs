/*
 * Defines user access rights as single-bit integer flags, so a set of rights combines with bitwise
 * OR and is tested with bitwise AND.
 */
namespace Rensatix.OC 
{
	/// <summary>
	/// Summary description for UserRights.
	/// </summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class UserRights
	{
		/// <summary>
		/// Flags start at 0x2; no constant here uses bit 0 (0x1).
		/// </summary>
		public static int ACCESS_ORGANIZATION_CHART = 0x00000002; 
		public static int ACCESS_VIEW_ARCHIVE_TASKS = 0x00000004;  
  		public static int ACCESS_CREATE_REPORTS = 0x00000008; 
  		public static int ACCESS_REPORTS_RUN = 0x00000010;
  		public static int ACCESS_MONITOR_ONLY = 0x00000020;
  		public static int ACCESS_TASK_SPREADSHEET = 0x00000040;
  		public static int ACCESS_RE_ASSIGN_TASKS = 0x00000080;
  		public static int ACCESS_COMPLETE_FLOBOT_STEP = 0x00000100;
  		public static int ACCESS_SYSTEM_ADMINISTRATION = 0x00000200;
  		public static int ACCESS_PROCESS_ADMINISTRATION = 0x00000400;
  		public static int ACCESS_CONFIGURE_FILTERS = 0x00000800;
  		public static int ACCESS_CLIENT_ADMINISTRATION = 0x00001000;
  		public static int ACCESS_USER_ACCESS_RIGHTS = 0x00002000;

  		/// <summary>
  		/// 0x3ffe is the OR of every flag from 0x2 to 0x2000 (bits 1 through 13).
  		/// </summary>
  		public static int ACCESS_ALL_USER_RIGHTS = 0x00003ffe;

		/// <summary>
		/// 0x8000 lies outside ACCESS_ALL_USER_RIGHTS, so that mask does not include this right.
		/// </summary>
		public static int ACCESS_EDITGLOBALRULES = 0x00008000;
	}
}
