/*
 * Wraps a site's IIsWebVirtualDir child, which Create names Root, and keeps the virtual
 * directories below it in a list. Each Refresh first replaces the list and then adds a
 * VirtualDirectory for each child whose schema class is IIsWebVirtualDir, so the list reflects the
 * children as of the last refresh. Lookups by name scan that list, and Create builds the root node
 * of a new site.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using Alrato.Alvivel.Framework.General.DirectoryManager.Base;

namespace Alrato.Alvivel.Framework.General.DirectoryManager.IIS
{
	public class WebVirtualDir : BaseEntry
	{
		#region constants
		public const String SCHEMA_CLASS_NAME = "IIsWebVirtualDir";
		#endregion

		#region constructors

		/// <summary>
		/// Initializes an instance of this class.
		/// </summary>
		/// <param name="entry"></param>
		/// <param name="webSite"></param>
		public WebVirtualDir(DirectoryEntry entry, WebSite webSite)
			: base(entry)
		{
			// WebSite is still null while the base constructor runs Refresh; the VirtualDirectory
			// children built there get this object, not the site.
			WebSite = webSite;
		}

		#endregion

		#region overrides
		protected override void GuardValidEntry()
		{
			if (!IsWebVirtualDir(SourceEntry))
			{
				throw new Exception("WebVirtualDir not found Exception");
			}
		}

		protected override void HandleChild(DirectoryEntry child)
		{
			if (VirtualDirectory.IsVirtualDirectory(child))
			{
				// Children share the schema class IIsWebVirtualDir with this class, so
				// IsVirtualDirectory and IsWebVirtualDir match the same entries.
				VirtualDirectories.Add(new VirtualDirectory(child, this));
			}
		}

		protected override void BeforeRefresh()
		{
			VirtualDirectories = new List<VirtualDirectory>();
		}

		protected override String SchemaClassName { get { return SCHEMA_CLASS_NAME; } }
		#endregion

		#region virtual dirs

		#region properties
		public WebSite WebSite
		{
			get { return webSite; }
			private set { webSite = value; }
		}
		private WebSite webSite;

		public DirectoryEntry WebVirtualDirEntry
		{
			get { return SourceEntry; }
		}

		public List<VirtualDirectory> VirtualDirectories
		{
			get { return virtualDirectories; }
			private set { virtualDirectories = value; }
		}
		private List<VirtualDirectory> virtualDirectories;
		#endregion

		#region public function


		/// <summary>
		/// Checks if the virtual directory exists.
		/// </summary>
		/// <param name="virtualDirectoryName">The name of the virtual directory</param>
		/// <returns></returns>
		public bool VirtualDirectoryExists(String virtualDirectoryName)
		{
			return (FindVirtualDirectory(virtualDirectoryName) != null);
		}

		/// <summary>
		/// Finds the virtual directory that has the specified name.
		/// </summary>
		/// <param name="virtualDirectoryName">The name of the virtual directory</param>
		/// <returns></returns>
		public VirtualDirectory FindVirtualDirectory(String virtualDirectoryName)
		{
			// Names are compared with ordinal, case-sensitive equality and the first match wins; a
			// directory added on the server after the last Refresh is not found.
			foreach (VirtualDirectory virtualDirectory in VirtualDirectories)
			{
				if (virtualDirectory.Name == virtualDirectoryName)
				{
					return virtualDirectory;
				}
			}
			return null;
		}
		#endregion

		#endregion

		#region WebVirtualDir properties
		public static bool IsWebVirtualDir(DirectoryEntry entry)
		{
			return (entry.SchemaClassName == SCHEMA_CLASS_NAME);
		}

		public String AppRoot
		{
			// The indexer gives null for a name that was not loaded at the last Refresh, so these
			// getters need the property to be present on the entry.
			get { return Properties["AppRoot"].StringValue; }
		}

		public String PhysicalPath
		{
			get { return Properties["Path"].StringValue; }
		}

		public Boolean AccessScript
		{
			get { return Convert.ToBoolean(Properties["AccessScript"].Value); }
		}
		#endregion

		#region static functions
		/// <summary>
		/// Creates a new IIS WebVirtualDir node 
		/// </summary>
		public static WebVirtualDir Create(WebSite webSite, String physicalPath)
		{
			// Only Path and AccessScript are set before the one CommitChanges; WebSite.Create sets
			// the port and commits the site afterwards.
			DirectoryEntry entry = webSite.Children.Add("Root", SCHEMA_CLASS_NAME);
			entry.Properties["Path"][0] = physicalPath;
			entry.Properties["AccessScript"][0] = true;
			entry.CommitChanges();

			return new WebVirtualDir(entry, webSite);
		}
		#endregion

	}
}
