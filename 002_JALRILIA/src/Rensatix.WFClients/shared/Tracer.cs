/*
 * Writes timestamped, caller-tagged messages to System.Diagnostics.Trace, gated by message level
 * through the static TraceSwitch "RensatixSwitch", and can add reflective dumps of objects'
 * fields. Both Trace overloads build a header with getStackInfo. The second one appends a
 * DumpObject rendering of each extra argument, and both hand the text to writeToLevel, which
 * checks the switch flag for the level. Dump and DumpType recurse through instance fields and
 * array elements, sharing a visited list so each object's fields print once.
 * LogExceptionFalseOnEFAIL logs an exception and tells callers whether to rethrow it. Both Trace
 * overloads swallow their own exceptions and return false instead.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace Rensatix {
    public class Tracer {

        /// <summary>
        /// Its level comes from application configuration under this name; a TraceSwitch with no
        /// configured value is Off, so then only Level.Always messages are written.
        /// </summary>
        private static TraceSwitch traceSwitch = new TraceSwitch("RensatixSwitch", "For different trace log levels");

        /// <summary>
        /// writeToLevel matches these values by name in its switch, not by number, so they do not
        /// line up with TraceLevel's numbering (where Error is 1); Always skips the switch test
        /// entirely.
        /// </summary>
        public enum Level {
            Error = 0,
            Warning = 1,
            Info = 2,
            Verbose = 3,
            Always = 4
        }


        public Tracer() { }

        public static bool Trace(object sender, string msg, Level level = Level.Always) {
            try {
                // A null sender is replaced with the current AppDomain so getStackInfo can still
                // read a type and module from it.
                if (sender == null) {
                    sender = AppDomain.CurrentDomain;
                }
                // The trailing "\n" plus WriteLine's own line end leaves a blank line after each
                // entry.
                msg = getStackInfo(sender) + msg + "\n";

                writeToLevel(sender, msg, level);
            } catch {
                return false;
            }

            return true;
        }

        /// <summary>
        /// depth limits how many field levels DumpObject prints, and -1 means no limit. A null
        /// element in things makes GetType throw, so the whole call returns false and nothing at
        /// all is written.
        /// </summary>
        public static bool Trace(object sender, string msg, Level level, int depth, params object[] things) {
            try {
                if (sender == null) {
                    sender = AppDomain.CurrentDomain;
                }
                System.Text.StringBuilder output = new System.Text.StringBuilder();
                output.Append(getStackInfo(sender) + msg + "\n");

                //actually log something if we have it
                for (int i = 0; i < things.Length; i++) {
                    System.Text.StringBuilder dumpOutput = new System.Text.StringBuilder("");
                    dumpOutput.Append(DumpObject(things[i], depth));
                    // Exceptions are recognised by the suffix of their type name. For them the
                    // current thread's stack is appended, which is the logging call's own stack,
                    // not where the exception was thrown. GetFileLineNumber gives 0 when no symbol
                    // information is available.
                    if (things[i].GetType().ToString().EndsWith("Exception")) {
                        dumpOutput.Append("Call Stack: \n");
                        System.Diagnostics.StackTrace st = new StackTrace(true);
                        for (int j = 0; j < st.FrameCount; j++) {
                            System.Diagnostics.StackFrame sf = st.GetFrame(j);
                            dumpOutput.Append("\tMethod: " + sf.GetMethod());
                            dumpOutput.Append("\tLine Number: " + sf.GetFileLineNumber() + "\n");
                        }
                    }
                    output.Append(dumpOutput);
                }
                writeToLevel(sender, output.ToString(), level);
            } catch {
                return false;
            }

            return true;
        }

        public static string DumpObject(object obj) {
            return DumpObject(obj, -1);
        }

        /// <summary>
        /// A null object gives "Nothing". Otherwise the root prints at level 0 under the name
        /// "[ObjectToDump]" with a fresh visited list, so cycle tracking starts anew on every call.
        /// </summary>
        public static string DumpObject(object obj, int depth) {
            System.Text.StringBuilder ret = new System.Text.StringBuilder();

            if (obj == null)
                return "Nothing";

            Dump(ret, obj, "[ObjectToDump]", 0, depth, new System.Collections.Generic.List<object>());
            return ret.ToString();
        }

        /// <summary>
        /// Reads an instance field by name, public or not. It returns null both when the runtime
        /// type has no such field and when the field holds null, and throws if obj itself is null.
        /// </summary>
        public static object GetFieldValue(object obj, string fieldName) {
            Type objType = obj.GetType();
            FieldInfo field = objType.GetField(fieldName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (field == null) {
                return null;
            }
            return field.GetValue(obj);
        }

        #region private methods to dump out private/public propteries
        protected static void Dump(System.Text.StringBuilder sb, object obj, string objName, int level, int depth, System.Collections.Generic.List<object> visited) {
            // A null value, including a null field, produces no line at all.
            if (obj == null) return;

            // depth counts printed levels. With depth 2 the root (level 0) and its fields (level
            // 1) print and level 2 stops; depth 0 prints nothing.
            if (depth >= 0)                
                if (level >= depth) return;

            // The prefix draws a tree outline: level 3 yields "|\t|\t+", one bar and tab per
            // ancestor level and a plus before the entry.
            string sp = "";
            for (int i = 0; i < level; i++)
                if (i < level - 1) sp += "|\t";
                else sp += "+";

            Type t = obj.GetType();

            sb.Append(sp + objName + " AS " + t.FullName + " = " + obj.ToString() + "\r\n");

            // Strings and types whose direct base is ValueType are leaves, since their ToString
            // already shows the value. Enums have System.Enum as base, so they fall through and
            // their fields are dumped too.
            if (t.FullName == "System.String") return;
            if (obj.GetType().BaseType == typeof(System.ValueType)) return;
            //an object whose fields were dumped already is not dumped again
            if (visited.Exists(o => object.ReferenceEquals(o, obj))) return;
            visited.Add(obj);
            DumpType(sp, sb, obj, level, t, depth, visited);
        }

        /// <summary>
        /// Dumps the fields reflection returns for these flags, then array elements, each one level
        /// deeper. Private fields declared on base classes are not part of what GetFields returns
        /// here.
        /// </summary>
        protected static void DumpType(string InitialStr, System.Text.StringBuilder sb, object obj, int level, Type t, int depth, System.Collections.Generic.List<object> visited) {
            System.Reflection.FieldInfo[] fi = t.GetFields(
                System.Reflection.BindingFlags.Instance |
                System.Reflection.BindingFlags.Public |
                System.Reflection.BindingFlags.NonPublic);

            //if it is delegate then base 
            //that is base will be system.delegate then return            
            if (typeof(Delegate).IsAssignableFrom(t)) return;

            // GetValue boxes value-type fields, so Dump receives them as objects and prints them
            // as leaves.
            foreach (FieldInfo f in fi) {
                Dump(sb, f.GetValue(obj), f.Name, level + 1, depth, visited);
            }

            // The cast to object[] works only for single-dimension arrays of reference types.
            // Arrays of value types such as int[], and multidimensional arrays, throw here; the
            // catch swallows that and their elements are not listed.
            if (obj is System.Array) {
                try {
                    object[] elements = (object[])obj;
                    for (int j = 0; j < elements.GetLength(0); j++) {
                        Dump(sb, elements[j], "[" + j + "]", level + 1, depth, visited);
                    }
                } catch { }
            }
        }
        #endregion

        #region Trace helpers
        /// <summary>
        /// Level.Error writes when the switch is at Error or higher, Verbose only at Verbose;
        /// WriteLineIf sends the text to every registered trace listener.
        /// </summary>
        private static void writeToLevel(object sender, string text, Level level) {
            switch (level) {
                case Tracer.Level.Warning:
                    System.Diagnostics.Trace.WriteLineIf(traceSwitch.TraceWarning, text);
                    break;
                case Tracer.Level.Error:
                    System.Diagnostics.Trace.WriteLineIf(traceSwitch.TraceError, text);
                    break;
                case Tracer.Level.Info:
                    System.Diagnostics.Trace.WriteLineIf(traceSwitch.TraceInfo, text);
                    break;
                case Tracer.Level.Verbose:
                    System.Diagnostics.Trace.WriteLineIf(traceSwitch.TraceVerbose, text);
                    break;
                case Tracer.Level.Always:
                    System.Diagnostics.Trace.WriteLine(text);
                    break;
            }
        }

        /// <summary>
        /// Produces "[time]\nCaller: " + base directory + friendly name + "\nCallee: " + module
        /// path + "\n" + sender type name + ".Method(): ", where Method is the caller of Trace.
        /// </summary>
        private static string getStackInfo(object sender) {
            StackTrace stk = new StackTrace();
            if (stk.FrameCount <= 0) {
                return string.Empty;
            }
            System.Diagnostics.StackFrame sf = stk.GetFrame(1);

            System.Text.StringBuilder sbStackInfo = new System.Text.StringBuilder("[" + System.DateTime.Now.ToLongTimeString() + "]\n");
            //Get the directory of the calling application
            sbStackInfo.Append("Caller: ");
            sbStackInfo.Append(AppDomain.CurrentDomain.BaseDirectory);
            sbStackInfo.Append(AppDomain.CurrentDomain.FriendlyName + "\n");

            //Get the file name of the dll we are writing 
            sbStackInfo.Append("Callee: ");
            // The "Callee" module is the file defining the sender's type; for a null sender that
            // is the module defining AppDomain.
            sbStackInfo.Append(sender.GetType().Module.FullyQualifiedName + "\n");

            //Get the class and method of the caller            
            sbStackInfo.Append(sender.GetType().FullName);
            // Frame 0 is this method and frame 1 is the Trace overload, so frame 2 is whatever
            // called Trace. For calls made through LogException, that frame is LogException itself
            // rather than the original caller.
            if (stk.FrameCount > 1) {
                sbStackInfo.Append(".");
                sf = stk.GetFrame(2);
                sbStackInfo.Append(sf.GetMethod().Name);
                sbStackInfo.Append("(): ");
            } else {
                sbStackInfo.Append(": ");
            }

            return sbStackInfo.ToString();
        }

        /// <summary>
        /// Returns all error related information
        /// </summary>
        /// <param name="pException"></param>
        /// <returns></returns>
        public static string ErrorMessage(System.Exception pException) {
            // Builds the same text as CErrorLog.buildErrorStringEx plus the direct inner
            // exception's message, without storing or writing it; a null exception returns an
            // empty string.
            string strErrorInfo = "";
            string strMessage = "";
            string strSource = "";
            string strStackTrace = "";
            string strHelpLink = "";
            string strInnerException = "";
            if (pException != null) {
                try {
                    strMessage = "\r\n" + pException.Message;
                } catch {
                }

                try {
                    strSource = "\r\n\t\tSource:" + pException.Source;
                } catch {
                }

                try {
                    strStackTrace = "\r\n\t\tStackTrace:" + pException.StackTrace;
                } catch {
                }
                try {
                    strHelpLink = "\r\n\t\tHelpLink:" + pException.HelpLink;
                } catch {
                }
                try {
                    // A null InnerException throws here and the empty catch leaves this part
                    // blank; an inner exception whose message is empty is also left out.
                    strInnerException = pException.InnerException.Message;
                } catch { }
                strErrorInfo = strMessage + strSource + strStackTrace + strHelpLink;
                if (strInnerException != "") {
                    strErrorInfo += "\r\n\tInnerExceptioMessage:" + strInnerException;
                }
                return strErrorInfo;
            }
            return "";
        }

        /// <summary>
        /// Simply logs an exception out to trace
        /// </summary>
        /// <param name="CallingObject"></param>
        /// <param name="Ex"></param>
        public static void LogException(object CallingObject, System.Exception Ex) {
            // depth -1 dumps the exception's fields without limit, and its type name also triggers
            // the call stack listing; at Error level, output depends on the switch.
            Tracer.Trace(CallingObject, "", Tracer.Level.Error, -1, Ex);
        }

        /// <summary>
        /// Logs the exception and returns FALSE if it is E_FAIL, which is the DotNet version of HRESULT.  typically it will be returned if the user cancels a report
        /// </summary>
        /// <param name="CallingObject"></param>
        /// <param name="Ex"></param>
        /// <returns></returns>
        public static bool LogExceptionFalseOnEFAIL(object CallingObject, System.Exception Ex) {
            // Logging happens before the check, so an E_FAIL exception is still written. Tasklist
            // rethrows when this returns true and turns false into a false, zero or null result.
            Tracer.Trace(CallingObject, "", Tracer.Level.Error, -1, Ex);
            if (IsComException(Ex)) {
                if (((System.Runtime.InteropServices.COMException)Ex).ErrorCode == unchecked((int)0x80004005)) {  // check if  E_FAIL.  IF it is ignore the error.  It just means the user cancelled a report
                    return false;  // don'tlog report
                }
            }
            return true;
        }


        internal static bool IsComException(System.Exception Ex) {
            // Compares full type names, so only an exact COMException matches; a subclass of
            // COMException counts as an ordinary exception and makes LogExceptionFalseOnEFAIL
            // return true.
            if (Ex.GetType().ToString() == typeof(System.Runtime.InteropServices.COMException).ToString()) {
                return true;
            }

            return false;
        }

        #endregion
    }

}
