using System;
using System.DirectoryServices;
using Alrato.Alvivel.Framework.General.DirectoryManager.Common;

namespace Alrato.Alvivel.Framework.General.DirectoryManager.Base
{
	/// <summary>
	/// Base for wrappers around one directory entry. Each subclass names the schema class it
	/// accepts, and it may build typed children while the properties are reloaded.
	/// </summary>
	public abstract class BaseEntry : IDisposable
	{
		#region private fields

		private DirectoryEntry sourceEntry;
		private PropertyValues properties;
		#endregion

		#region constructors
		/// <summary>
		/// Initializes an instance of this class.
		/// </summary>
		/// <param name="entry"></param>
		protected BaseEntry(DirectoryEntry entry)
		{
			// The entry must be assigned before the guard and Refresh run, because both read
			// SourceEntry.
			SourceEntry = entry;
			// The check runs before Refresh so that an entry of the wrong schema class never
			// reaches HandleChild. The check calls a virtual member, so subclass fields set in the
			// subclass constructor body are still unset here.
			GuardValidEntry();
			// Refresh runs inside the base constructor. Overrides of BeforeRefresh and HandleChild
			// therefore run before any field set in a subclass constructor body.
			Refresh();
		}

		/// <summary>
		/// A null user name and password make the entry bind with the caller's own credentials.
		/// </summary>
		protected BaseEntry(string connectionString, string userName, string password)
			: this(new DirectoryEntry(connectionString, userName, password))
		{
		}

		protected BaseEntry(string connectionString)
			: this(connectionString, null, null)
		{
		}

		#endregion

		#region public properties

		/// <summary>
		/// The source entru
		/// </summary>
		public DirectoryEntry SourceEntry
		{
			get { return sourceEntry; }
			private set { sourceEntry = value; }
		}

		/// <summary>
		/// The children entries
		/// </summary>
		public DirectoryEntries Children
		{
			get { return SourceEntry.Children; }
		}

		/// <summary>
		/// The properties of the entry
		/// </summary>
		public PropertyValues Properties
		{
			get { return properties; }
			private set { properties = value; }
		}

		#endregion

		#region Refresh

		/// <summary>
		/// Reload properties and children
		/// </summary>
		public void Refresh()
		{
			// BeforeRefresh must reset the child collections first, because HandleChild only ever
			// adds to them.
			BeforeRefresh();
			String[] specificPropertyNames = GetSpecificPropertyNames();
			// Null means every property the entry exposes. An array, even an empty one, limits
			// reading to those names.
			if (specificPropertyNames == null)
			{
				Properties = new PropertyValues(SourceEntry);
			}
			else
			{
				Properties = new PropertyValues(SourceEntry, specificPropertyNames);
			}

			// Each child is passed on unfiltered. HandleChild decides, by schema class, what to
			// wrap and what to ignore.
			foreach (DirectoryEntry entry in Children)
			{
				HandleChild(entry);
			}
		}

		#endregion


		protected abstract void HandleChild(DirectoryEntry child);

		protected abstract void BeforeRefresh();

		#region GuardValidEntry

		/// <summary>
		/// Checks the validity of the directory entry in the constructor.
		/// </summary>
		protected virtual void GuardValidEntry()
		{
			// A mismatch throws, so a wrapper is never built over the wrong kind of node.
			if (SourceEntry.SchemaClassName != SchemaClassName)
			{
				throw new Exception("Invalide SchemaClassName");
			}
		}

		#endregion

		/// <summary>
		/// Retrieve the specific values.
		/// </summary>
		/// <returns></returns>
		protected virtual String[] GetSpecificPropertyNames()
		{
			return null;
		}

		/// <summary>
		/// The SchemaClassName of this entry.
		/// </summary>
		protected abstract String SchemaClassName {get;}

		/// <summary>
		/// Indicates whether reading the properties failed
		/// </summary>
		public bool HasError
		{
			get { return Properties.HasError; }
		}

		/// <summary>
		/// The name of the entry.
		/// </summary>
		public String Name
		{
			get { return SourceEntry.Name; }
		}

		/// <summary>
		/// Commit changes
		/// </summary>
		public void CommitChanges()
		{
			// Changes are written first and then read back, so Properties and the children show
			// what the server now holds.
			SourceEntry.CommitChanges();
			Refresh();
		}

		/// <summary>
		/// Guards if the object is disposed
		/// </summary>
		void GuardDisposed()
		{
			if (disposed)
			{
				throw new ObjectDisposedException(GetType().Name);
			}

		}

		/// <summary>
		/// Flag if this object is disposed already
		/// </summary>
		private bool disposed = false;

		/// <summary>
		/// Cleanup of this object: releases the source entry.
		/// </summary>
		public void Dispose()
		{
			if (disposed)
			{
				return;
			}
			SourceEntry.Dispose();
			disposed = true;
		}



		
	}
}
