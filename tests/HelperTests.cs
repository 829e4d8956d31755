using System;
using System.IO;
using System.Runtime.InteropServices;
using GeneralFuncs;
using NErrorLog;
using Rensatix;
using Xunit;

namespace ObsaLix.Tests
{
	public class HelperTests
	{
		[Fact]
		public void IniReaderReadsSectionsValuesAndComments()
		{
			// The text mixes a comment line, a top-level entry, a blank line, a section header
			// with a trailing comment, an indented entry with a trailing comment and an entry with
			// no spaces around the equals sign.
			IniReader ini = new IniReader(new StringReader("; comment\ntop = 1\n\n[Server] ; the server\n  host = localhost ; here\nport=8080\n[Empty]\n"));
			Assert.Equal(2, ini.NumberofKeys);
			Assert.Equal("1", ini.GetValue("top"));
			Assert.Equal("localhost", ini.GetValue("Server", "host"));
			Assert.Equal("8080", ini.GetValue("Server", "port"));
			ini.SetValue("top", "2");
			Assert.Equal("2", ini.GetValue("top"));
		}

		[Fact]
		public void IniReaderThrowsOnBadInputAndMissingKeysOrValues()
		{
			// Exceptions are compared by type name, so the test does not depend on where those
			// exception types are declared.
			Assert.Equal("InvalidInputException", Assert.ThrowsAny<Exception>(() => new IniReader(new StringReader("[Open\n"))).GetType().Name);
			Assert.Equal("InvalidInputException", Assert.ThrowsAny<Exception>(() => new IniReader(new StringReader("[A] x\n"))).GetType().Name);
			Assert.Equal("InvalidInputException", Assert.ThrowsAny<Exception>(() => new IniReader(new StringReader("no value\n"))).GetType().Name);
			IniReader ini = new IniReader(new StringReader("[A]\nx=1\n"));
			// In this reader a key is a section and a value is an entry. A missing section raises
			// KeyDoesntExistException; a missing entry raises ValueDoesntExistException.
			Assert.Equal("KeyDoesntExistException", Assert.ThrowsAny<Exception>(() => ini.GetValue("B", "x")).GetType().Name);
			Assert.Equal("ValueDoesntExistException", Assert.ThrowsAny<Exception>(() => ini.GetValue("A", "y")).GetType().Name);
			// The one-argument GetValue looks only at top-level entries, so "x", which exists only
			// under [A], is not found.
			Assert.Equal("ValueDoesntExistException", Assert.ThrowsAny<Exception>(() => ini.GetValue("x")).GetType().Name);
		}

		[Fact]
		public void ErrorLogLogsThroughOutputDebugString()
		{
			CErrorLog log = new CErrorLog();
			log.logError("plain message");
			Exception ex = new InvalidOperationException("outer", new ArgumentException("inner"));
			log.logErrorEx(ex);
			// UError holds only the last logged text, so the earlier plain message leaves no
			// trace. Source, StackTrace and HelpLink are empty because the exception was never
			// thrown.
			Assert.Equal("\r\n\r\nouter\r\n\t\tSource:\r\n\t\tStackTrace:\r\n\t\tHelpLink:\r\n\tInnerExceptioMessage:inner", log.UError);
			log.logError(new Exception("alone"));
			Assert.StartsWith("\r\n\r\nalone", log.UError);
			// buildErrorString stops after the Source line and has one leading line break where
			// UError has two.
			Assert.Equal("\r\nouter\r\n\t\tSource:", log.buildErrorString(ex));
		}

		[Fact]
		public void ResourcesReadTheFileAsked()
		{
			Assert.Equal("The requested item was not found on the server.", Resources.GetString("Error2"));
			// An unknown resource file yields an empty string rather than an exception.
			Assert.Equal("", Resources.GetString("ObsaLix.NoSuchRes", "Error2"));
		}

		private class Dumped
		{
			private int m_nCount = 7;
			public string m_strName = "dumped";
			public Dumped m_Next;
		}

		[Fact]
		public void TracerTracesDumpsAndJudgesExceptions()
		{
			// Trace returns true for every level, so its result never tells whether anything was
			// written.
			foreach (Tracer.Level level in Enum.GetValues(typeof(Tracer.Level)))
				Assert.True(Tracer.Trace(this, "message", level));
			StringWriter log = new StringWriter();
			System.Diagnostics.TextWriterTraceListener listener = new System.Diagnostics.TextWriterTraceListener(log);
			// The listener is removed again so later traces do not land in this writer.
			System.Diagnostics.Trace.Listeners.Add(listener);
			Assert.True(Tracer.Trace(this, "message"));
			System.Diagnostics.Trace.Listeners.Remove(listener);
			listener.Flush();
			// Trace prefixes the message with the calling type and method.
			Assert.Contains("ObsaLix.Tests.HelperTests.TracerTracesDumpsAndJudgesExceptions(): message", log.ToString());
			// A null sender and extra arguments of any kind, objects and exceptions included, must
			// be accepted.
			Assert.True(Tracer.Trace(null, "with things", Tracer.Level.Always, 2, new Dumped(), new Exception("x")));

			string strDump = Tracer.DumpObject(new Dumped());
			// Private fields are dumped too, as "name AS type = value".
			Assert.Contains("m_nCount AS System.Int32 = 7", strDump);
			Assert.Contains("m_strName AS System.String = dumped", strDump);
			Assert.Equal("Nothing", Tracer.DumpObject(null));
			Dumped cycle = new Dumped();
			cycle.m_Next = cycle;
			// A field pointing back to its own object still gives a dump that ends. The nested
			// object is marked with a leading plus.
			Assert.Contains("+m_Next AS ObsaLix.Tests.HelperTests+Dumped", Tracer.DumpObject(cycle));

			// Same text as UError above, but with one line break fewer at the start.
			Assert.Equal("\r\nouter\r\n\t\tSource:\r\n\t\tStackTrace:\r\n\t\tHelpLink:\r\n\tInnerExceptioMessage:inner", Tracer.ErrorMessage(new Exception("outer", new Exception("inner"))));
			Assert.StartsWith("\r\nouter", Tracer.ErrorMessage(new Exception("outer")));
			Assert.Equal("", Tracer.ErrorMessage(null));

			// Only E_FAIL turns the result false. Any other HRESULT, or a plain exception, gives
			// true.
			Assert.False(Tracer.LogExceptionFalseOnEFAIL(this, new COMException("cancelled", unchecked((int)0x80004005))));
			Assert.True(Tracer.LogExceptionFalseOnEFAIL(this, new COMException("other", -1)));
			Assert.True(Tracer.LogExceptionFalseOnEFAIL(this, new Exception("plain")));
		}
	}
}
