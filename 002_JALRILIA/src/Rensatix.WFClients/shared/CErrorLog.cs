/*
 * Formats exceptions into multi-line text and sends it to two places: an attached debugger,
 * through the Win32 OutputDebugString call, and System.Diagnostics.Trace. The build methods
 * produce the text and also store it in UError. The logError overloads call a build method, append
 * the direct inner exception's message, overwrite UError with the result and write it out. The Ex
 * variants add stack trace and help link lines after the message and source. UError is the only
 * shared state: exception logging and non-null builds overwrite it, and the string overload of
 * logError leaves it alone.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;
using Rensatix;

namespace NErrorLog {
    [ComVisible(false)]
    public class CErrorLog {
        /// <summary>
        /// Backing field for UError; null until a build call or an exception log call sets it.
        /// </summary>
        private string m_strError;

        public string UError
        {
            get {
                return m_strError; 
            }
            set {
                m_strError = value;
            }
        }

        /// <summary>
        /// AutoFlush and the extra indent are set only when the Trace.Listeners collection is
        /// empty; with any listener present the constructor changes nothing. Trace settings are
        /// static, so they affect every later Trace write in the process, not just this instance.
        /// </summary>
        public CErrorLog() {
            if (Trace.Listeners.Count == 0) {
                Trace.AutoFlush = true;
                Trace.Indent();
            }
        }

        /// <summary>
        /// P/Invoke into Kernel32 so the text also reaches an attached debugger or debug-output
        /// viewer, whatever trace listeners exist.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("Kernel32.dll", EntryPoint = "OutputDebugString")]
        public static extern void OutputDebugString(string strErrMsg);

        //***************************************************************************************
        //* Procedure: logError
        //* Overview: @Writes the error string to the debug output and the trace
        //*
        //* Input:  Error in string format
        //* Output: Nil
        public void logError(string strErr) {
            // The text goes out unchanged, with no timestamp or caller prefix added, unlike
            // Tracer.Trace.
            OutputDebugString(strErr);
            Trace.WriteLine(strErr);
        }

        //***************************************************************************************
        //* Procedure: buildErrorString
        //* Overview: @Builds error information based on inputed exception
        //*
        //* Input:  Exception
        //* Output: Error in string format
        public string buildErrorString(Exception pException) {
            
            string strErrorInfo = "";
            string strMessage = "";
            string strSource = "";

            // For a null exception nothing is built, UError keeps its old value and an empty
            // string is returned. Each property read has its own try, so a throwing Message or
            // Source getter only drops that part. Example: Message "Timeout" and Source "App" give
            // "\r\nTimeout\r\n\t\tSource:App".
            if (pException != null) {
                try {
                    strMessage = "\r\n" + pException.Message;
                } catch {
                }

                try {
                    strSource = "\r\n\t\tSource:" + pException.Source;
                } catch {
                }

                strErrorInfo = strMessage + strSource;
                UError = strErrorInfo;
                return strErrorInfo;
            }
            return "";
        }
        /// <summary>
        /// Same flow as buildErrorString, but it adds StackTrace and HelpLink lines in that order.
        /// A null StackTrace or HelpLink still yields its label with nothing after it, because
        /// concatenating null adds an empty string.
        /// </summary>
        public string buildErrorStringEx(Exception pException) {
            string strErrorInfo = "";
            string strMessage = "";
            string strSource = "";
            string strStackTrace = "";
            string strHelpLink = "";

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
                strErrorInfo = strMessage + strSource + strStackTrace + strHelpLink;
                UError = strErrorInfo;
                return strErrorInfo;
            }
            return "";
        }

        //***************************************************************************************
        //* Procedure: LogError
        //* Overview: @Logs the error into the specified location
        //*
        //* Input:  Exception
        //* Output: Nil
        public void logError(Exception pException) {
            string strTemp = "";
            string strInnerException = "";

            // The extra leading "\r\n" makes the logged text start with two line breaks, since the
            // built string already begins with one.
            if (pException != null) {
                strTemp = "\r\n" + buildErrorString(pException);
            }
            // Only the direct inner exception's message is added; deeper inner exceptions and the
            // inner exception's source are not.
            Exception l_Ex = pException != null ? pException.InnerException : null;
            if (l_Ex != null) {
                strInnerException = "\r\n\tInnerExceptioMessage:" + l_Ex.Message;
            }
            // With a null exception both parts stay empty, so UError is cleared and an empty line
            // is still written to both outputs.
            this.UError = strTemp + strInnerException;
            OutputDebugString(this.UError);
            System.Diagnostics.Trace.WriteLine(this.UError);
        }

        public void logErrorEx(Exception pException) {
            string strTemp = "";
            string strInnerException = "";

            if (pException != null) {
                // Uses the extended builder, so stack trace and help link appear before the inner
                // exception line.
                strTemp = "\r\n" + buildErrorStringEx(pException);
            }
            Exception l_Ex = pException != null ? pException.InnerException : null;
            if (l_Ex != null) {
                strInnerException = "\r\n\tInnerExceptioMessage:" + l_Ex.Message;
            }
            this.UError = strTemp + strInnerException;
            OutputDebugString(this.UError);
            System.Diagnostics.Trace.WriteLine(this.UError);
        }

    }
}
