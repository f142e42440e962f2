// Stand-in for ADSI's DirectoryEntry over IIS's metabase (stubs/MetaBase.xml): not the real provider.
using System;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace System.DirectoryServices
{
	/// <summary>
	/// One node of the metabase. It reads its node's properties when first used and keeps them
	/// until it is disposed.
	/// </summary>
	public class DirectoryEntry : IDisposable
	{
		#region private fields
		private String path;
		private String schemaClassName;
		private PropertyCollection properties;
		private Boolean isNew;
		private Boolean disposed;
		#endregion

		#region constructors
		public DirectoryEntry(String path)
			: this(path, null, null)
		{
		}

		/// <summary>
		/// The credentials are taken as given: sign-in is not rebuilt.
		/// </summary>
		public DirectoryEntry(String path, String userName, String password)
		{
			this.path = path;
		}

		/// <summary>
		/// A new node, which reaches the store at its CommitChanges.
		/// </summary>
		internal DirectoryEntry(String path, String schemaClassName)
		{
			this.path = path;
			this.schemaClassName = schemaClassName;
			properties = new PropertyCollection(null);
			isNew = true;
		}
		#endregion

		#region public properties
		public String Path
		{
			get { return path; }
		}

		public String Name
		{
			get { return path.Substring(path.LastIndexOf('/') + 1); }
		}

		public String SchemaClassName
		{
			get { Bind(); return schemaClassName; }
		}

		public DirectoryEntries Children
		{
			get { Bind(); return new DirectoryEntries(this); }
		}

		public PropertyCollection Properties
		{
			get { Bind(); return properties; }
		}
		#endregion

		#region public functions
		/// <summary>
		/// Writes the properties set on this entry since it was read or last committed.
		/// </summary>
		public void CommitChanges()
		{
			Bind();
			XDocument document = MetaBase.Load();
			XElement node = MetaBase.Find(document, Path);
			if (node == null && isNew)
			{
				node = new XElement("Node", new XAttribute("Name", Name), new XAttribute("Class", schemaClassName));
				MetaBase.Get(document, Path.Substring(0, Path.LastIndexOf('/'))).Add(node);
			}
			else if (node == null)
			{
				throw new COMException("The system cannot find the path specified: " + Path);
			}
			properties.WriteChanges(node);
			isNew = false;
			MetaBase.Save(document);
		}

		/// <summary>
		/// Runs one of the metabase's methods: Start, Stop, AppCreate or Delete.
		/// </summary>
		public Object Invoke(String methodName, params Object[] args)
		{
			Bind();
			XDocument document = MetaBase.Load();
			XElement node = MetaBase.Get(document, Path);
			if ((methodName == "Start" || methodName == "Stop") && schemaClassName == "IIsWebServer")
			{
				MetaBase.SetValues(node, "ServerState", new Object[] { methodName == "Start" ? 2 : 4 });
			}
			else if (methodName == "AppCreate" && schemaClassName == "IIsWebVirtualDir")
			{
				// IIS://localhost/W3SVC/2/Root/app gives /LM/W3SVC/2/Root/app.
				String pathBelowServer = Path.Substring(Path.IndexOf('/', "IIS://".Length));
				MetaBase.SetValues(node, "AppRoot", new Object[] { "/LM" + pathBelowServer });
				MetaBase.SetValues(node, "AppIsolated", new Object[] { Convert.ToInt32(args[0]) });
			}
			else if (methodName == "Delete")
			{
				XElement child = MetaBase.FindChild(node, (String)args[1]);
				if (child == null || (String)child.Attribute("Class") != (String)args[0])
				{
					throw new COMException("The system cannot find the path specified: " + Path + "/" + args[1]);
				}
				child.Remove();
			}
			else
			{
				throw new COMException("Unknown name: " + methodName);
			}
			MetaBase.Save(document);
			return null;
		}

		/// <summary>
		/// Lets go of the node read; a disposed entry throws when used.
		/// </summary>
		public void Dispose()
		{
			properties = null;
			disposed = true;
		}
		#endregion

		/// <summary>
		/// Reads the node on first use; another server, a path that names no node or a disposed entry throws.
		/// </summary>
		private void Bind()
		{
			if (disposed)
			{
				throw new ObjectDisposedException(GetType().Name);
			}
			if (properties != null)
			{
				return;
			}
			XElement node = MetaBase.Get(MetaBase.Load(), Path);
			schemaClassName = (String)node.Attribute("Class");
			properties = new PropertyCollection(node);
		}
	}
}
