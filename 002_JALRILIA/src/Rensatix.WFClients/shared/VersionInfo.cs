/*
 * Holds a constant assembly version string and client version number.
 */
using System.Runtime.InteropServices;


namespace Rensatix
{
	[ComVisible(false)]
	public class VersionInfo
	{
        public const string strAssemblyVersion = "7.0.1.0";
		public const int ClientVersion = 0;

        public VersionInfo()
		{			
		}
	}
}
