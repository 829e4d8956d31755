/*
 * Looks up strings in the assembly's embedded resources. The single-argument overload builds one
 * shared ResourceManager on first use, whose base name comes from the assembly name. The
 * two-argument overload reuses that shared manager only when its base name matches and otherwise
 * creates a temporary one. Both overloads log any exception through Tracer and return an empty
 * string.
 */
using System;
using System.Resources ;
using System.Reflection ;

namespace Rensatix
{
	/// <summary>
	/// Gives access to the assembly's string resources.
	/// </summary>
	public class Resources
	{
		/// <summary>
		/// Created lazily by GetString(string) and shared by both overloads.
		/// </summary>
		public static	ResourceManager ResMngr ;

		public Resources()
		{

		}

		
		public static string GetString(string strResouceName)
		{
			try
			{
				if (ResMngr == null)
				{
					// FullName starts with the simple name before the first comma. Example: "My
					// Lib, Version=..." becomes "My_Lib", giving the base name "My_Lib.My_LibRes".
					string nameSpace = System.Reflection.Assembly.GetExecutingAssembly().FullName ;
					char[] delimiterChars = {',' };
					string[] words =nameSpace.Split(delimiterChars);
					string fileName = words[0];
					fileName = fileName.Replace(" ","_");
					ResMngr = new ResourceManager(fileName +"."+fileName+"Res", Assembly.GetExecutingAssembly()) ;
				}
				// ResourceManager.GetString returns null for a name that is not in the resources.
				return ResMngr.GetString(strResouceName) ;
			}
			catch(Exception excep)
			{
				Tracer.LogException(null, excep);
			}
			return "" ;
		}

		public static string GetString(string strResFile, string strResouceName)
		{
			try
			{
				ResourceManager objResMngr = ResMngr ;
				// A mismatched base name gets a new manager on every call; ResMngr itself is left
				// unchanged.
				if (objResMngr == null || objResMngr.BaseName != strResFile)
				{
					objResMngr = new ResourceManager(strResFile, Assembly.GetExecutingAssembly()) ;
				}
				return objResMngr.GetString(strResouceName) ;
			}
			catch(Exception excep)
			{
				Tracer.LogException(null, excep);
			}
			return "" ;
		}
	}
}
