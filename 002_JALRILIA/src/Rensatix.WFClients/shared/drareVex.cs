using System.Runtime.InteropServices;


namespace AlroNix
{
	[ComVisible(false)]
	public class drareVex
	{
        public const string strAssemblyVersion = "7.0.1.0";
		public const int ClientVersion = 0;

        public drareVex()
		{			
		}
	}
}
