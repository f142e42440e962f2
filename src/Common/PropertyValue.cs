using System;
using System.DirectoryServices;

namespace Alrato.Alvivel.Framework.General.DirectoryManager.Common
{
	/// <summary>
	/// class that represents one property of an entry
	/// </summary>
	public class PropertyValue
	{
		#region private fields
		private DirectoryEntry entry;
		private String propertyName;

		#endregion
		#region constructors

		/// <summary>
		/// Use Create to get an instance.
		/// </summary>
		private PropertyValue()
		{
		}
		#endregion
		#region public properties

		/// <summary>
		/// A live view over one property of the entry. Reads and writes go straight to the entry's
		/// property cache.
		/// </summary>
		public Object Value
		{
			get { return entry.Properties[PropertyName].Value; }
			set 
			{
				// A set that replaces an existing non-null value must keep the same runtime type.
				// For example, an Int32 cannot be replaced by a String. An unset or null value
				// accepts any type, and setting null clears the property.
				if (value != null && entry.Properties.Contains(PropertyName) && entry.Properties[PropertyName].Value != null) 
				{
					String oldTypeString = entry.Properties[PropertyName].Value.GetType().ToString();
					String newValueTypeString = value.GetType().ToString();
					if (oldTypeString != newValueTypeString) 
					{
						throw new Exception("Value Types must be the same");
					}
				}

				entry.Properties[PropertyName].Value = value; 
			}
		}

		public String PropertyName
		{
			get { return propertyName; }
			private set { propertyName = value; }
		}

		/// <summary>
		/// This throws InvalidCastException when the value is a single value rather than an array.
		/// </summary>
		public Object[] MultiValue
		{
			get { return (Object[]) Value; }
		}

		public Boolean IsMultiValue
		{
			get { return (Value is Object[]); }
		}

		/// <summary>
		/// An array value counts as not a string, even when it holds strings.
		/// </summary>
		public Boolean IsString
		{
			get 
			{ 
				if (IsMultiValue)
				{
					return false;
				}
				return (Value is String);
			}
		}

		public String StringValue
		{
			get { return (String) Value; }
		}

		public Int32 IntValue
		{
			get { return (Int32) Value; }
		}

		#endregion

		#region public functions
		/// <summary>
		/// The only way to create an instance, so entry and name are always set together. Nothing
		/// is read until Value is used.
		/// </summary>
		public static PropertyValue Create(DirectoryEntry entry, String propertyName)
		{
			PropertyValue propertyValue = new PropertyValue();
			propertyValue.entry = entry;
			propertyValue.PropertyName = propertyName;
			return propertyValue;
		}

		#endregion
	}
}
