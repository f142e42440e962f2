using System;
using System.DirectoryServices;
using Alrato.Alvivel.Framework.General.DirectoryManager.Base;

namespace Alrato.Alvivel.Framework.General.DirectoryManager.IIS
{
	/// <summary>
	/// Wraps the service's schema node. It only exists to reach the AppIsolated property definition
	/// beneath it.
	/// </summary>
	public class Schema : BaseEntry
	{
		public const String SCHEMA_CLASS_NAME = "Schema";

		/// <summary>
		/// Initializes an instance of the iis schema.
		/// </summary>
		/// <param name="serviceAddress"></param>
		public Schema(String serviceAddress)
			: base("IIS://" + serviceAddress + "/Schema")
		{
			// This is set after the base constructor has already run Refresh. Nothing in this
			// class's refresh path may use it.
			AppIsolated = new AppIsolated(serviceAddress);
		}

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
			// An empty array, unlike null, makes Refresh read no properties at all from the schema
			// node.
			return new String[0];
		}

		/// <summary>
		/// The schema entry of the service
		/// </summary>
		public DirectoryEntry SchemaEntry
		{
			get { return SourceEntry; }
		}

		/// <summary>
		/// The schema class of interest
		/// </summary>
		public AppIsolated AppIsolated
		{
			get { return appIsolated; }
			private set { appIsolated = value; }
		}
		private AppIsolated appIsolated;

		/// <summary>
		/// Check if directory entry is a schema entry
		/// </summary>
		/// <param name="entry"></param>
		/// <returns></returns>
		public static bool IsSchema(DirectoryEntry entry)
		{
			return (entry.SchemaClassName == SCHEMA_CLASS_NAME);
		}

	}
}
