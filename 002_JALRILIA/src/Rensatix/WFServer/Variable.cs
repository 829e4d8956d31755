/*
 * Holds a variable name and an object-array value; as a MarshalByRefObject it is passed by
 * reference across remoting boundaries, and COM sees only its interfaces.
 */
using System;
using System.Runtime.InteropServices;

namespace Rensatix.WFServer
{
	/// <summary>
	/// Provides Variable information.
	/// </summary>
	[Guid("885CE78A-7A96-42d1-BB07-7EC5238B4A67"), ClassInterface(ClassInterfaceType.None)]
	public class Variable: MarshalByRefObject, IVariable
	{
		private string m_strVariableName;
		public string strVariableName{get{return m_strVariableName;}set{m_strVariableName=value;}}
		/// <summary>
		/// The property hands out this same array, so callers changing its elements change this
		/// value; it stays null until set.
		/// </summary>
		private Object[] m_objVariableValue;
		public Object[] objVariableValue{get{return m_objVariableValue;}set{m_objVariableValue=value;}}

		public Variable()
		{
		}
	}
}
