using System;
using System.DirectoryServices;
using Alrato.Alvivel.Framework.General.DirectoryManager.Base;

namespace Alrato.Alvivel.Framework.General.DirectoryManager.IIS
{
	/// <summary>
	/// Wraps the service's info node, which carries the server's version numbers.
	/// </summary>
	public class Info : BaseEntry
	{
		public const String SCHEMA_CLASS_NAME = "IIsWebInfo";

		/// <summary>
		/// Initializes an instance of this class.
		/// </summary>
		/// <param name="entry"></param>
		/// <param name="service"></param>
		public Info(DirectoryEntry entry, Service service)
			: base(entry)
		{
			Service = service;
		}

		protected override void HandleChild(DirectoryEntry child)
		{
		}

		protected override void BeforeRefresh()
		{
		}

		protected override String SchemaClassName { get { return SCHEMA_CLASS_NAME; } }

		public Int32 MajorIIsVersionNumber
		{
			// Throws if the property was not read or is not an Int32.
			get { return Properties["MajorIIsVersionNumber"].IntValue; }
		}

		public Int32 MinorIIsVersionNumber
		{
			get { return Properties["MinorIIsVersionNumber"].IntValue; }
		}

		/// <summary>
		/// Corresponding iis service
		/// </summary>
		public Service Service
		{
			get { return service; }
			private set { service = value; }
		}
		private Service service;

		/// <summary>
		/// checks if directory entry is info
		/// </summary>
		/// <param name="entry"></param>
		/// <returns></returns>
		public static bool IsInfo(DirectoryEntry entry)
		{
			return (entry.SchemaClassName == SCHEMA_CLASS_NAME);
		}
	}
}
