/*
 * Builds a name-keyed map of PropertyValue wrappers over one DirectoryEntry, either for every
 * property name the entry reports or for a given list of names. Each wrapper reads and writes the
 * entry's property cache live, so the map fixes which names are known, not what their values are.
 * A failure while the map is filled is caught: HasError is set and the names added before it stay.
 */
using System;
using System.DirectoryServices;
using System.Collections.Generic;

namespace Alrato.Alvivel.Framework.General.DirectoryManager.Common
{
	/// <summary>
	/// Represents all the properties of an entry.
	/// </summary>
	public class PropertyValues
	{
		/// <summary>
		/// Create an instance from an directory entry.
		/// </summary>
		/// <param name="entry"></param>
		public PropertyValues(DirectoryEntry entry)
		{
			this.entry = entry;
			this.properties = new Dictionary<String, PropertyValue>();
			try
			{
				// The keys are the entry's property names, each turned into a string with
				// ToString.
				foreach (object prop in entry.Properties.PropertyNames)
				{
					this.properties.Add(prop.ToString(), PropertyValue.Create(entry, prop.ToString()));
				}
			}
			catch (Exception)
			{
				HasError = true;
			}
		}

		/// <summary>
		/// Create an instance from an directory entry.
		/// </summary>
		/// <param name="entry"></param>
		/// <param name="propertyNames"></param>
		public PropertyValues(DirectoryEntry entry, String[] propertyNames)
		{
			this.entry = entry;
			this.properties = new Dictionary<String, PropertyValue>();
			try
			{
				// A duplicate name makes Add throw into the catch below, so HasError is set and
				// the names after it are skipped. An empty array gives an empty map with no error.
				foreach (String prop in propertyNames)
				{
					this.properties.Add(prop, PropertyValue.Create(entry, prop));
				}
			}
			catch (Exception)
			{
				HasError = true;
			}
		}

		#region public functions
		public Boolean HasError
		{
			get { return hasError; }
			private set { hasError = value; }
		}
		private Boolean hasError;

		/// <summary>
		/// Only names loaded at construction count, so a name first written through
		/// SetPropertyValue stays unknown here.
		/// </summary>
		public Boolean HasProperty(String propertyName)
		{
			return properties.ContainsKey(propertyName);
		}

		/// <summary>
		/// An unknown name gives null. For a known one the StringValue cast throws if the value is
		/// not a String, for example a multi-valued Object[].
		/// </summary>
		public String GetPropertyString(String propertyName)
		{
			if (HasProperty(propertyName))
			{
				return properties[propertyName].StringValue;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// The value of the specified property
		/// </summary>
		/// <param name="propertyName"></param>
		/// <returns></returns>
		public PropertyValue this[String propertyName]
		{
			get
			{
				if (HasProperty(propertyName))
				{
					return properties[propertyName];
				}
				else
				{
					return null;
				}
			}
		}

		public void SetPropertyValue(String propertyName, Object value)
		{
			if (HasProperty(propertyName))
			{
				properties[propertyName].Value = value;
			}
			else
			{
				// An unknown name is written through a wrapper that is then dropped, so the value
				// reaches the entry but the map does not grow until a new PropertyValues is built
				// from the entry.
				PropertyValue propertyValue = PropertyValue.Create(entry, propertyName);
				propertyValue.Value = value;
			}
		}

		public Dictionary<String, PropertyValue>.ValueCollection Values
		{
			get { return properties.Values; }
		}
		#endregion
		
		private DirectoryEntry entry;
		private Dictionary<String, PropertyValue> properties;

	}
}
