using System;
using Rensatix.WFServer;
using NErrorLog;
using System.IO;

namespace ObsaLix
{
	/// <summary>
	/// helper functions for writing data to files and passing variables to a task
	/// </summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	class HelperFuncs
	{
		/// <summary>
		/// Each instance owns its own logger; the static SetVars2Task creates loggers as it needs
		/// them.
		/// </summary>
		private CErrorLog mLog;

		/// <summary>
		/// constructor for HelperFunc class
		/// </summary>
		public HelperFuncs()
		{
			mLog = new CErrorLog();
		}

		/// <summary>
		/// The function writes objData to filePath as byte[]
		/// </summary>
		/// <param name="strFilePath">target file path; a temp file is used when empty</param>
		/// <param name="objData">data as byte[]</param>
		/// <returns>true</returns>
		public bool WriteObjectToFile(ref string strFilePath, object objData)
		{
			// An empty path is replaced by a new temp file, and its name goes back to the caller
			// through strFilePath.
			if (strFilePath == "")
			{
				strFilePath = Path.GetTempFileName();
			}

			FileInfo info = new FileInfo(strFilePath);
			// FileMode.Create truncates an existing file.
			FileStream stream = info.Open(FileMode.Create, FileAccess.Write);
			try
			{
				// objData must be a byte[]; anything else throws InvalidCastException after the
				// file has already been created.
				Byte[] tmp = (Byte[])objData;
				stream.Write(tmp, 0, tmp.Length);
			}
			finally
			{
				stream.Close();
			}

			// Failures surface as exceptions, so the result is never false.
			return true;
		}

		/// <summary>
		/// used to send parameters to our wfinc object used in our
		/// tool functions within rensatix
		/// </summary>
		/// <param name="listVars">variables to set</param>
		/// <param name="objWfInc">task to receive the variables</param>
		/// <returns>false if an argument is null or a variable could not be set, otherwise true</returns>
		public static bool SetVars2Task(Variable[] listVars, UServLib.ITaskInfo objWfInc)
		{
			try
			{
				if (null == objWfInc || null == listVars)
				{
					CErrorLog err = new CErrorLog();
					err.logError("SetVars2Task::objWfInc==null || listVars==null");
					return false;
				}
				foreach (Variable var in listVars)
				{
					// A variable with no values, or with a null first value, is skipped without a
					// log entry.
					if (null != var.objVariableValue && 
						null != var.objVariableValue[0])
					{
							// A single value goes through SetVarValue and several go through
							// SetVarValues.
							if (1 == var.objVariableValue.GetLength(0))
							{
								objWfInc.SetVarValue(var.strVariableName, var.objVariableValue[0]);
							}
							else
							{
								objWfInc.SetVarValues(var.strVariableName, var.objVariableValue);
							}

					}
				}
			}
			catch(Exception e)
			{
				// Variables set before the failure stay set on the task.
				CErrorLog err = new CErrorLog();
				err.logErrorEx(e);
				return false;
			}
			return true;
		}
		
	}
}
