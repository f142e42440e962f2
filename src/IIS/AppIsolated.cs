using System;
using System.DirectoryServices;
using Alrato.Alvivel.Framework.General.DirectoryManager.Base;

namespace Alrato.Alvivel.Framework.General.DirectoryManager.IIS
{
	/// <summary>
	/// Wraps the AppIsolated property definition in the schema. It is only used to read its
	/// "Syntax".
	/// </summary>
	public class AppIsolated : BaseEntry
	{

		#region constants
		public const String SCHEMA_CLASS_NAME = "Property";
		#endregion

		#region constructors

		/// <summary>
		/// Initializes an instance of the iis schema app isolate class of interest.
		/// </summary>
		/// <param name="serviceAddress"></param>
		public AppIsolated(String serviceAddress)
			: base("IIS://" + serviceAddress + "/Schema/AppIsolated")
		{
		}

		#endregion

		#region overrides
		protected override void HandleChild(DirectoryEntry child)
		{
			
		}

		protected override void BeforeRefresh()
		{
			
		}

		protected override String SchemaClassName { get { return SCHEMA_CLASS_NAME; } }

		/// <summary>
		/// Retrieve the specific values.
		/// </summary>
		/// <returns></returns>
		protected override String[] GetSpecificPropertyNames()
		{
			// Only "Syntax" is read, because the other property names of a schema property node
			// are not needed.
			return new String[] { "Syntax" };
		}
		#endregion

		#region properties
		/// <summary>
		/// The app isolated entry of the service
		/// </summary>
		public DirectoryEntry AppIsolatedEntry
		{
			get { return SourceEntry; }
		}

		public Boolean IsUnderNT
		{
			get
			{
				// This throws NullReferenceException if the Syntax value is missing. The
				// comparison ignores case, so "Boolean" also matches.
				return ("BOOLEAN" == AppIsolatedEntry.Properties["Syntax"].Value.ToString().ToUpper());
			}
		}
		#endregion

		#region public functions
		/// <summary>
		/// Check if directory entry is an app isolated property entry
		/// </summary>
		/// <param name="entry"></param>
		/// <returns></returns>
		public static bool IsAppIsolated(DirectoryEntry entry)
		{
			return (entry.SchemaClassName == SCHEMA_CLASS_NAME);
		}
		#endregion

	}
}
