/*
 * Gives each test a fresh temporary copy of MetaBase.xml through IIS_METABASE, then deletes it;
 * tests run one at a time because that variable is shared by the whole process.
 */
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Alrato.Alvivel.Framework.General.DirectoryManager.Tests
{
	/// <summary>
	/// Gives each test its own copy of the stand-in metabase, through IIS_METABASE.
	/// </summary>
	public abstract class MetaBaseTest : IDisposable
	{
		protected String folder = Directory.CreateTempSubdirectory().FullName;

		protected MetaBaseTest()
		{
			String metaBase = Path.Combine(folder, "MetaBase.xml");
			File.Copy(Path.Combine(AppContext.BaseDirectory, "MetaBase.xml"), metaBase);
			// MetaBase.FilePath reads this on every Load and Save, so all entries used in the test
			// hit this copy.
			Environment.SetEnvironmentVariable("IIS_METABASE", metaBase);
		}

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("IIS_METABASE", null);
			Directory.Delete(folder, true);
		}
	}
}
