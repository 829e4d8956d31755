/*
 * Maps form page controls to workflow task variables by ID prefix, after TaskOf has resolved and
 * cached the page's task. Walk gathers the fld_ and var_ controls and the detail repeaters. Fill
 * writes variable values into them on the first load, and Collect reads them back before a send.
 * ReadRows and Bind let a detail repeater's rows be edited across post-backs. Each repeater column
 * travels as one array variable, with index i holding row i.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Rensatix.WFServer;

namespace ProcessControl
{
	/// <summary>
	/// The task a form page is opened with (TaskID, UserName in the query string), and the page's
	/// fields: fld_NAME and var_NAME controls carry the task variable NAME; the rows of a repeater
	/// fld_detail_TABLE hold controls fld_COLUMN and travel as array variables, one value per row.
	/// </summary>
	internal class Form
	{
		private const string m_strTaskKey = "ProcessControl.Task";

		public static Task TaskOf(Page page)
		{
			// Caching in page.Items gives every control in the same request one shared task
			// object.
			Task task = (Task)page.Items[m_strTaskKey];
			if (task == null)
			{
				string strTaskId = page.Request.QueryString["TaskID"] ?? "";
				task = new Task();
				// IDs starting with "S" are initialised together with the UserName parameter; any
				// other ID, including a missing one read as "", is looked up directly. A failed
				// lookup becomes a 404.
				bool bFound = strTaskId.StartsWith("S") ? task.InitializeFromInitiateTaskId(page.Request.QueryString["UserName"], strTaskId) : task.InitializeFromTaskId(strTaskId);
				if (!bFound)
					throw new HttpException(404, "No task " + strTaskId);
				page.Items[m_strTaskKey] = task;
			}
			return task;
		}

		private static void Walk(Control control, List<Control> fields, List<Repeater> tables)
		{
			foreach (Control child in control.Controls)
			{
				string strID = child.ID ?? "";
				// A detail repeater is recorded but not descended into, so its row controls never
				// count as page-level fields.
				if (child is Repeater && strID.StartsWith("fld_detail_"))
					tables.Add((Repeater)child);
				else
				{
					if (strID.StartsWith("fld_") || strID.StartsWith("var_"))
						fields.Add(child);
					Walk(child, fields, tables);
				}
			}
		}

		private static string TextOf(Control control)
		{
			return control is HiddenField ? ((HiddenField)control).Value : ((ITextControl)control).Text;
		}

		private static void SetText(Control control, string strText)
		{
			if (control is HiddenField)
				((HiddenField)control).Value = strText;
			else if (control is ITextControl)
				((ITextControl)control).Text = strText;
		}

		/// <summary>
		/// The columns of a detail repeater: the fld_ controls of its row template.
		/// </summary>
		public static List<string> Columns(Repeater table)
		{
			// Instantiating the item template into a throwaway control gives the column list even
			// when the repeater has no rows; Substring(4) strips the fld_ prefix.
			Control row = new Control();
			table.ItemTemplate.InstantiateIn(row);
			List<Control> fields = new List<Control>();
			Walk(row, fields, new List<Repeater>());
			return fields.ConvertAll(f => f.ID.Substring(4));
		}

		public static List<string[]> ReadRows(Repeater table)
		{
			List<string> columns = Columns(table);
			List<string[]> rows = new List<string[]>();
			foreach (RepeaterItem item in table.Items)
				rows.Add(columns.ConvertAll(c => TextOf(item.FindControl("fld_" + c))).ToArray());
			return rows;
		}

		public static void Bind(Repeater table, List<string[]> rows)
		{
			// Columns are untyped; each row array must match the column count, as in AddNewRow's
			// all-null array of that length.
			DataTable data = new DataTable();
			foreach (string strColumn in Columns(table))
				data.Columns.Add(strColumn);
			foreach (string[] row in rows)
				data.Rows.Add(row);
			table.DataSource = data;
			table.DataBind();
		}

		/// <summary>
		/// Shows the task's variables in the page's fields and detail rows.
		/// </summary>
		public static void Fill(Page page, Task task)
		{
			Variable[] vars;
			string strError;
			if (!task.GetAllTaskVariables(out vars, out strError))
				throw new HttpException(500, strError);
			Dictionary<string, object[]> values = new Dictionary<string, object[]>();
			foreach (Variable v in vars)
				values[v.strVariableName] = v.objVariableValue;
			List<Control> fields = new List<Control>();
			List<Repeater> tables = new List<Repeater>();
			Walk(page, fields, tables);
			foreach (Control field in fields)
			{
				object[] value;
				// Stripping the 4-character fld_ or var_ prefix gives the variable name; a field
				// with no value or a null first value keeps its current text.
				if (values.TryGetValue(field.ID.Substring(4), out value) && value != null && value.Length > 0 && value[0] != null)
					SetText(field, value[0].ToString());
			}
			foreach (Repeater table in tables)
			{
				List<string> columns = Columns(table);
				List<string[]> rows = new List<string[]>();
				object[] first;
				// Only the first column's array sets the row count, so 3 values there give 3 rows;
				// a shorter column fills its missing cells with "".
				int nRows = columns.Count > 0 && values.TryGetValue(columns[0], out first) && first != null ? first.Length : 0;
				for (int i = 0; i < nRows; i++)
					rows.Add(columns.ConvertAll(c => values.ContainsKey(c) && values[c] != null && i < values[c].Length ? Convert.ToString(values[c][i]) : "").ToArray());
				Bind(table, rows);
			}
		}

		/// <summary>
		/// The variables that the page's input fields and detail rows send.
		/// </summary>
		public static Variable[] Collect(Page page)
		{
			List<Control> fields = new List<Control>();
			List<Repeater> tables = new List<Repeater>();
			List<Variable> vars = new List<Variable>();
			Walk(page, fields, tables);
			// Only editable text controls and hidden fields are sent, so a fld_ label is filled
			// but never posted.
			foreach (Control field in fields)
				if (field is IEditableTextControl || field is HiddenField)
					vars.Add(Var(field.ID.Substring(4), new object[] { TextOf(field) }));
			foreach (Repeater table in tables)
			{
				List<string> columns = Columns(table);
				List<string[]> rows = ReadRows(table);
				// A repeater with no rows adds no variables; otherwise column c becomes one array
				// whose index r holds row r's cell.
				if (rows.Count > 0)
					for (int c = 0; c < columns.Count; c++)
						vars.Add(Var(columns[c], rows.ConvertAll(r => (object)r[c]).ToArray()));
			}
			return vars.ToArray();
		}

		private static Variable Var(string strName, object[] values)
		{
			Variable v = new Variable();
			v.strVariableName = strName;
			v.objVariableValue = values;
			return v;
		}
	}
}
