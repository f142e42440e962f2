// Stand-in for ADSI's DirectoryEntries over IIS's metabase: not the real provider.
using System;
using System.Collections;
using System.Xml.Linq;

namespace System.DirectoryServices
{
	/// <summary>
	/// The child nodes of an entry, read afresh on each enumeration.
	/// </summary>
	public class DirectoryEntries : IEnumerable
	{
		private DirectoryEntry parent;

		internal DirectoryEntries(DirectoryEntry parent)
		{
			this.parent = parent;
		}

		public IEnumerator GetEnumerator()
		{
			foreach (XElement child in MetaBase.Get(MetaBase.Load(), parent.Path).Elements("Node"))
			{
				yield return new DirectoryEntry(parent.Path + "/" + (String)child.Attribute("Name"));
			}
		}

		/// <summary>
		/// A new entry below the parent; a site starts Stopped, as in IIS.
		/// </summary>
		public DirectoryEntry Add(String name, String schemaClassName)
		{
			DirectoryEntry entry = new DirectoryEntry(parent.Path + "/" + name, schemaClassName);
			if (schemaClassName == "IIsWebServer")
			{
				entry.Properties["ServerState"].Value = 4;
			}
			return entry;
		}
	}
}
