// Stand-in for IIS's metabase as ADSI shows it: not the real provider. The store is one XML file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace System.DirectoryServices
{
	/// <summary>
	/// The metabase file: nested Node elements (Name, Class) holding Value elements (Name, Type).
	/// </summary>
	internal static class MetaBase
	{
		/// <summary>
		/// The setting IIS_METABASE, or MetaBase.xml beside this assembly.
		/// </summary>
		public static String FilePath
		{
			get
			{
				return Environment.GetEnvironmentVariable("IIS_METABASE")
					?? Path.Combine(Path.GetDirectoryName(typeof(MetaBase).Assembly.Location), "MetaBase.xml");
			}
		}

		public static XDocument Load()
		{
			return XDocument.Load(FilePath);
		}

		public static void Save(XDocument document)
		{
			document.Save(FilePath);
		}

		/// <summary>
		/// The node of an IIS://localhost/NODE/... path, or null when there is none.
		/// </summary>
		public static XElement Find(XDocument document, String path)
		{
			if (!path.StartsWith("IIS://", StringComparison.OrdinalIgnoreCase))
			{
				return null;
			}
			String[] segments = path.Substring(6).Split('/', StringSplitOptions.RemoveEmptyEntries);
			if (segments.Length == 0 || !String.Equals(segments[0], "localhost", StringComparison.OrdinalIgnoreCase))
			{
				return null;
			}
			XElement node = document.Root;
			for (Int32 i = 1; i < segments.Length && node != null; i++)
			{
				node = FindChild(node, segments[i]);
			}
			return node;
		}

		/// <summary>
		/// The node of a path; a path that names no node throws, as ADSI does.
		/// </summary>
		public static XElement Get(XDocument document, String path)
		{
			XElement node = Find(document, path);
			if (node == null)
			{
				throw new COMException("The system cannot find the path specified: " + path);
			}
			return node;
		}

		public static XElement FindChild(XElement node, String name)
		{
			return node.Elements("Node").FirstOrDefault(child => String.Equals((String)child.Attribute("Name"), name, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// The typed value of a Value element.
		/// </summary>
		public static Object ToValue(XElement value)
		{
			switch ((String)value.Attribute("Type"))
			{
				case "Int32": return (Int32)value;
				case "Boolean": return (Boolean)value;
				default: return value.Value;
			}
		}

		/// <summary>
		/// Replaces the values of one property of a node.
		/// </summary>
		public static void SetValues(XElement node, String propertyName, IEnumerable<Object> values)
		{
			node.Elements("Value").Where(value => (String)value.Attribute("Name") == propertyName).Remove();
			foreach (Object value in values)
			{
				XElement element = new XElement("Value", new XAttribute("Name", propertyName), value);
				if (value is Int32 || value is Boolean)
				{
					element.Add(new XAttribute("Type", value.GetType().Name));
				}
				node.Add(element);
			}
		}
	}
}
