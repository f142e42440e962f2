/*
 * Wraps one IIsWebVirtualDir entry under a site's root virtual directory and keeps a link to that
 * parent WebVirtualDir. Create adds the child entry with fixed defaults and commits it, CreateApp
 * turns the directory into an application, and Delete removes it through the parent. PhysicalPath
 * and AccessScript go through the PropertyValues map, so their setters only change the entry's
 * cache until CommitChanges runs.
 */
using System;
using System.DirectoryServices;
using System.IO;
using Alrato.Alvivel.Framework.General.DirectoryManager.Base;

namespace Alrato.Alvivel.Framework.General.DirectoryManager.IIS
{
	/// <summary>
	/// Virtual directory of a WebVirtualDir.
	/// </summary>
	public class VirtualDirectory : BaseEntry
	{
		#region constants
		public const String SCHEMA_CLASS_NAME = "IIsWebVirtualDir";
		#endregion

		#region constructors

		/// <summary>
		/// Initialize an instance of a VirtualDirectory
		/// </summary>
		/// <param name="entry"></param>
		/// <param name="webVirtualDir"></param>
		public VirtualDirectory(DirectoryEntry entry, WebVirtualDir webVirtualDir)
			: base (entry)
		{
			// The parent link is set only after the base constructor's Refresh has run, so nothing
			// in that refresh can use it.
			WebVirtualDir = webVirtualDir;
		}
		#endregion

		#region overrides
		protected override void GuardValidEntry()
		{
			if (!IsVirtualDirectory(SourceEntry))
			{
				throw new Exception("VirtualDirectory not found Exception");
			}
		}

		protected override void HandleChild(DirectoryEntry child)
		{
			
		}

		protected override void BeforeRefresh()
		{
			
		}

		protected override String SchemaClassName { get { return SCHEMA_CLASS_NAME; } }
		#endregion

		#region properties
		public WebVirtualDir WebVirtualDir
		{
			get { return webVirtualDir; }
			private set { webVirtualDir = value; }
		}
		private WebVirtualDir webVirtualDir;

		public DirectoryEntry VirtualDirectoryEntry
		{
			get { return SourceEntry; }
		}
		#endregion

		#region public functions
		public static bool IsVirtualDirectory(DirectoryEntry entry)
		{
			return (entry.SchemaClassName == SCHEMA_CLASS_NAME);
		}

		public String PhysicalPath
		{
			get { return Properties["Path"].StringValue; }
			set { Properties["Path"].Value = value; }
		}

		public Boolean AccessScript
		{
			// A null value reads as false through Convert.ToBoolean.
			get { return Convert.ToBoolean(Properties["AccessScript"].Value); }
			set { Properties["AccessScript"].Value = value; }
		}

		#region static functions
		/// <summary>
		/// Adds a virtual dirctory
		/// </summary>
		/// <param name="webSite"></param>
		/// <param name="virtualDirectoryName"></param>
		/// <param name="physicalPath"></param>
		/// <returns></returns>
		public static VirtualDirectory Create(WebSite webSite, String virtualDirectoryName, String physicalPath)
		{
			DirectoryEntry entry = webSite.WebVirtualDir.Children.Add(virtualDirectoryName, SCHEMA_CLASS_NAME);
			// Index 0 sets each property's first value; all five reach the server together in the
			// single CommitChanges below.
			entry.Properties["Path"][0] = physicalPath;
			entry.Properties["AccessScript"][0] = true;
			entry.Properties["AppFriendlyName"][0] = virtualDirectoryName;
			entry.Properties["AuthNTLM"][0] = true;
			entry.Properties["AspEnableParentPaths"][0] = true;
			entry.CommitChanges();

			return new VirtualDirectory(entry, webSite.WebVirtualDir);
		}
		#endregion
		/// <summary>
		/// Makes virtual directory an application
		/// </summary>
		public void CreateApp()
		{
            // Invoke calls the named method on the underlying directory object with the given
            // argument array.
            VirtualDirectoryEntry.Invoke("AppCreate", new object[] { 1 });
		}

		/// <summary>
		/// Removes the virtual directory
		/// </summary>
		public void Delete()
		{
            // The parent's Delete method is given this entry's schema class and name, and the
            // parent's CommitChanges then refreshes it, rebuilding its VirtualDirectories list
            // from the children present at that moment.
            WebVirtualDir.SourceEntry.Invoke("Delete", new String[] { SchemaClassName, Name });
            WebVirtualDir.CommitChanges();
        }
		#endregion
	}
}
