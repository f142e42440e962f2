/*
 * Wraps an application pools container entry and keeps an AppPool for each child whose schema
 * class is IIsApplicationPool. BaseEntry's Refresh calls BeforeRefresh to start a new list and
 * then HandleChild once per child, so each refresh rebuilds ApplicationPools from the current
 * children, and other child classes are ignored.
 */
using System;
using System.DirectoryServices;
using System.Collections.Generic;
using Alrato.Alvivel.Framework.General.DirectoryManager.Base;

namespace Alrato.Alvivel.Framework.General.DirectoryManager.IIS
{
	public class AppPools : BaseEntry
	{
		#region constants
		public const String SCHEMA_CLASS_NAME = "IIsApplicationPools";
		#endregion

		#region constructors
		public AppPools(DirectoryEntry entry)
			: base(entry)
		{
		}
		#endregion

		#region overrides
		/// <summary>
		/// This runs inside the base constructor before Refresh, so a wrong schema class stops
		/// construction before any child is read.
		/// </summary>
		protected override void GuardValidEntry()
		{
			if (!IsAppPools(SourceEntry))
			{
				throw new Exception("AppPools not found Exception");
			}
		}

		protected override void HandleChild(DirectoryEntry child)
		{
            if (AppPool.IsAppPool(child))
            {
                ApplicationPools.Add(new AppPool(child));
            }
		}

		protected override void BeforeRefresh()
		{
			ApplicationPools = new List<AppPool>();
		}

		protected override String SchemaClassName { get { return SCHEMA_CLASS_NAME; } }
		#endregion

		#region properties
		public List<AppPool> ApplicationPools
		{
			get { return applicationPools; }
			private set { applicationPools = value; }
		}
		private List<AppPool> applicationPools;

		#endregion

		#region public functions
		public static bool IsAppPools(DirectoryEntry entry)
		{
			return (entry.SchemaClassName == SCHEMA_CLASS_NAME);
		}
		#endregion

	}
}
