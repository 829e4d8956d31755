/*
 * Wraps one workflow incident for remoting and COM callers. It holds a deserialized incident
 * record and, inside an engine event, a live incident-info interface. The record is filled by
 * LoadIncident from a short-lived UServLib server object, by InitFromUserv_Internal from an
 * event-context object, or through the static ReCreateEngineContext, which rebuilds an engine
 * incident and an optional task. Most public operations first ask
 * EvaluateMethodAvailabilityForContext whether the calling method's name is allowed for the
 * current event. They then act through the live interface, which GetIncidentInterface fetches
 * lazily, or through a server object they create and release. Failures mostly go to
 * Tracer.LogExceptionFalseOnEFAIL, whose result decides between rethrowing and returning false,
 * and the nested Status and StepStatus classes present a status snapshot built from server
 * records.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Rensatix.WFServer
{
    #region Incident

    /// <summary>
    /// Registered for COM with a fixed class id and no generated class interface, so COM clients
    /// reach it only through IIncident. Because it derives from MarshalByRefObject, remoting hands
    /// callers a proxy to this instance even though it is also marked Serializable.
    /// </summary>
    [Guid("0D93A8BE-72E2-4e12-9FAF-92E24239D164")]
	[ClassInterface(ClassInterfaceType.None)]
[Serializable]
	public class Incident : MarshalByRefObject, IIncident
	{
		/// <summary>
		/// Deserialized incident record that backs every property below. It stays null until
		/// LoadIncident, InitFromUserv_Internal or InitPropsFromUServIncObj runs, so reading a
		/// property before then throws NullReferenceException.
		/// </summary>
		internal MGlobalStructsLib.MCUIncidentClass m_objIncident;
		/// <summary>
		/// Becomes true only when InitFromUserv_Internal finishes deserializing the record it
		/// obtained from the context interface.
		/// </summary>
		internal bool m_bInitFromServer;
        /// <summary>
        /// Live incident-info interface, taken from an event context or fetched by
        /// GetIncidentInterface. When it is non-null, AbortStep, AbortIncident and GetStepStatus
        /// act through it instead of server calls, and its EventForContext drives the availability
        /// check.
        /// </summary>
        internal UServLib.IRIncidentInfo m_objIRInfo;
		
		/* Property Section*/
		public string strProcessName
		{
			get { return m_objIncident.tbstrProcessName;}
			set { m_objIncident.tbstrProcessName = value;}
		}

		public int nVersion 
		{ 
			// The record stores the version as uint, so values above int.MaxValue read back
			// negative. For example, 4294967295 reads as -1, and the setter casts it back to the
			// same bits.
			get { return (int)m_objIncident.tdwProcessVersion; }
			set { m_objIncident.tdwProcessVersion = (uint)value; }
		}

		public int nIncidentNo 
		{
			// Same uint round trip as the version. LoadIncident treats 0 as "no incident", and
			// AbortIncident, DeleteIncident, GetIncidentStatus and GetStepStatus send this value
			// as the incident number.
			get { return (int)m_objIncident.tdwIncident; }
			set { m_objIncident.tdwIncident = (uint)value; }
		}

		public string strIncidentSummary 
		{
			get { return m_objIncident.tbstrDescription; }
			set { m_objIncident.tbstrDescription = value; }
		}

		public string strIncidentOwner 
		{
			// Read-only because it maps to the initiator field of the record. AbortIncident passes
			// it as the user name when it aborts through the live interface.
			get { return m_objIncident.tbstrInitiator; }
		}
        
		/* Interface Function Section*/

		public Incident()
		{
			// Leaves the instance empty; one of the init paths has to run before properties or
			// server-backed methods are usable.
			m_objIncident = null;
            m_objIRInfo = null;
			m_bInitFromServer=false;

		}

		/// <summary>
		/// Releases the runtime-callable wrappers of the record and the context interface when it
		/// runs. The IsComObject checks skip objects that are plain managed instances.
		/// </summary>
		protected void Finalize() 
		{
					if (m_objIncident != null) 
					{
						if (Marshal.IsComObject(m_objIncident)) Marshal.ReleaseComObject(m_objIncident);
					}

                    if (m_objIRInfo != null)
                    {
                        if (Marshal.IsComObject(m_objIRInfo)) Marshal.ReleaseComObject(m_objIRInfo);
                    }
		}

        #region In-Context Funcs

        /// <summary>
        /// Casts the argument to IRIncidentInfo and keeps it, then asks it for the serialized
        /// incident properties and deserializes them into the record. A failed cast or call is
        /// caught and returns false. The interface is stored before the property fetch, so it stays
        /// held even when the fetch yields null and the method returns false.
        /// </summary>
        public bool InitFromUserv_Internal(object objIRncident)
        {
            if (objIRncident == null)
            {
                return false;
            }
            try
            {
                m_objIRInfo = (UServLib.IRIncidentInfo)objIRncident;
                object objInc = null;
                // The interface fills objInc through the ref argument; a null result means no
                // properties were available.
                m_objIRInfo.InternalGetIncidentProperties(ref objInc);
                if (objInc == null)
                {
                    return false;
                }
                // An existing record is reused, so DeSerialize overwrites its fields in place
                // rather than creating a second record.
                if (m_objIncident == null)
                {
                    m_objIncident = new MGlobalStructsLib.MCUIncidentClass();
                }
                m_objIncident.DeSerialize(objInc);
                m_bInitFromServer = true;
                return true; 
            }
            catch (Exception ex)
			{
				//Disregard Error to not confuse the user
                Tracer.LogExceptionFalseOnEFAIL(this, ex);
                // The logger's verdict is ignored on this path, so initialization failures never
                // propagate to the caller.
                return false;
			}
        }

        /// <summary>
        /// Drops the held context interface and returns the wrapper count that
        /// Marshal.ReleaseComObject reports, or 0 when nothing was held or the object is not COM.
        /// Because the field is cleared, a later variable call makes GetIncidentInterface fetch a
        /// new interface from the server.
        /// </summary>
        public int Release_Internal()
        {
            if (m_objIRInfo != null)
            {
                Tracer.Trace(this, "m_objIRInfo isn't null, going to release", Tracer.Level.Info);
                int nRefCount = Marshal.IsComObject(m_objIRInfo) ? Marshal.ReleaseComObject(m_objIRInfo) : 0;
                m_objIRInfo = null;
                return nRefCount;
            }
            return 0;
        }

        /// <summary>
        /// Returns true outside any event context, meaning no interface is held or EventForContext
        /// is -1. Otherwise it allows a call only when the caller's method name appears in the list
        /// for the current event. It must be called directly from the public method being gated,
        /// because it reads the name from the immediate caller's stack frame; a helper in between
        /// would be checked under the helper's name.
        /// </summary>
        internal bool EvaluateMethodAvailabilityForContext()
        {
            if (m_objIRInfo == null || m_objIRInfo.EventForContext == -1)
            {
                return true;
            }
            // Frame 0 is this method itself, so frame 1 is the public method that invoked the
            // check.
            System.Diagnostics.StackFrame sf = new System.Diagnostics.StackTrace().GetFrame(1);
            string methodName = sf.GetMethod().Name;
            // During this event every gated method is refused, including the variable accessors.
            if (m_objIRInfo.EventForContext == (int)UServLib.EventsForContext.E_DOT_NET_START)
            {
                return false;
            }
            if (m_objIRInfo.EventForContext == (int)UServLib.EventsForContext.E_ON_TASK_ACTIVATED)
            {
                // The task-activated list omits AbortIncident and DirectActivateStep, so
                // DirectActivateStep returns false here. DirectActivateStepEx still works because
                // it calls ActivateStepAfterTask, and the check sees that name as the caller.
                if (methodName == "GetIncidentStatus" ||           
		                methodName == "GetVariableValue" ||
                    methodName == "GetVariableValues" ||
                    methodName == "GetVariableValueAtIndex" ||
                    methodName == "SetVariableValue" ||
                    methodName == "SetVariableValues" ||
                    methodName == "SetVariableValueAtIndex" ||
                    methodName == "SaveVariables" ||
                    methodName == "ReloadVariables" ||
                    methodName == "GetStepStatus" ||
                    methodName == "GetVariableNames" ||
                    methodName == "GetProcessStepLabels" ||
                    methodName == "ActivateStepAfterTask")
                {
                    return true;
                }
                return false;
            }
            // For a new incident the allowed set adds AbortIncident and DirectActivateStep to the
            // task-activated list.
            if (m_objIRInfo.EventForContext == (int)UServLib.EventsForContext.E_NEW_INCIDENT)
            {
                if (methodName == "AbortIncident" ||           
                    methodName == "GetIncidentStatus" ||           
		                methodName == "GetVariableValue" ||
                    methodName == "GetVariableValues" ||
                    methodName == "GetVariableValueAtIndex" ||
                    methodName == "SetVariableValue" ||
                    methodName == "SetVariableValues" ||
                    methodName == "SetVariableValueAtIndex" ||
                    methodName == "SaveVariables" ||
                    methodName == "ReloadVariables" ||
                    methodName == "DirectActivateStep" ||
                    methodName == "GetStepStatus" ||
                    methodName == "GetVariableNames" ||
                    methodName == "GetProcessStepLabels" ||
                    methodName == "ActivateStepAfterTask")
                {
                    return true;
                }
                return false;
            }
            // Incident-action events refuse every gated method.
            if (m_objIRInfo.EventForContext == (int)UServLib.EventsForContext.E_ON_INCIDENT_ACTION)
            {
                return false;
            }
            // Before activation, the same fifteen names are allowed as for a new incident.
            if (m_objIRInfo.EventForContext == (int)UServLib.EventsForContext.E_ON_INCIDENT_BEFORE_ACTIVATE)
            {
                if (methodName == "AbortIncident" ||          
                    methodName == "GetIncidentStatus" ||           
		                methodName == "GetVariableValue" ||
                    methodName == "GetVariableValues" ||
                    methodName == "GetVariableValueAtIndex" ||
                    methodName == "SetVariableValue" ||
                    methodName == "SetVariableValues" ||
                    methodName == "SetVariableValueAtIndex" ||
                    methodName == "SaveVariables" ||
                    methodName == "ReloadVariables" ||
                    methodName == "DirectActivateStep" ||
                    methodName == "GetStepStatus" ||
                    methodName == "GetVariableNames" ||
                    methodName == "GetProcessStepLabels" ||
                    methodName == "ActivateStepAfterTask")
                {
                    return true;
                }
                return false;
            }
            // Abort events refuse every gated method.
            if (m_objIRInfo.EventForContext == (int)UServLib.EventsForContext.E_ON_INCIDENT_ABORT)
            {
                return false;
            }
            //this case is of tasks of complete incidents. all Variable functions are functional only
            if (m_objIRInfo.EventForContext == (int)UServLib.EventsForContext.E_TASK_OF_COMPLETED_INCIDENT_START)
            {
                // This list matches the new-incident list except that AbortIncident is left out,
                // so a task of a completed incident can read and write variables but cannot abort.
                if (methodName == "GetIncidentStatus" ||           
		                methodName == "GetVariableValue" ||
                    methodName == "GetVariableValues" ||
                    methodName == "GetVariableValueAtIndex" ||
                    methodName == "SetVariableValue" ||
                    methodName == "SetVariableValues" ||
                    methodName == "SetVariableValueAtIndex" ||
                    methodName == "SaveVariables" ||
                    methodName == "ReloadVariables" ||
                    methodName == "DirectActivateStep" ||
                    methodName == "GetStepStatus" ||
                    methodName == "GetVariableNames" ||
                    methodName == "GetProcessStepLabels" ||
                    methodName == "ActivateStepAfterTask")
                {
                    return true;
                }
                return false;
            }
            // Before completion, the full fifteen-name list including AbortIncident applies.
            if (m_objIRInfo.EventForContext == (int)UServLib.EventsForContext.E_ON_INCIDENT_BEFORE_COMPLETE)
            {
                if (methodName == "AbortIncident" ||           
                    methodName == "GetIncidentStatus" ||           
		                methodName == "GetVariableValue" ||
                    methodName == "GetVariableValues" ||
                    methodName == "GetVariableValueAtIndex" ||
                    methodName == "SetVariableValue" ||
                    methodName == "SetVariableValues" ||
                    methodName == "SetVariableValueAtIndex" ||
                    methodName == "SaveVariables" ||
                    methodName == "ReloadVariables" ||
                    methodName == "DirectActivateStep" ||
                    methodName == "GetStepStatus" ||
                    methodName == "GetVariableNames" ||
                    methodName == "GetProcessStepLabels" ||
                    methodName == "ActivateStepAfterTask"
                    )
                {
                    return true;
                }
                return false;
            }
            // The web before-activate event uses the same fifteen names as before-complete.
            if (m_objIRInfo.EventForContext == (int)UServLib.EventsForContext.E_WEB_BEFORE_ACTIVATE)
            {
                if (methodName == "AbortIncident" ||           
                    methodName == "GetIncidentStatus" ||           
		                methodName == "GetVariableValue" ||
                    methodName == "GetVariableValues" ||
                    methodName == "GetVariableValueAtIndex" ||
                    methodName == "SetVariableValue" ||
                    methodName == "SetVariableValues" ||
                    methodName == "SetVariableValueAtIndex" ||
                    methodName == "SaveVariables" ||
                    methodName == "ReloadVariables" ||
                    methodName == "DirectActivateStep" ||
                    methodName == "GetStepStatus" ||
                    methodName == "GetVariableNames" ||
                    methodName == "GetProcessStepLabels" ||
                    methodName == "ActivateStepAfterTask"
                    )
                {
                    return true;
                }
                return false;  
            }
            // Any event value not matched above refuses every gated method. LoadIncident,
            // DeleteIncident and GetVariableNames-style callers not named in a list are therefore
            // refused in all recognised events.
            return false;
        }
        #endregion

		/*Functions Section*/

		public bool LoadIncident(string strProcessName, int nIncidentNo)
		{
            // LoadIncident appears in none of the event lists, so inside a recognised event
            // context it always returns false here.
            if (!EvaluateMethodAvailabilityForContext())
            {
                return false;
            }
            UServLib.UIServClass IServ = null;
			try
			{
				// A zero incident number returns false before any server object exists. The
				// finally block still runs, so GC.Collect is called even on this path.
				if (nIncidentNo == 0)
					return false;

				IServ = new UServLib.UIServClass();
				
				object objIncident = null; 
				// The server fills objIncident with a serialized record through the ref argument,
				// with zeros passed for the first two arguments.
				IServ.GetIncidentForBRIVEREX(0, 0, strProcessName, (uint)nIncidentNo, ref objIncident);
				
				// When the server finds nothing, the previously loaded record is kept unchanged.
				if(objIncident == null)
				{
					return false;
				}
				// The old record is released and a fresh one is created, unlike
				// InitFromUserv_Internal, which deserializes into the existing record.
				if(m_objIncident != null)
				{
					if (Marshal.IsComObject(m_objIncident)) Marshal.ReleaseComObject(m_objIncident);
				}
				m_objIncident = new MGlobalStructsLib.MCUIncidentClass();
				m_objIncident.DeSerialize(objIncident);
				
			}
			catch(Exception e)
			{
                // When the logger asks for a rethrow, callers receive a plain Exception that
                // carries only the original message.
                if (Tracer.LogExceptionFalseOnEFAIL(this, e))
                {
                    throw new Exception(e.Message);
                }
                return false; 
			}
			finally
			{
				if ( IServ != null)
				{
					if (Marshal.IsComObject(IServ)) Marshal.ReleaseComObject(IServ);
				}
				
				// Forces a collection on every call, success or failure, after the server wrapper
				// has been released.
				System.GC.Collect();
			}

			return true; 
		}

		/// <summary>
		/// No availability check is made here. With a live interface the step is aborted through it
		/// and true is returned without inspecting any result. Otherwise the current tasks are
		/// filtered by this incident's process name, number and step label, and the first match is
		/// aborted. That fallback path requires the record to be loaded, because the filter reads
		/// strProcessName and nIncidentNo.
		/// </summary>
		public bool AbortStep(string strStepLabel)
		{
            if (m_objIRInfo != null)
            {
                m_objIRInfo.AbortStep(strStepLabel);
                return true;
            }
			string strError = "";

			// This instance is replaced by GetFirstTask whenever a task is found; it is only read
			// on that path.
			Task objTask = new Task();
			TasklistFilter objFilter = new TasklistFilter();
			objFilter.nFiltersMask = Filters.nFilter_Current;
			objFilter.strProcessNameFilter = strProcessName;
			objFilter.nIncidentNo = nIncidentNo;
			objFilter.strStepLabelFilter = strStepLabel;
			
			Tasklist objTasks = new Tasklist();
			try
			{
				objTasks.LoadFilteredTasks(objFilter);
			}
			catch(Exception e)
			{
				// strError is still empty at this point, so the thrown exception has an empty
				// message with the load failure as its inner exception.
				throw new Exception(strError, e);
			}
			if(objTasks.GetTasksCount() > 0)
			{	
				objTask = objTasks.GetFirstTask();
				// The error text from Abort is not inspected; finding a task is enough to return
				// true.
				objTask.Abort(out strError);
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Out of context, the server aborts the incident under the supplied user name and reason.
		/// In context, the method returns true after aborting through the interface with the
		/// incident owner and a fixed reason, so strUserName and strReason are ignored on that
		/// path.
		/// </summary>
		public bool AbortIncident(string strUserName, string strReason, out string strError)
		{
            UServLib.UIServClass IServ = null;
			strError = "";
            if (!EvaluateMethodAvailabilityForContext())
            {
                // The message comes from the resource table, so callers can tell a context refusal
                // from a server failure by strError.
                strError = Resources.GetString("IDS_FUNC_NOTAVAILABLE");
                return false;
            }
            if (m_objIRInfo != null)
            {
                m_objIRInfo.Abort(strIncidentOwner, "Aborted by BRIVEREX");
                return true;
            }     
			try
			{
                
				IServ = new UServLib.UIServClass();
				//abort the incident
				//                                      SiteID, ClientSessionID, TaskID, UserName,  strProcessName,  nIncidentNo,     Reason      
				IServ.AbortIncident(0, 0, 0, strUserName, strProcessName, (uint)nIncidentNo, strReason);
				return true;
				
			}
			catch(Exception e)
			{
				strError = e.Message;
                if (Tracer.LogExceptionFalseOnEFAIL(this, e))
                {
                    throw new Exception(e.Message);
                }
                return false;
			}
			finally
			{
                if (IServ != null)
                {
                    if (Marshal.IsComObject(IServ)) Marshal.ReleaseComObject(IServ);
                }
			}
		}

		/// <summary>
		/// Deletes only incidents whose status lacks the running flag. Because DeleteIncident is in
		/// no event list, it is refused in any recognised event context. A running incident returns
		/// false with an empty strError, while a failed status lookup sets strError from the Error2
		/// resource.
		/// </summary>
		public bool DeleteIncident(out string strError)
		{
            UServLib.UIServClass IServ = null;
			strError = "";
            if (!EvaluateMethodAvailabilityForContext())
            {
                strError = Resources.GetString("IDS_FUNC_NOTAVAILABLE");
                return false;
            }
			try
			{
				// The server object is created before the status check, and the finally block
				// releases it on every exit.
				IServ = new UServLib.UIServClass();
				//delete the incident
				Incident.Status objStatus;
				// GetIncidentStatus runs its own availability check under its own name and asks
				// the server again, using this incident's name and number.
				if (!GetIncidentStatus(out objStatus))
				{
					strError = Resources.GetString("Error2");
					return false;
				}

                // The status is masked with the running flag, so any other bits set alongside it
                // do not affect the decision.
                if ((objStatus.nIncidentStatus & (int)MGlobalStructsLib.COMMIT_FLAG.COMMIT_FLAG_RUNNING) != (int)MGlobalStructsLib.COMMIT_FLAG.COMMIT_FLAG_RUNNING)
                {
                    //                       SiteID, ClientSessionID, TaskID,     strProcessName,  nIncidentNo
                    IServ.DeleteIncident(0,    0,     0,      strProcessName,  (uint)nIncidentNo);
                    return true;
                }
                else
                {
                    return false; 
                }
				
			}
			catch(Exception e)
			{
				strError = e.Message;
                if (Tracer.LogExceptionFalseOnEFAIL(this, e))
                {
                    throw new Exception(e.Message);
                }
                return false;
			}
			finally
			{
                if (IServ != null)
                {
                    if (Marshal.IsComObject(IServ)) Marshal.ReleaseComObject(IServ);
                }
			}
		}

		/// <summary>
		/// Always queries the server by process name and number, even when a context interface is
		/// held. On success it returns a Status that shares this instance's record, so Status time
		/// setters change the same record the Incident properties read. Returns false with a null
		/// objStatus when the server reports nothing.
		/// </summary>
		public bool GetIncidentStatus(out Incident.Status objStatus)
		{
            UServLib.UIServClass IServ = null;
		    objStatus = null;
            if (!EvaluateMethodAvailabilityForContext())
            {
                return false;
            }
            object objIncStatus = null;
			try
			{
				IServ = new UServLib.UIServClass();

                // The detailed status comes back serialized through the ref argument and is
                // deserialized into a new status record below.
                IServ.GetDetailedIncidentStatus(0, 0, 0, strProcessName, (uint)nIncidentNo, ref objIncStatus);
                if (objIncStatus == null)
                {
                    return false;
                }
                else
                {
                    MGlobalStructsLib.MCUIncidentStatusClass incStatus = new MGlobalStructsLib.MCUIncidentStatusClass();
                    incStatus.DeSerialize(objIncStatus);
                    objStatus = new Incident.Status(incStatus, m_objIncident);
                }
				return true;
			}
			catch(Exception e)
			{
                if (Tracer.LogExceptionFalseOnEFAIL(this, e))
                {
                    // The original exception object is rethrown here, unlike LoadIncident, which
                    // wraps the message.
                    throw e;
                }
                return false;
			}
			finally
			{
                if (IServ != null)
                {
                    if (Marshal.IsComObject(IServ)) Marshal.ReleaseComObject(IServ);
                }
			}
		}

        /// <summary>
        /// Builds a new record field by field from the live interface, so m_objIRInfo must already
        /// be set. Each value is unboxed to the exact type the field expects. If, for example, the
        /// elapsed time came back as an int, the double unbox would throw: the string fields before
        /// it stay set, the later ones keep their defaults, and the exception is only logged.
        /// </summary>
        internal void InitPropsFromUServIncObj()
        {
            object objVal = null;
            try
            {
                m_objIncident = new MGlobalStructsLib.MCUIncidentClass();
                // objVal is reused for every property; each call overwrites it before the cast
                // reads it.
                m_objIRInfo.GetIncidentProperty(UServLib.IncidentProperties.IP_DESCRIPTION, ref objVal);
                m_objIncident.tbstrDescription = (string)objVal;
                m_objIRInfo.GetIncidentProperty(UServLib.IncidentProperties.IP_HELPURL, ref objVal);
                m_objIncident.tbstrHelpURL = (string)objVal;
                m_objIRInfo.GetIncidentProperty(UServLib.IncidentProperties.IP_OWNERNAME, ref objVal);
                m_objIncident.tbstrInitiator = (string)objVal;
                m_objIRInfo.GetIncidentProperty(UServLib.IncidentProperties.IP_PARENTTASKID, ref objVal);
                m_objIncident.tbstrParentTaskID = (string)objVal;
                m_objIRInfo.GetIncidentProperty(UServLib.IncidentProperties.IP_PROCESSNAME, ref objVal);
                m_objIncident.tbstrProcessName = (string)objVal;
                m_objIRInfo.GetIncidentProperty(UServLib.IncidentProperties.IP_ELAPSEDTIME, ref objVal);
                m_objIncident.tdElapsedTime = (double)objVal;
                m_objIRInfo.GetIncidentProperty(UServLib.IncidentProperties.IP_ENDTIME, ref objVal);
                m_objIncident.tdEndTime = (double)objVal;
                m_objIRInfo.GetIncidentProperty(UServLib.IncidentProperties.IP_STARTTIME, ref objVal);
                m_objIncident.tdStartTime = (double)objVal;
                m_objIRInfo.GetIncidentProperty(UServLib.IncidentProperties.IP_TIMELIMIT, ref objVal);
                m_objIncident.tdTimeLimit = (double)objVal;
                m_objIRInfo.GetIncidentProperty(UServLib.IncidentProperties.IP_INCIDENTNUMBER, ref objVal);
                m_objIncident.tdwIncident = (uint)objVal;
                m_objIRInfo.GetIncidentProperty(UServLib.IncidentProperties.IP_VERSION, ref objVal);
                m_objIncident.tdwProcessVersion = (uint)objVal;
                m_objIRInfo.GetIncidentProperty(UServLib.IncidentProperties.IP_STATUS, ref objVal);
                m_objIncident.tdwStatus = (uint)objVal; 
            }
            catch (Exception ex)
            {
                Tracer.LogExceptionFalseOnEFAIL(this, ex);
            }
        }

        /// <summary>
        /// Fetches the incident interface from the server only when none is held, writing it
        /// straight into the field through the ref argument. It returns true both when an interface
        /// was already present and after a successful fetch, and false when the fetch throws.
        /// Callers mostly ignore the result and test the field afterwards.
        /// </summary>
        internal bool GetIncidentInterface()
        {
            UServLib.UIServClass IServ = null;
            try
            {
                if (m_objIRInfo == null)
                {
                    IServ = new UServLib.UIServClass();
                    // The first two arguments are zeros, and the incident is identified by the
                    // record's process name and number.
                    IServ.GetIncidentInterface(0, 0, strProcessName, (uint)nIncidentNo, ref m_objIRInfo);
                }
                return true;
            }
            catch (Exception e)
            {
                Tracer.LogExceptionFalseOnEFAIL(this, e);
                return false;
            }
            finally
            {
                if (IServ != null)
                {
                    if (Marshal.IsComObject(IServ)) Marshal.ReleaseComObject(IServ);
                }
            }
        }

		/// <summary>
		/// Reads a variable through the live interface, fetching that interface first if needed.
		/// When no interface can be obtained, it returns false with an empty strError. The -1
		/// passed to GetVarValue is used unchanged by every variable reader here.
		/// </summary>
		public bool GetVariableValue(string strVariableName, out object objRetValue, out string strError)
		{
			objRetValue = null;
			strError = "";
            if (!EvaluateMethodAvailabilityForContext())
            {
                strError = Resources.GetString("IDS_FUNC_NOTAVAILABLE");
                return false;
            }
			try
			{
                // The result is ignored; the null test on the field right after decides whether to
                // continue.
                GetIncidentInterface();
                if (m_objIRInfo == null)
                {
                    return false; 
                }
                m_objIRInfo.GetVarValue(strVariableName, -1, ref objRetValue);
				return true;
			}
			catch(Exception e)
			{ 
				strError = e.Message;
                if (Tracer.LogExceptionFalseOnEFAIL(this, e))
                {
                    throw new Exception(e.Message);
                }
                return false;
			}	
		}

		/// <summary>
		/// Returns all values of a variable as an object array. If the interface returns any other
		/// array type, the cast throws and the exception goes through the catch like any interface
		/// failure.
		/// </summary>
		public bool GetVariableValues(string strVariableName, out object[] objArrRetValues, out string strError)
		{
			objArrRetValues = null;
			strError = "";
            if (!EvaluateMethodAvailabilityForContext())
            {
                strError = Resources.GetString("IDS_FUNC_NOTAVAILABLE");
                return false;
            }
			try
			{
				
                object objRetValue = null;
                GetIncidentInterface();
                if (m_objIRInfo == null)
                {
                    return false;
                }
                m_objIRInfo.GetVarValues(strVariableName, -1, ref objRetValue);
                objArrRetValues = (object[])objRetValue; 
                return true; 
            }
            catch (Exception e)
            {
                strError = e.Message;
                if (Tracer.LogExceptionFalseOnEFAIL(this, e))
                {
                    throw e;
                }
                return false;
            }
        }

		/// <summary>
		/// Reads one element by index. Unlike GetVariableValue, failures report the Error1 resource
		/// text rather than the exception message.
		/// </summary>
		public bool GetVariableValueAtIndex(string strVariableName, int index,out object objRetValue, out string strError)
		{
			objRetValue = null;
			strError = "";
            if (!EvaluateMethodAvailabilityForContext())
            {
                strError = Resources.GetString("IDS_FUNC_NOTAVAILABLE");
                return false;
            }
			try
			{
                GetIncidentInterface();
                if (m_objIRInfo == null)
                {
                    return false;
                }
                m_objIRInfo.GetVarValueAtIdx(strVariableName, -1, index, ref objRetValue);
                return true;  
            }
            catch (Exception e)
            {
                strError = Resources.GetString("Error1");
                if (Tracer.LogExceptionFalseOnEFAIL(this, e))
                {
                    throw e;
                }
                return false;
            }

			
		}
		 
		/// <summary>
		/// Writes a single variable value through the live interface. On failure strError is the
		/// Error1 resource text, and the logger decides whether the exception is rethrown.
		/// </summary>
		public bool SetVariableValue(string strVariableName, object objVariableValue, out string strError)
		{
			strError = "";
            if (!EvaluateMethodAvailabilityForContext())
            {
                strError = Resources.GetString("IDS_FUNC_NOTAVAILABLE");
                return false;
            }
			try
            {
                GetIncidentInterface();
                if (m_objIRInfo == null)
                {
                    return false;
                }
                m_objIRInfo.SetVarValue(strVariableName, objVariableValue);
                return true;
            }
            catch (Exception e)
            {
                strError = Resources.GetString("Error1");
                if (Tracer.LogExceptionFalseOnEFAIL(this, e))
                {
                    throw e;
                }
                return false;
            }
		}

		/// <summary>
		/// Writes a whole array of values for one variable through the live interface; the array is
		/// passed to SetVarValues as given.
		/// </summary>
		public bool SetVariableValues(string strVariableName, object[] objArrVariableValue, out string strError)
		{
			strError = "";
            if (!EvaluateMethodAvailabilityForContext())
            {
                strError = Resources.GetString("IDS_FUNC_NOTAVAILABLE");
                return false;
            }
			try
            {
                GetIncidentInterface();
                if (m_objIRInfo == null)
                {
                    return false;
                }
                m_objIRInfo.SetVarValues(strVariableName, objArrVariableValue);
                return true; 
            }
            catch (Exception e)
            {
                strError = Resources.GetString("Error1");
                if (Tracer.LogExceptionFalseOnEFAIL(this, e))
                {
                    throw e;
                }
                return false;
            }
		}

        /// <summary>
        /// Writes one element by index through the live interface, after the same availability and
        /// interface checks as the other setters.
        /// </summary>
        public bool SetVariableValueAtIndex(string strVariableName, object objVariableValue, int index, out string strError)
        {
            strError = "";
            if (!EvaluateMethodAvailabilityForContext())
            {
                strError = Resources.GetString("IDS_FUNC_NOTAVAILABLE");
                return false;
            }
            try
            {
                GetIncidentInterface();
                if (m_objIRInfo == null)
                {
                    return false;
                }
                // The interface takes the index before the value, the reverse of this method's
                // parameter order.
                m_objIRInfo.SetVarValueAtIdx(strVariableName, index, objVariableValue);
                return true;
            }
            catch (Exception e)
            {
                strError = Resources.GetString("Error1");
                if (Tracer.LogExceptionFalseOnEFAIL(this, e))
                {
                    throw e;
                }
                return false;
            }
        }

		/// <summary>
		/// Asks the live interface to persist variable changes. There is no null test after
		/// GetIncidentInterface, so a missing interface surfaces as an exception, and the logger
		/// then chooses between rethrowing and returning false.
		/// </summary>
		public bool SaveVariables()
		{
            if (!EvaluateMethodAvailabilityForContext())
            {
                return false;
            }
			try
			{
                GetIncidentInterface();

                m_objIRInfo.SaveVariables();
                return true;
            }
            catch (Exception e)
            {
                if (Tracer.LogExceptionFalseOnEFAIL(this, e))
                {
                    throw e;
                }
                return false;
            }
		}

		/// <summary>
		/// Asks the live interface to reload variables, with the same lazy fetch and exception
		/// handling as SaveVariables.
		/// </summary>
		public bool ReloadVariables()
		{
            if (!EvaluateMethodAvailabilityForContext())
            {
                return false;
            }
			try
			{
                GetIncidentInterface();

                m_objIRInfo.ReloadVariables();
                return true;  
			}
			catch(Exception e)
			{
                if (Tracer.LogExceptionFalseOnEFAIL(this, e))
                {
                    throw e;
                }
                return false;
			}
		}

		/// <summary>
		/// A null label returns false without fetching the interface or activating anything.
		/// </summary>
		public bool DirectActivateStep(string strStepLabel)
		{
            if (!EvaluateMethodAvailabilityForContext())
            {
                return false;
            }
			try
			{
                if (strStepLabel != null)
                {
                    GetIncidentInterface();
                    m_objIRInfo.DirectActivateStep(strStepLabel);
                    return true;
                }
                return false;
			}
			catch(Exception e)
			{
                if (Tracer.LogExceptionFalseOnEFAIL(this, e))
                {
                    throw e;
                }
                return false;
			}
			
		}

        /// <summary>
        /// Activates a step after a given task without evaluating activation condition tables. The
        /// availability check runs inside ActivateStepAfterTask under that name, so this method is
        /// allowed wherever ActivateStepAfterTask is.
        /// </summary>
        public bool DirectActivateStepEx(ref Task objPrevTask, string strStepLabel)
        {
            return ActivateStepAfterTask(ref objPrevTask, strStepLabel, false);
        }

        /// <summary>
        /// Both the context interface and the task's engine object must exist, and a missing one
        /// throws instead of returning false. The method first tries DirectActivateStep2 with the
        /// previous task. On any failure it retries with plain DirectActivateStep, which drops the
        /// previous task and the evaluation flag, and if that also fails it throws with the second
        /// failure as the inner exception.
        /// </summary>
        public bool ActivateStepAfterTask(ref Task objTask, string strStepLabel, bool bEvaluateActConditionTbls)
        {
            if (!EvaluateMethodAvailabilityForContext())
            {
                return false;
            }
            
            bool bRetValue = false;
            if (m_objIRInfo == null || objTask.m_objWfInc == null)
            {
                throw new Exception("One of the objects are not initialized via Context");
            }
            try
            {
                m_objIRInfo.DirectActivateStep2(objTask.m_objWfInc, strStepLabel, bEvaluateActConditionTbls);
                bRetValue = true; 
            }
            catch (Exception)
            {
                try
                {
                    m_objIRInfo.DirectActivateStep(strStepLabel);
                    bRetValue = true; 
                }
                catch (Exception ex2)
                {
                    throw new Exception("In-Context Step Activation Failed", ex2);
                }
            }
            // Whenever execution reaches this point, one of the two activation calls succeeded, so
            // the value is true.
            return bRetValue; 
        }

		/// <summary>
		/// Lists variable names from the latest map record for the process, not from the incident's
		/// own version. The GLOBALDATA property is loaded into a variable set and its names are
		/// walked in order. Returns null when the call is refused and an empty array when no names
		/// are found; a failure while loading propagates after the finally block releases both COM
		/// objects.
		/// </summary>
		public string[] GetVariableNames()
		{
            if (!EvaluateMethodAvailabilityForContext())
            {
                return null;
            }
            ArrayList vars = new ArrayList();
            OENGINELib.ProcessdbClass objProcessdb = new OENGINELib.ProcessdbClass();
            OENGINELib.WfVarsClass objWfVars = null;
            try
            {
                objProcessdb.LoadLatestMapRecord(strProcessName, true);
                object objGLOBALDATA = null;
                objProcessdb.GetProperty("GLOBALDATA", ref objGLOBALDATA);
                objWfVars = new OENGINELib.WfVarsClass();
                objWfVars.LoadVarsFromVariant(objGLOBALDATA);
                int nIdx = 0;
                string strVarName = null;
                try
                {
                    while (true)
                    {
                        // The walk stops when GetNextVariableName leaves nIdx unchanged; any
                        // advance means strVarName holds a new name to add.
                        int nTemp = nIdx;
                        objWfVars.GetNextVariableName(ref nIdx, ref strVarName);
                        if (nIdx == nTemp)
                        {
                            break;
                        }
                        vars.Add(strVarName);
                    }
                }
                catch (Exception)
                { }
            }
            finally
            {
                if (Marshal.IsComObject(objProcessdb)) Marshal.ReleaseComObject(objProcessdb);
                if (objWfVars != null)
                    if (Marshal.IsComObject(objWfVars)) Marshal.ReleaseComObject(objWfVars);
            }
            return  (string[])vars.ToArray(typeof(string));
        }

        /// <summary>
        /// Reports the status of one step, through the live interface when one is held and
        /// otherwise through an engine incident found by process name and number. The two APIs take
        /// the label in different argument positions. Any exception returns false, and nStepStatus
        /// is set to 0 before any call.
        /// </summary>
        public bool GetStepStatus(string strStepLabel, out  int nStepStatus)
        {
            nStepStatus = 0;
            if (!EvaluateMethodAvailabilityForContext())
            {
                return false;
            }
            int nFlags;
            OENGINELib.IncidentClass objIn = null;
            try
            {
                if (m_objIRInfo != null) {
                    nFlags = 0; 
                    m_objIRInfo.GetStepStatus("", strStepLabel, ref nStepStatus, ref nFlags);
                    // Only a running step whose flags include the condition-false bit is remapped;
                    // other flag bits are ignored by the mask.
                    if (nStepStatus == (int)UServLib.WFSTEP_STATUS.WF_RUNNING_STEP && (nFlags & (int)UServLib.StepStatusFlags.STEP_STATUS_COND_FALSE) == (int)UServLib.StepStatusFlags.STEP_STATUS_COND_FALSE)
                    {
                        nStepStatus = (int)UServLib.WFSTEP_STATUS.WF_ACT_COND_FALSE; 
                    }
                    return true;
                }
                objIn = new OENGINELib.IncidentClass();
                // This engine lookup uses the same name and number as the server-backed methods,
                // and the finally block releases the engine object.
                objIn.FindIncident(strProcessName, nIncidentNo, false);
                nFlags = 0;
                objIn.GetStepStatus(strStepLabel, "", ref nStepStatus, ref nFlags);
                if (nStepStatus == (int)UServLib.WFSTEP_STATUS.WF_RUNNING_STEP && (nFlags & (int)UServLib.StepStatusFlags.STEP_STATUS_COND_FALSE) == (int)UServLib.StepStatusFlags.STEP_STATUS_COND_FALSE)
                {
                    nStepStatus = (int)UServLib.WFSTEP_STATUS.WF_ACT_COND_FALSE; 
                }
                return true; 
            }
			catch(Exception)
			{}
            finally
            {
                if (objIn != null)
                    if (Marshal.IsComObject(objIn)) Marshal.ReleaseComObject(objIn);
            }
			return false;
        }

        /// <summary>
        /// Returns the step labels for this incident's process name and version, unlike
        /// GetVariableNames, which uses the latest map. Failures are not caught here and propagate
        /// to the caller. The final ToArray throws if any returned label is not a string.
        /// </summary>
        public string[] GetProcessStepLabels()
        {
            if (!EvaluateMethodAvailabilityForContext())
            {
                return null;
            }
            ArrayList arrStepLabels = new ArrayList();
            OENGINELib.StepdbClass objStepdb = new OENGINELib.StepdbClass();
            object pArrayOfLabelStrings = null;

            objStepdb.GetStepLabels(strProcessName, nVersion, ref pArrayOfLabelStrings);
            Array labelsArray = ((Array)pArrayOfLabelStrings);
            for (int i = 0; i < labelsArray.Length; i++)
            {
                arrStepLabels.Add(labelsArray.GetValue(i));
            }
            if (Marshal.IsComObject(objStepdb)) Marshal.ReleaseComObject(objStepdb);
            return (string[])arrStepLabels.ToArray(typeof(string));
        }

        /// <summary>
        /// Rebuilds an event context for an existing incident. It finds the engine incident, tags
        /// it with the event type, wraps it in incident info and feeds that to a new Incident. When
        /// a task id is given, it also tags the task, sets it as the incident's context task,
        /// records evaluation info and wraps it in a new Task. It returns true even if
        /// InitFromUserv_Internal returned false, and strProcess and nIncident are never assigned.
        /// </summary>
        public static bool ReCreateEngineContext(ref string strProcess, ref int nIncident, string strTaskId, int nEventType, out Incident objIncident, out Task objTask)
        {
            objIncident = null;
            objTask = null;
            OENGINELib.IncidentClass objIOEInc = new OENGINELib.IncidentClass();
            DateTime dt = DateTime.Now;
            // Subtracts the millisecond component, so 12:00:05.734 becomes 12:00:05; any ticks
            // finer than a millisecond are kept.
            dt = dt.AddMilliseconds(-dt.Millisecond);
            UServLib.WFSIncidentClass objWFSIncInfo = new UServLib.WFSIncidentClass(); 
            try
            {
                objIOEInc.FindIncident(strProcess, nIncident, false);
                objIOEInc.EventForContext = nEventType;
                objWFSIncInfo.InitFromEngineIncident(0, (UServLib.IIncident)objIOEInc);
                objIncident = new Incident();
                // The returned bool is not checked, so objIncident is handed back even if its
                // record could not be loaded.
                objIncident.InitFromUserv_Internal(objWFSIncInfo);
            }
            catch (Exception ex)
            {
                // objIncident may still be null here when the failure happened before it was
                // constructed.
                if (Tracer.LogExceptionFalseOnEFAIL(objIncident, ex))
                {
                    throw ex;
                }
                if (objIOEInc != null)
                {
                    if (Marshal.IsComObject(objIOEInc)) Marshal.ReleaseComObject(objIOEInc);
                }
                return false;
            }
            UServLib.WFSIncInfoClass objWFSInfo;
            OENGINELib.TaskClass objIOETask = null;
            // A null or empty task id skips the task part entirely and leaves objTask null.
            if (strTaskId != null && strTaskId.Length > 0 && objIOEInc != null)
            {
                objWFSInfo = new UServLib.WFSIncInfoClass();
                try
                {
                    objIOETask = (OENGINELib.TaskClass)objIOEInc.GetTask(strTaskId, false);
                    objIOETask.EventForContext = nEventType;
                    // The task becomes the incident's context task before its evaluation info and
                    // wrapper are built.
                    objIOEInc.TaskForContext = objIOETask;
                    objIOETask.SetEvalInfoForEvent(nEventType, dt, null); 
                    objWFSInfo.InitFromEngineTask((UServLib.ITask)objIOETask, (UServLib.IIncident)objIOEInc);
                    objTask = new Task();
                    objTask.InitFromUserv_Internal(objWFSInfo);
                }
                catch (Exception ex)
                {
                    if (Tracer.LogExceptionFalseOnEFAIL(objIncident, ex))
                    {
                        throw ex;
                    }
                    if (objIOEInc != null)
                    {
                        if (Marshal.IsComObject(objIOEInc)) Marshal.ReleaseComObject(objIOEInc);
                    }
                    if (objIOETask != null)
                    {
                        if (Marshal.IsComObject(objIOETask)) Marshal.ReleaseComObject(objIOETask);
                    }
                    return false;
                }
                // Only the engine task wrapper is released here; objTask keeps whatever reference
                // InitFromUserv_Internal stored.
                if (objIOETask != null)
                {
                    if (Marshal.IsComObject(objIOETask)) Marshal.ReleaseComObject(objIOETask);
                }

            }
            if (objIOEInc != null)
            {
                if (Marshal.IsComObject(objIOEInc)) Marshal.ReleaseComObject(objIOEInc);
            }
            return true;
        }

        #region Undocumented Function 

        /// <summary>
        /// Works only with a live context interface, passing the task's engine object together with
        /// the recipient type and user; it returns false otherwise. No availability check is made,
        /// and the ref parameters are not changed.
        /// </summary>
        public bool ActivateStepWithRecipient(ref Task StepTask, ref int nUserType, ref String strUser)
        {
            if (m_objIRInfo != null)
            {
                m_objIRInfo.ActivateStepWithRecipient(StepTask.m_objWfInc, nUserType, strUser);
                return true;
            }
            return false;
        }
        #endregion

        #region UMisc APIs
        /// <summary>
        /// Sends blobTrn to UMisc together with the current event. It uses the incident-level call
        /// when objTask is null and the task-level call otherwise. The reply then replaces blobTrn.
        /// A live context interface is required, because the event number and incident argument
        /// come from it.
        /// </summary>
        public bool CallDotNetCode(Task objTask, ref byte[] blobTrn)
        {
            UMSERVLib.UMiscServClass UMisc = new UMSERVLib.UMiscServClass();
            object objDotNetRet = null;
            if (objTask == null)
            {
                     //int nSiteID, int nCltSessionID, unsigned int i_nEvent, IRIncidentInfo* i_pIRInc, SAFEARRAY** i_pData, SAFEARRAY** o_ppReply);
                UMisc.CallDotNetCodeForIncidentET(0, 0, (uint)m_objIRInfo.EventForContext, (UMSERVLib.IRIncidentInfo)m_objIRInfo, blobTrn, ref objDotNetRet);
            }
            else
            {
                //                                      int nSiteID, int nCltSessionID, unsigned int i_nEvent, ITask* i_pTaskInfo, IRIncidentInfo* i_pIRInc, SAFEARRAY** i_pData, SAFEARRAY** o_ppReply);
                UMisc.CallDotNetCodeForTaskET(0, 0, (uint)m_objIRInfo.EventForContext, (UMSERVLib.ITaskInfo)objTask.m_objWfInc, (UMSERVLib.IRIncidentInfo)m_objIRInfo, blobTrn, ref objDotNetRet);
            }
            // The reply is unboxed as a byte array, so a null reply leaves blobTrn null.
            blobTrn = (byte[])objDotNetRet;
            if (Marshal.IsComObject(UMisc)) Marshal.ReleaseComObject(UMisc);
            return true;
        }

        /// <summary>
        /// Same exchange as CallDotNetCode, always at incident level, with blobTrn replaced by the
        /// reply.
        /// </summary>
        public bool CallWebService(ref byte[] blobTrn)
        {
            UMSERVLib.UMiscServClass UMisc = new UMSERVLib.UMiscServClass();
            object objDotNetRet = null;

            //                                      int nSiteID, int nCltSessionID, unsigned int i_nEvent, IRIncidentInfo* i_pIRInc, SAFEARRAY** i_pData, SAFEARRAY** o_ppReply);
            UMisc.CallWebServiceForIncidentET(0, 0, (uint)m_objIRInfo.EventForContext, (UMSERVLib.IRIncidentInfo)m_objIRInfo, blobTrn, ref objDotNetRet);
            blobTrn = (byte[])objDotNetRet;
            if (Marshal.IsComObject(UMisc)) Marshal.ReleaseComObject(UMisc);
            return true; 
        }
        #endregion
        #region Status Section
        /* Status Class*/

        [Guid("66DB6771-E403-4faf-A904-2D7E3557D8A9")]
        [ClassInterface(ClassInterfaceType.None)]
        public class Status:MarshalByRefObject, IStatus
        {
            /// <summary>
            /// This is the same record object as the creating Incident's, so setting a time here
            /// changes what that Incident sees.
            /// </summary>
            private MGlobalStructsLib.MCUIncidentClass m_objIncident;
            private MGlobalStructsLib.MCUIncidentStatusClass m_objIncStatus;
            /// <summary>
            /// Stays null when the server reports no tasks, rather than becoming an empty array.
            /// </summary>
            private Incident.Status.StepStatus[] m_TaskStatuses;

            public int nIncidentStatus
            {
                // Same uint-to-int round trip as the Incident number properties; DeleteIncident
                // tests the running flag on this value.
                get { return (int)m_objIncStatus.tdwIncidentStatus; }
                set { m_objIncStatus.tdwIncidentStatus = (uint)value; }
            }
            public double dStartTime
            {
                get { return m_objIncident.tdStartTime; }
                set { m_objIncident.tdStartTime = value; }
            }
            public double dCompleteTime
            {
                get { return m_objIncident.tdEndTime; }
                set { m_objIncident.tdEndTime = value; }
            }
            public double dLateTime	
            {
                get { return m_objIncident.tdTimeLimit; }
                set { m_objIncident.tdTimeLimit = value; }
            }

            public Incident.Status.StepStatus[] TaskStatuses
            {
                get { return m_TaskStatuses; }
                set { m_TaskStatuses = value; }
            }

            /// <summary>
            /// Leaves both records null, so only GetGraphicalStatus, which reads no fields, is
            /// usable on such an instance.
            /// </summary>
            public Status()
            {
                 m_objIncident = null; 
            }

            /// <summary>
            /// Releases the wrappers of both held records when it runs. The incident record is the
            /// one shared with the creating Incident.
            /// </summary>
            protected void Finalize()
            {
                if (m_objIncident != null)
                {
                    if (Marshal.IsComObject(m_objIncident)) Marshal.ReleaseComObject(m_objIncident);
                }
                if (m_objIncStatus != null)
                {
                    if (Marshal.IsComObject(m_objIncStatus)) Marshal.ReleaseComObject(m_objIncStatus);
                }
            }

            
            /// <summary>
            /// Keeps both records as given and builds one StepStatus per task in the status
            /// record's task collection, in index order. The collection is reached by casting
            /// tIMUTasksRes to IMUTasksRes for each call.
            /// </summary>
            public Status(MGlobalStructsLib.MCUIncidentStatusClass objIncSts, MGlobalStructsLib.MCUIncidentClass objInc)
            {
                MGlobalStructsLib.MUTasksResClass pUMTRes = null;
                try
                {
                m_objIncStatus = objIncSts;
                m_objIncident = objInc;
                pUMTRes = new MGlobalStructsLib.MUTasksResClass();
                int nTaskCount = ((MGlobalStructsLib.IMUTasksRes)objIncSts.tIMUTasksRes).GetTaskCount();
                    // A count of zero leaves TaskStatuses null.
                    if (nTaskCount > 0)
                    {
                        m_TaskStatuses = new Incident.Status.StepStatus[nTaskCount]; 
                        for (int i = 0; i < nTaskCount; i++)
                        {
                            MGlobalStructsLib.MUTaskClass pUMTask = (MGlobalStructsLib.MUTaskClass)((MGlobalStructsLib.IMUTasksRes)objIncSts.tIMUTasksRes).GetTaskAt(i);
                            StepStatus objStepStatus = new StepStatus(pUMTask);
                            // The property getter returns the same array just allocated, so this
                            // fills m_TaskStatuses.
                            TaskStatuses[i] = objStepStatus; 
                        }
                    }
                }
                catch
                {
                    throw;
                }
                finally
                {
                    if (pUMTRes != null)
                    {
                        if (Marshal.IsComObject(pUMTRes)) Marshal.ReleaseComObject(pUMTRes);
                    }
                }
            }

            #region API GetGraphicalStatus

            /// <summary>
            /// Ignores this instance's records and asks a new status object for image data by the
            /// given name, number and version. It returns true with the bytes when data comes back,
            /// and false with null otherwise.
            /// </summary>
            public bool GetGraphicalStatus(string strProcessName, int nIncidentNo, int nVersion, out byte[] bytesGif)
            {
                bytesGif = null; 

                try
                {
                    object bytesData;
                    MGlobalStructsLib.MCUIncidentStatusClass objIncSts = new MGlobalStructsLib.MCUIncidentStatusClass();
                    bytesData = objIncSts.GetGraphicalIncStatus(strProcessName, nIncidentNo, nVersion);
                    if (bytesData != null)
                    {
                        bytesGif = (byte[])bytesData;
                        return true;
                    }
                    bytesGif = null;
                    return false;
                }
                catch (Exception e)
                {
                      if (Tracer.LogExceptionFalseOnEFAIL(this, e))
                       {
                        throw e;
                       }
                      return false; 
                }
            }
            #endregion

            #region StepStatus
            [Guid("E0288B21-0A0D-4df8-B437-8EF05B8233A8")]
            [ClassInterface(ClassInterfaceType.None)]
            public class StepStatus : MarshalByRefObject, IStepStatus
            {
                /// <summary>
                /// One task entry from the status record; every property reads or writes it
                /// directly.
                /// </summary>
                private MGlobalStructsLib.MUTaskClass m_objTask;
                public string strStepName
                {
                    get { return m_objTask.tbstrStepLabel; }
                    set { m_objTask.tbstrStepLabel = value; }
                }
                public int nStepType
                {
                    get { return (int)m_objTask.tdwStepType; }
                    set { m_objTask.tdwStepType = (uint)value; }
                }
                public string strStepRecipient
                {
                    get
                    {
                        // Tasks out for processing report their recipient, and all others report
                        // the assigned user. The setter always writes the recipient, so on a task
                        // that is not out for processing a newly set value is not what the getter
                        // returns.
                        if (m_objTask.tdwStatus == (int)MGlobalStructsLib.TaskStatus.TASK_STATUS_OUT_FOR_PROC)
                        {
                            return m_objTask.tbstrRecipient;
                        }
                        else
                        {
                            return m_objTask.tbstrAssignedToUser;
                        }
                    }
                    set { m_objTask.tbstrRecipient = value; }
                }
                public int nStepStatus
                {
                    get { return (int)m_objTask.tdwStatus; }
                    set { m_objTask.tdwStatus = (uint)value; }
                }
                public int nStepSubStatus
                {
                    // The raw sub-status is translated before it is returned. A returned task
                    // yields the complete-returned value. A complete task yields void for void,
                    // none for none, 0 for the complete sub-status, and the complete value for any
                    // other sub-status. Every other task status returns the raw sub-status.
                    get
                    {
                        if (m_objTask.tdwStatus == (uint)MGlobalStructsLib.TaskStatus.TASK_STATUS_RETURNED)
                        {
                            return TaskSubStatuses.TASK_STATUS_COMPLETE_RETURNED;
                        }
                        else if (m_objTask.tdwStatus == (uint)MGlobalStructsLib.TaskStatus.TASK_STATUS_COMPLETE && m_objTask.tdwSubStatus == (uint)MGlobalStructsLib.TaskSubStatus.EIF_TASK_STATUS_VOID)
                        {
                            return (int)MGlobalStructsLib.TaskSubStatus.EIF_TASK_STATUS_VOID;
                        }
                        else if (m_objTask.tdwStatus == (uint)MGlobalStructsLib.TaskStatus.TASK_STATUS_COMPLETE && m_objTask.tdwSubStatus == (uint)MGlobalStructsLib.TaskSubStatus.EIF_TASK_STATUS_COMPLETE_NONE)
                        {
                            return (int)MGlobalStructsLib.TaskSubStatus.EIF_TASK_STATUS_COMPLETE_NONE;
                        }
                        else if (m_objTask.tdwStatus == (uint)MGlobalStructsLib.TaskStatus.TASK_STATUS_COMPLETE && m_objTask.tdwSubStatus != (uint)MGlobalStructsLib.TaskSubStatus.EIF_TASK_STATUS_COMPLETE)
                        {
                            return (int)MGlobalStructsLib.TaskSubStatus.EIF_TASK_STATUS_COMPLETE;
                        }
                        else if (m_objTask.tdwStatus == (uint)MGlobalStructsLib.TaskStatus.TASK_STATUS_COMPLETE && m_objTask.tdwSubStatus == (uint)MGlobalStructsLib.TaskSubStatus.EIF_TASK_STATUS_COMPLETE)
                        {
                            return 0;
                        }
                        else
                        {
                            return (int)m_objTask.tdwSubStatus;
                        }
                    }
                    // The setter stores the raw value, so setting the complete sub-status on a
                    // complete task reads back as 0.
                    set { m_objTask.tdwSubStatus = (uint)value; }
                }
                public int nStepProperties
                {
                    get { return (int)m_objTask.tdwStepProps; }
                    set { m_objTask.tdwStepProps = (uint)value; }
                }
                public double dtStartTime
                {
                    get { return m_objTask.tdStartTime; }
                    set { m_objTask.tdStartTime = value; }
                }
                public double dtEndTime
                {
                    get { return m_objTask.tdCompleteTime; }
                    set { m_objTask.tdCompleteTime = value; }
                }
                 /// <summary>
                 /// Keeps the given task object itself rather than copying it; the Finalize below
                 /// releases that object.
                 /// </summary>
                 public StepStatus(MGlobalStructsLib.MUTaskClass objTask)
                 {
                     m_objTask = objTask;
                 }
                 protected void Finalize()
                 {
                     if (m_objTask != null)
                     {
                         if (Marshal.IsComObject(m_objTask)) Marshal.ReleaseComObject(m_objTask);
                     }
                 }
               
            }//end class StepStatus
            #endregion //StepStatus

        }//end class Status
        #endregion
    }//end class Incident
    #endregion
}//end namespace
