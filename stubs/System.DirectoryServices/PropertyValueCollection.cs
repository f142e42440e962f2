// Stand-in for ADSI's PropertyValueCollection over IIS's metabase: not the real provider.
using System;
using System.Collections.Generic;

namespace System.DirectoryServices
{
	/// <summary>
	/// The values of one property.
	/// </summary>
	public class PropertyValueCollection
	{
		private List<Object> values = new List<Object>();
		private Boolean changed;

		/// <summary>
		/// Null when unset, the value when there is one, an object[] when there are several.
		/// </summary>
		public Object Value
		{
			get
			{
				if (values.Count == 0)
				{
					return null;
				}
				return values.Count == 1 ? values[0] : values.ToArray();
			}
			set
			{
				values.Clear();
				if (value is Object[])
				{
					values.AddRange((Object[])value);
				}
				else if (value != null)
				{
					values.Add(value);
				}
				Changed = true;
			}
		}

		/// <summary>
		/// Setting index Count appends.
		/// </summary>
		public Object this[Int32 index]
		{
			get { return values[index]; }
			set
			{
				if (index == values.Count)
				{
					values.Add(value);
				}
				else
				{
					values[index] = value;
				}
				Changed = true;
			}
		}

		internal List<Object> Values
		{
			get { return values; }
		}

		/// <summary>
		/// Whether the values were set since they were read or last written.
		/// </summary>
		internal Boolean Changed
		{
			get { return changed; }
			set { changed = value; }
		}
	}
}
