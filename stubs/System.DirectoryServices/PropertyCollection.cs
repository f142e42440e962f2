// Stand-in for ADSI's PropertyCollection over IIS's metabase: not the real provider.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace System.DirectoryServices
{
	/// <summary>
	/// The properties of an entry, as read from its node and set since.
	/// </summary>
	public class PropertyCollection
	{
		private Dictionary<String, PropertyValueCollection> values = new Dictionary<String, PropertyValueCollection>(StringComparer.OrdinalIgnoreCase);

		internal PropertyCollection(XElement node)
		{
			if (node == null)
			{
				return;
			}
			foreach (XElement value in node.Elements("Value"))
			{
				this[(String)value.Attribute("Name")].Values.Add(MetaBase.ToValue(value));
			}
		}

		/// <summary>
		/// Never null: an unset name gives an empty collection that may be set.
		/// </summary>
		public PropertyValueCollection this[String propertyName]
		{
			get
			{
				if (!values.ContainsKey(propertyName))
				{
					values[propertyName] = new PropertyValueCollection();
				}
				return values[propertyName];
			}
		}

		public Boolean Contains(String propertyName)
		{
			return values.ContainsKey(propertyName) && values[propertyName].Values.Count > 0;
		}

		/// <summary>
		/// The names that hold a value.
		/// </summary>
		public ICollection PropertyNames
		{
			get { return values.Keys.Where(Contains).ToList(); }
		}

		/// <summary>
		/// Writes the properties set since the last write into the node.
		/// </summary>
		internal void WriteChanges(XElement node)
		{
			foreach (KeyValuePair<String, PropertyValueCollection> property in values.Where(property => property.Value.Changed))
			{
				MetaBase.SetValues(node, property.Key, property.Value.Values);
				property.Value.Changed = false;
			}
		}
	}
}
