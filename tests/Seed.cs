using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObsaLix.Tests
{
	/// <summary>
	/// Each test class starts from a fresh stand-in server seeded with the tests' own TestSeed.xml.
	/// </summary>
	public abstract class SeededTest
	{
		/// <summary>
		/// Runs before every test. Parallel runs are off because all tests share the one static
		/// current server.
		/// </summary>
		protected SeededTest()
		{
			WFServerStub.Server.Load(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "TestSeed.xml"));
		}
	}
}
