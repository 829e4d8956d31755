using System;
using System.Collections;
using System.Text;
using MGlobalStructsLib;
using ULTSECLib;
using System.IO;
using System.Runtime.InteropServices;

namespace Rensatix.WFServer
{
	/// <summary>
    /// Solely used to save and retrieve tasklist views.  A tasklist view is an internal structure that
    /// helps determine for each instance which columns are shown (and where),
    /// which buttons appear (and where on the bottom of the screen), which filters are applied to the tasks shown,
    /// which users are allowed to view other users' task lists through the current view, etc.  
    /// This tasklist will convert that information into something useful to view and alter from a component's
    /// perspective, and will provide a means to save the changes made to an existing view, or to save the current
    /// setup as a new view.
    /// </summary>
	[GuidAttribute("AF653017-64C5-4507-AC3E-5A35A680A8D2")]
	[ClassInterface(ClassInterfaceType.None)]
	public class TasklistView : MarshalByRefObject, ITasklistView
    {
        private string                  m_strViewName=null;
        private string                  m_strHelpText=null;
		private bool					m_bDataBoundView=false;
		private int						m_nSortColID=0;
		private int						m_nSortDirection=0;
		private Rensatix.OC.User[]		m_ListAssociates;
		internal ArrayList				buttonList=null;
		internal ArrayList				columnList=null;
		internal TasklistFilter			m_TaskListFilterObj=null;
		/// <summary>
		/// Name of the task list view
		/// </summary>
		public string strViewName
		{
			get {return m_strViewName;}
			set {m_strViewName = value;}
		}
        /// <summary>
		/// Help text associated with the tasklist view
		/// </summary>
		public string strHelpText
		{
			get {return m_strHelpText;}
			set {m_strHelpText = value;}
		}
		/// <summary>
		/// If true, it is a databound view
		/// </summary>
		public bool bDataBoundView
		{
			get {return m_bDataBoundView;}
			set {m_bDataBoundView = value;}
		}
		/// <summary>
		/// The column ID on which the tasklist will first be sorted up-on display to the user.
		/// The column ID is the value returned from the TasklistView.GetColumnAt() method, and
		/// as saved in the DBMS
		/// </summary>
		public int nSortColID
		{
			get {return m_nSortColID;}
			set {m_nSortColID = value;}
		}
		/// <summary>
		/// 1 for ascending, 2 for descending, 0 for not specified
		/// </summary>
		public int nSortDirection
		{
			get {return m_nSortDirection;}
			set {m_nSortDirection = value;}
		}
		/// <summary>
		/// The associates that apply to this view.
		/// </summary>
		public Rensatix.OC.User[] ListAssociates
		{
			get { return m_ListAssociates; }
			set { m_ListAssociates = value; }
		}
		/// <summary>
		/// Bare constructor
		/// </summary>
		public TasklistView()
		{
			// Create an empty arraylist to hold the list of buttons
			buttonList = new ArrayList();
			// Create an empty arraylist to hold the list of columns
			columnList = new ArrayList();
		}
		/// <summary>
		/// Returns the number of buttons that belong to this tasklist view
		/// </summary>
		public int GetButtonCount()
		{
			// The lists are created in the constructor but are internal, so other code in the
			// assembly can null them. A null list counts as zero.
			if(buttonList==null)
                return 0;
			else
				return buttonList.Count;
		}
		/// <summary>
		/// Copies the button at the specified position in the list to out variables.  This returns references objects,
		/// so after using botton objects, make sure they are Marshal.ReleaseComObject()'d in order to complete the garbage
		/// collection process
		/// </summary>
		/// <param name="nIndex">Zero based - The button index</param>
		/// <param name="button">Outputs the button object</param>
		public void GetButtonAt(int nIndex, out ViewButton button)
		{
			if(buttonList==null)
			{
                button = null;
			}
			else
			{
                // nIndex must be zero or more. An index at or past Count gives null instead of
                // throwing.
                if(nIndex<buttonList.Count)
                {
                    // This is the stored instance, not a copy, so changing it changes this view
                    // and what SaveAs writes.
                    button = (ViewButton)buttonList[nIndex];
                }
                else
                    button = null;
			}
		}
		/// <summary>
		/// Adds a single button to the end of the current list of buttons for this view.
		/// </summary>
		/// <param name="nID">Button Identifier - Special scripting functions will test against
		/// this value.</param>
		/// <param name="strButtonText">Text that will appear on the screen</param>
		/// <param name="bDefaultShow">Whether this button will show the first time the view
		/// is activated.</param>
		/// <returns>Always returns true</returns>
		public bool AddButton(int nID, string strButtonText, bool bDefaultShow)
		{
			// Buttons are saved in list order, so the order of AddButton calls is the order they
			// are stored in.
			bool		bRet = false;
			ViewButton	button=new ViewButton();
		
			button.nID = nID;
			button.strText = strButtonText;
			button.bShowIt = bDefaultShow;
			buttonList.Add(button);
			bRet = true;

			return bRet;
		}
		/// <summary>
		/// Removes a button from this tasklist view.  Not scriptable using VB
		/// </summary>
		/// <param name="nIndex">Zero index of the button - use GetButtonCount</param>
		/// <returns>True if successful; false if the index is out of bounds.</returns>
		public bool RemoveButtonAt(int nIndex)
		{
			bool		bRet = false;

			if(buttonList == null)
				return false;

			// Same bounds rule as GetButtonAt: the index must be zero or more, and an index at or
			// past Count returns false.
			if(nIndex < buttonList.Count)
			{
				buttonList.RemoveAt(nIndex);
				bRet = true;
			}

			return bRet;
		}
		/// <summary>
		/// Removes all buttons from the tasklist view
		/// </summary>
		public void RemoveAllButtons()
		{
			if(buttonList!=null)
				buttonList.Clear();
		}
		/// <summary>
		/// Returns the number of columns that are associated with this task list view.  From elsewhere, use the
		/// enumeration of values returned from this function in applicable routines.
		/// </summary>
		/// <returns>Returns zero if the array has not been initialized</returns>
		public int GetColumnCount()
		{
			if(columnList==null)
                return 0;
			else
				return columnList.Count;
		}
		/// <summary>
		/// Copies the column at the specified position in the list to out variables.  This returns references objects,
		/// so after using column objects, make sure they are Marshal.ReleaseComObject()'d in order to complete the garbage
		/// collection process
		/// </summary>
		/// <param name="nIndex">Zero based - The column index</param>
		/// <param name="column">Outputs the Column object</param>
		public void GetColumnAt(int nIndex, out ViewColumn column)
		{
			if(columnList==null)
			{
                column = null;
			}
			else
			{
                // The index must be zero or more. An index at or past Count gives null. The
                // returned column is the stored instance.
                if(nIndex<columnList.Count)
                {
                    column = (ViewColumn)columnList[nIndex];
                }
                else
                    column = null;
			}
		}
		/// <summary>
		/// Adds a single Column to the end of the existing list of columns for this view
		/// </summary>
		/// <param name="nID">Scriptable ID - Special scripting functions will test against
		/// this value.</param>
		/// <param name="strColumnHeading">Text that will show in the column's heading.</param>
		/// <param name="nWidth">Width of the Column, in pixels</param>
		/// <param name="bDefaultShow">Whether the column will show the first time the view is selected.</param>
		/// <param name="bDataBound">Whether the field this column shows is required for the component's operation.</param>
		/// <returns>Always returns true</returns>
		public bool AddColumn(int nID, string strColumnHeading, int nWidth, bool bDefaultShow, bool bDataBound)
		{
			bool		bRet = false;
			ViewColumn	column = new ViewColumn();
		
			column.nID = nID;
			column.strName = strColumnHeading;
			column.nWidth = nWidth;
			column.bShowIt = bDefaultShow;
			column.bDatabound = bDataBound;
			// The view flag is only ever set here. RemoveColumnAt and RemoveAllColumns leave it
			// true, so it must be reset through bDataBoundView if needed.
			if(bDataBound)
				m_bDataBoundView = true;
			columnList.Add(column);
			bRet = true;

			return bRet;
		}
		/// <summary>
		/// Removes a column from this tasklist view.
		/// </summary>
		/// <param name="nIndex">Zero index of the column - use GetColumnCount</param>
		/// <returns>True if successful; false if the index is out of bounds.</returns>
		public bool RemoveColumnAt(int nIndex)
		{
			bool		bRet = false;
			if(columnList==null)
				return false;

			// The index must be zero or more. An index at or past Count returns false.
			if(nIndex < columnList.Count)
			{
				columnList.RemoveAt(nIndex);
				bRet = true;
			}

			return bRet;
		}
		/// <summary>
		/// Removes all columns from the this tasklist view.
		/// </summary>
		public void RemoveAllColumns()
		{
			if(columnList!=null)
				columnList.Clear();
		}
		/// <summary>
		/// Retrieves the list of associates that belong to this tasklist view
		/// </summary>
		/// <param name="strListAssociates">(Out) The user array.  Remember to use this[0] when referencing the object from VB</param>
		public void GetAssociates(out Rensatix.OC.User[] strListAssociates)
		{
			// A new array each time, so replacing entries in the result leaves the view's list
			// alone. The User objects themselves are shared. With no associates the result is
			// empty, never null.
			strListAssociates = new Rensatix.OC.User[m_ListAssociates == null ? 0 : m_ListAssociates.Length];
			for(int i = 0; i<strListAssociates.Length; i++)
				strListAssociates.SetValue(m_ListAssociates.GetValue(i), i);
		}
		/// <summary>
		/// Sets the filter object for this Task List View
		/// </summary>
		/// <param name="filter">Task List Filter object</param>
		public void SetFilter(TasklistFilter filter)
		{
			// Kept by reference. SaveAs writes empty strings into this same object's null text
			// filters, so the caller sees that change.
			m_TaskListFilterObj = filter;
		}
		/// <summary>
		/// Gets the TaskList Filter object of this TaskList View
		/// </summary>
		/// <param name="filter">(out)Task List Filter object</param>
		public void GetFilter(out TasklistFilter filter)
		{
			filter = m_TaskListFilterObj;
		}
		/// <summary>
		/// Saves the changes made to the task list view
		/// </summary>
		/// <param name="strViewName">The name of the view</param>
		/// <param name="strUser">The name of the user to associate with this view - if the viewname 
		/// is "Inbox" or "Archive", the view name will appear under the inbox or archive drop down lists of 
		/// this user's associates.</param>
		/// <returns>True if successful, false if not</returns>
		public bool SaveAs(string strViewName, string strUser)
		{
            ULTOCLib.OrgChartClass orgChartObj = null;
            FileInfo fi = null;
            BinaryWriter bWriter = null;
            try
            {
                orgChartObj = new ULTOCLib.OrgChartClass();
                GeneralFuncs.strFuncs					strfuncs = new GeneralFuncs.strFuncs();
                int										nval=0;

                // Header marker and format version. ReWriteViews looks for exactly this pair (5,
                // 3) to recognise the Unicode aware layout, so both places must change together.
                short									sIsHeader = 5;
                short									sVersion = 3;

                // The blob is built in a temporary file and read back whole, because
                // SetClientViews takes all of the user's views as one byte array.
                string strTempFileName = System.IO.Path.GetTempFileName();
                fi = new FileInfo(strTempFileName);
                FileStream strmTemp = fi.OpenWrite();
                bWriter = new BinaryWriter(strmTemp);
                // The user's stored views come first, with their counter raised by one, and the
                // new view is appended after them. The return value picks the string format for
                // everything written below.
                bool bIsUnicodeVersion = ReWriteViews(bWriter, strUser);

                // Only the Unicode aware layout has a header per view; the older one has none.
                if (bIsUnicodeVersion)
                {
                    // these two are unicode aware
                    bWriter.Write(sIsHeader);
                    bWriter.Write(sVersion);
                }
                // The name is replaced before the type test, so the new name decides the view
                // type.
                m_strViewName = strViewName;		// reset the name of the view
                // now write the view type to determine if this is one of the major views
                bool bIsMajorViewType = false;
                // Names are compared with resource strings, so a view is recognised as a major
                // view only when its name matches the resource text. Type codes: 0 Initiate, 1
                // Inbox, 2 Completed, 3 Archive, 4 any other name.
                string strCompare = Resources.GetString("Initiate");

                if (strCompare == m_strViewName)
                {
                    // An int literal, so every type code is a 4-byte Int32.
                    bWriter.Write(0);
                    bIsMajorViewType = true;
                }
                strCompare = Resources.GetString("Inbox");
                if (strCompare == m_strViewName)
                {
                    bWriter.Write(1);
                    bIsMajorViewType = true;
                }
                strCompare = Resources.GetString("Completed");
                if (strCompare == m_strViewName)
                {
                    bWriter.Write(2);
                    bIsMajorViewType = true;
                }
                strCompare = Resources.GetString("Archive");
                if(strCompare == m_strViewName)
                {
                    bWriter.Write(3);
                    bIsMajorViewType = true;
                }
                if(!bIsMajorViewType)
                {
                    bWriter.Write(4);
                }
                // save all these strings as UTF8 compatible...

                if (bIsUnicodeVersion)
                {
                    // The Unicode aware layout goes through WriteUTF8String. The old layout uses
                    // BinaryWriter.Write(string) with its own length prefix. Readers must use the
                    // same choice for every string in the view.
                    strfuncs.WriteUTF8String(m_strViewName, bWriter);
                }
                else
                {
                    bWriter.Write(m_strViewName);
                }

                // BinaryWriter.Write(string) throws on null, so null help text becomes empty. The
                // change stays on this object.
                if (m_strHelpText == null)
                    m_strHelpText = "";

                if (bIsUnicodeVersion)
                {
                    strfuncs.WriteUTF8String(m_strHelpText, bWriter);
                }
                else
                {
                    bWriter.Write(m_strHelpText);
                }
                // Returns false after the header and names are already in the temporary file.
                // Nothing is sent, and the finally block deletes the file.
                if (m_TaskListFilterObj == null)
                {
                    return false;			// this is required
                }
                // Each of the six filter bits is written as its own Int32, either the bit value or
                // 0. The order is Initiate, Urgent, Overdue, Current, Complete, Archive. Example:
                // mask 5 writes 1, 0, 4, 0, 0, 0.
                if ((m_TaskListFilterObj.nFiltersMask & Filters.nFilter_Initiate) == Filters.nFilter_Initiate)
                {
                    bWriter.Write(Filters.nFilter_Initiate);
                }
                else
                {
                    bWriter.Write(0);
                }
                if ((m_TaskListFilterObj.nFiltersMask & Filters.nFilter_Urgent) == Filters.nFilter_Urgent)
                {
                    bWriter.Write(Filters.nFilter_Urgent);
                }
                else
                {
                    bWriter.Write(0);
                }
                if ((m_TaskListFilterObj.nFiltersMask & Filters.nFilter_Overdue) == Filters.nFilter_Overdue)
                {
                    bWriter.Write(Filters.nFilter_Overdue);
                }
                else
                {
                    bWriter.Write(0);
                }
                if ((m_TaskListFilterObj.nFiltersMask & Filters.nFilter_Current) == Filters.nFilter_Current)
                {
                    bWriter.Write(Filters.nFilter_Current);
                }
                else
                {
                    bWriter.Write(0);
                }
                if ((m_TaskListFilterObj.nFiltersMask & Filters.nFilter_Complete) == Filters.nFilter_Complete)
                {
                    bWriter.Write(Filters.nFilter_Complete);
                }
                else
                {
                    bWriter.Write(0);
                }
                if ((m_TaskListFilterObj.nFiltersMask & Filters.nFilter_Archive) == Filters.nFilter_Archive)
                {
                    bWriter.Write(Filters.nFilter_Archive);
                }
                else
                {
                    bWriter.Write(0);
                }
                // Null text filters are replaced on the filter object itself, not just for
                // writing.
                if (m_TaskListFilterObj.strProcessNameFilter == null)
                    m_TaskListFilterObj.strProcessNameFilter = "";
                if (bIsUnicodeVersion)
                {
                    strfuncs.WriteUTF8String(m_TaskListFilterObj.strProcessNameFilter, bWriter);
                }
                else
                {
                    bWriter.Write(m_TaskListFilterObj.strProcessNameFilter);
                }
                if (m_TaskListFilterObj.strSummaryFilter == null)
                    m_TaskListFilterObj.strSummaryFilter = "";
                if (bIsUnicodeVersion)
                {
                    strfuncs.WriteUTF8String(m_TaskListFilterObj.strSummaryFilter, bWriter);
                }
                else
                {
                    bWriter.Write(m_TaskListFilterObj.strSummaryFilter);
                }
                if (m_TaskListFilterObj.strStepLabelFilter == null)
                    m_TaskListFilterObj.strStepLabelFilter = "";
                if (bIsUnicodeVersion)
                {
                    strfuncs.WriteUTF8String(m_TaskListFilterObj.strStepLabelFilter, bWriter);
                }
                else
                {
                    bWriter.Write(m_TaskListFilterObj.strStepLabelFilter);
                }
                // A priority of 0 is written as an empty string, so once saved it reads the same
                // as no priority. Example: start 3 and end 0 write "3" and "".
                if (bIsUnicodeVersion)
                {
                    if (m_TaskListFilterObj.nPriorityStart == 0)
                        strfuncs.WriteUTF8String("", bWriter);
                    else
                        strfuncs.WriteUTF8String(Convert.ToString(m_TaskListFilterObj.nPriorityStart), bWriter);
                    if (m_TaskListFilterObj.nPriorityEnd == 0)
                        strfuncs.WriteUTF8String("", bWriter);
                    else
                        strfuncs.WriteUTF8String(Convert.ToString(m_TaskListFilterObj.nPriorityEnd), bWriter);
                }
                else
                {
                    if (m_TaskListFilterObj.nPriorityStart == 0)
                        bWriter.Write("");
                    else
                        bWriter.Write(Convert.ToString(m_TaskListFilterObj.nPriorityStart));
                    if (m_TaskListFilterObj.nPriorityEnd == 0)
                        bWriter.Write("");
                    else
                        bWriter.Write(Convert.ToString(m_TaskListFilterObj.nPriorityEnd));
                }
                
                // The counts come before the items so a reader knows how many follow. They are
                // written as buttons, columns, associates, but the items below follow the order
                // associates, columns, buttons.
                if (buttonList == null)
                    bWriter.Write(nval);
                else
                    bWriter.Write(buttonList.Count);
                if (columnList == null)
                    bWriter.Write(nval);
                else
                    bWriter.Write(columnList.Count);
                if (m_ListAssociates == null)
                    bWriter.Write(nval);
                else
                    bWriter.Write(m_ListAssociates.Length);
                // The date fields are always written, whatever the date type: an Int32, two
                // doubles, then two Int32 day offsets.
                bWriter.Write(m_TaskListFilterObj.m_nDateType);
                bWriter.Write(m_TaskListFilterObj.m_dStartDate);
                bWriter.Write(m_TaskListFilterObj.m_dEndDate);
                bWriter.Write(m_TaskListFilterObj.m_nStartingDaysOfDueDateRelativeFromToday);
                bWriter.Write(m_TaskListFilterObj.m_nEndingDaysOfDueDateRelativeFromToday);
                bWriter.Write(nSortDirection);
                // nval is still 0 here, so this writes an Int32 0 between sort direction and sort
                // column. The button loop reuses nval only later.
                bWriter.Write(nval);
                bWriter.Write(nSortColID);
                int nloop=0;
                if (m_ListAssociates != null)
                {
                    for (nloop = 0; nloop < m_ListAssociates.Length; nloop++)
                    {
                        // Per associate: the header pair (Unicode layout only), full name, short
                        // name, then the user ID as an Int32.
                        Rensatix.OC.User oUser = (Rensatix.OC.User)m_ListAssociates.GetValue(nloop);
                        if (bIsUnicodeVersion)
                        {
                            bWriter.Write(sIsHeader);
                            bWriter.Write(sVersion);
                            strfuncs.WriteUTF8String(oUser.strUserFullName, bWriter);
                            strfuncs.WriteUTF8String(oUser.strUserName, bWriter);
                        }
                        else
                        {
                            bWriter.Write(oUser.strUserFullName);
                            bWriter.Write(oUser.strUserName);
                        }
                        bWriter.Write(oUser.nUserID);
                    }
                }
                // Per column: the header pair (Unicode layout only), name, ID as Int32, databound
                // as a single byte, shown as an Int32, then width. The two flags differ in size
                // and readers depend on that.
                IEnumerator enumerableColumns=columnList.GetEnumerator();
                while (enumerableColumns.MoveNext())
                {
                    if (bIsUnicodeVersion)
                    {
                        bWriter.Write(sIsHeader);
                        bWriter.Write(sVersion);
                    }
                    ViewColumn column = (ViewColumn)enumerableColumns.Current;
                    if (bIsUnicodeVersion)
                    {
                        strfuncs.WriteUTF8String(column.strName, bWriter);
                    }
                    else
                    {
                        bWriter.Write(column.strName);
                    }
                    bWriter.Write(column.nID);
                    byte bDatabound;
                    if (column.bDatabound)
                        bDatabound = 1;
                    else
                        bDatabound = 0;
                    bWriter.Write(bDatabound);
                    int bshow;
                    if (column.bShowIt)
                        bshow = 1;
                    else
                        bshow = 0;
                    bWriter.Write(bshow);
                    bWriter.Write(column.nWidth);
                }
                // enumerate buttons here
                IEnumerator enumerableButtons = buttonList.GetEnumerator();
                // Per button: the header pair (Unicode layout only), text, ID, then shown as an
                // Int32 0 or 1.
                while (enumerableButtons.MoveNext())
                {
                    if (bIsUnicodeVersion)
                    {
                        bWriter.Write(sIsHeader);
                        bWriter.Write(sVersion);
                    }
                    ViewButton button=(ViewButton)enumerableButtons.Current;
                    if (bIsUnicodeVersion)
                    {
                        strfuncs.WriteUTF8String(button.strText, bWriter);
                    }
                    else
                    {
                        bWriter.Write(button.strText);
                    }
                    bWriter.Write(button.nID);
                    if (button.bShowIt)
                        nval = 1;
                    else
                        nval = 0;
                    bWriter.Write(nval);
                }
                // Closing the writer also closes and flushes the file stream, so every byte is on
                // disk before the file is reopened and read back.
                bWriter.Close();
                strmTemp.Close();
                FileStream strmTempStream= new FileStream(strTempFileName, FileMode.Open);
                long nLngFileLength = strmTempStream.Length;
                byte[] arrayBytes = new byte[nLngFileLength];
                strmTempStream.Seek(0, SeekOrigin.Begin);
                strmTempStream.Read(arrayBytes, 0, (int)nLngFileLength);
                strmTempStream.Close();
                fi.Delete();
                object objBytes = new object();
                objBytes = arrayBytes;

                // FileInfo.Delete does nothing when the file is already gone, so the repeated
                // deletes here and in finally do not throw.
                fi.Delete();
                // saved
                orgChartObj.SetClientViews(0, 0, strUser, 0, objBytes);
                return true;
            }
            catch (System.Exception exc)
            {
                // Any failure, including the COM calls, is logged and returned as false.
                // SetClientViews is the last step, so nothing is sent when an earlier step fails.
                Tracer.LogExceptionFalseOnEFAIL(this, exc);
                return false;
            }
            finally
            {
                // Closing an already closed writer has no effect. This only matters when an
                // exception left the writer open.
                if (bWriter != null)
                    bWriter.Close();
                if (fi != null)
                    fi.Delete();
                if (orgChartObj != null)
                    if (Marshal.IsComObject(orgChartObj)) Marshal.ReleaseComObject(orgChartObj);
            }
		}
		/// <summary>
		/// Copies the user's existing client views into the writer, increasing their incremental count.
		/// </summary>
		/// <param name="bWriter">The binary writer</param>
        /// <param name="strUserName">The name of the user to whom we'll associate this view</param>
        /// <returns>True if the views use the unicode aware format</returns>
		internal bool ReWriteViews(BinaryWriter bWriter, string strUserName)
		{
            try
            {
                ULTOCLib.OrgChartClass	orgChartObj = new ULTOCLib.OrgChartClass();
                object					objBytesToPass = null;
                short					nCount=0;
                // Trimmed before lookup, so " name " and "name" fetch the same views. A null name
                // throws here and ends in the catch, which starts a fresh blob.
                strUserName = strUserName.Trim();
                orgChartObj.GetClientViews(0,
                    0, strUserName,
                    ref nCount,
                    ref objBytesToPass);

                // When no views are stored, the else branch starts a new blob with header 5,
                // version 3 and count 1.
                if (objBytesToPass != null)
                {
                    // Both names point to the same array. The counter written below changes the
                    // very bytes that are then copied to bWriter.
                    byte[] arrBytesReadFrom = (byte[])objBytesToPass;
                    byte[] arrBytesWriteInto = (byte[])objBytesToPass;
                    MemoryStream msReadFrom;
                    BinaryReader binReadFrom;
                    MemoryStream msWriteInto;
                    BinaryReader binReadInto;
                    short sIsHeader;
                    short sVersion;
                    // first... the view version
                    msReadFrom = new MemoryStream(arrBytesReadFrom);
                    binReadFrom = new BinaryReader(msReadFrom);
                    msWriteInto = new MemoryStream(arrBytesWriteInto);
                    binReadInto = new BinaryReader(msWriteInto);
                    sIsHeader = binReadFrom.ReadInt16();
                    sVersion = binReadFrom.ReadInt16();
                    // Unicode aware layout: Int16 5, Int16 3, then an Int32 view counter. Example:
                    // a stored counter of 4 is rewritten as 5 in place, and the whole array is
                    // copied out.
                    if (sIsHeader == 5 && sVersion == 3)			// version 5 started at release 7.0.0.x
                    {
                        int nIncrement = binReadFrom.ReadInt32();		// the index follows the header
                        nIncrement++;
                        msReadFrom = new MemoryStream(arrBytesReadFrom);	// recreate
                        binReadFrom = new BinaryReader(msReadFrom);
                        // A MemoryStream over an existing array writes into that array and cannot
                        // grow. That works here because only the fixed-size header and counter are
                        // rewritten.
                        BinaryWriter binWriteInto = new BinaryWriter(msReadFrom);
                        binWriteInto.Write(sIsHeader);
                        binWriteInto.Write(sVersion);
                        binWriteInto.Write(nIncrement);
                        binWriteInto.Close();
                        binReadFrom.Close();
                        msReadFrom.Close();

                        bWriter.Write(arrBytesReadFrom, 0, arrBytesReadFrom.Length);
                        if (Marshal.IsComObject(orgChartObj)) Marshal.ReleaseComObject(orgChartObj);		// garbage collect
                        return true;
                    }
                    else
                    {
                        // The older layout has no header, so its first Int32 is the counter. It is
                        // read through the second stream, which is still at position 0.
                        int nIncrement = binReadInto.ReadInt32();		// older views start with the index
                        nIncrement++;
                        msReadFrom = new MemoryStream(arrBytesReadFrom);
                        binReadFrom = new BinaryReader(msReadFrom);
                        BinaryWriter binWriteInto = new BinaryWriter(msReadFrom);
                        binWriteInto.Write(nIncrement);
                        binWriteInto.Close();
                        binReadFrom.Close();
                        msReadFrom.Close();

                        bWriter.Write(arrBytesReadFrom, 0, arrBytesReadFrom.Length);
                        if (Marshal.IsComObject(orgChartObj)) Marshal.ReleaseComObject(orgChartObj);		// garbage collect
                        // Returns false so the caller also writes the new view in the old string
                        // format, keeping the whole blob in one layout.
                        return false;
                    }
                }
                else
                {															// this is a new version
                    short sHeader = 5;										// version 5 started at release 7.0.0.x
                    short sVersionNo = 3;
                    bWriter.Write(sHeader);
                    bWriter.Write(sVersionNo);
                    // Written as UInt32 but read back as Int32. Both take 4 bytes, so counts below
                    // 2^31 round-trip.
                    uint nCountIndex = 1;
                    bWriter.Write(nCountIndex);
                    if (Marshal.IsComObject(orgChartObj)) Marshal.ReleaseComObject(orgChartObj);		// garbage collect
                    return true;
                }
            }
             catch (System.Exception )
            {
                // Any failure while reading or rewriting stored views falls back to a fresh header
                // with count 1. The earlier views are then not carried into the blob.
                short sHeader = 5;										// version 5 started at release 7.0.0.x
                short sVersionNo = 3;
                bWriter.Write(sHeader);
                bWriter.Write(sVersionNo);
                uint nCountIndex = 1;
                bWriter.Write(nCountIndex);
                return true;
            }
		}
		/// <summary>
		/// Collection object that is contained in the TasklistView class
		/// </summary>
		public class ViewButton : MarshalByRefObject, IViewButton
		{
			string			m_strText;
            int				m_nID;
			bool			m_bShowIt;
			/// <summary>
			/// Text that appears on the button
			/// </summary>
			public string strText
			{
				get{ return m_strText;  }
				set{ m_strText = value; }
			}
            /// <summary>
            /// The identifier of the button - special scripting functions will test for these
            /// codes.
            /// </summary>
			public int nID
			{
				get{ return m_nID;  }
				set{ m_nID = value; }
			}
            /// <summary>
            /// True if the button is visible; false if it should be hidden
            /// </summary>
			public bool bShowIt
			{
				get{ return m_bShowIt;  }
				set{ m_bShowIt = value; }
			}
		}
		/// <summary>
		/// Collection object contained in the TasklistView object
		/// </summary>
		public class ViewColumn : MarshalByRefObject, IViewColumn
		{
			string			m_strName;
			int				m_nID;
			bool			m_bShowIt;
			int				m_nWidth;
			bool			m_bDatabound;
			public string strName
			{
				get{ return m_strName;  }
				set{ m_strName = value; }
			}
			public int nID
			{
				get{ return m_nID;  }
				set{ m_nID = value; }
			}
			public bool bShowIt
			{
				get{ return m_bShowIt;  }
				set{ m_bShowIt = value; }
			}
			public int nWidth
			{
				get{ return m_nWidth;  }
				set{ m_nWidth = value; }
			}
			public bool bDatabound
			{
				get{ return m_bDatabound;  }
				set{ m_bDatabound = value; }
			}
			/// <summary>
			/// Always set to false since current version does not allow adding databound columns to the list
			/// </summary>
			public ViewColumn()
			{
				// AddColumn sets bDatabound from its argument right after construction, so this
				// default only holds for columns created some other way.
				m_bDatabound = false;
			}
		}
	}
}
