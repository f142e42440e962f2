using System;
using System.Collections.Generic;
using System.DirectoryServices;
using Alrato.Alvivel.Framework.General.DirectoryManager.Base;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace Alrato.Alvivel.Framework.General.DirectoryManager.IIS
{
	/// <summary>
	/// State of a web site
	/// </summary>
	public enum WebSiteStates
	{
		/// <summary>
		/// Site is in the process of starting.
		/// </summary>
		Starting = 1,
		/// <summary>
		/// Site is running.
		/// </summary>
		Started,
		/// <summary>
		/// Site is in the process of stopping.
		/// </summary>
		Stopping,
		/// <summary>
		/// Site is stopped.
		/// </summary>
		Stopped,
		/// <summary>
		/// Site is in the process of pausing.
		/// </summary>
		Pausing,
		/// <summary>
		/// Site is paused.
		/// </summary>
		Paused,
		/// <summary>
		/// Site is in the process of continuing after being paused, and will transition to the Running state when it has resumed.
		/// </summary>
		Continuing
	};


	/// <summary>
	/// Represents a website in IIS
	/// </summary>
	public class WebSite : BaseEntry
	{
		#region constants
		/// <summary>
		/// Wraps one site. Its ID is the last segment of its entry path.
		/// </summary>
		public const String SCHEMA_CLASS_NAME = "IIsWebServer";
		#endregion

		#region constructors
		/// <summary>
		/// Instantiate this class directly dont use it other than debugging.
		/// Please use the Create method for instantiation because this instance is not yet created
		/// </summary>
		/// <param name="entry"></param>
		/// <param name="service"></param>
		public WebSite(DirectoryEntry entry, Service service)
			: base(entry)
		{
			Service = service;
		}
		#endregion
		#region overrides
		/// <summary>
		/// Same check as the base guard, with a message that names the missing node.
		/// </summary>
		protected override void GuardValidEntry()
		{
			if (!IsWebSite(SourceEntry))
			{
				throw new Exception("WebSite not found Exception");
			}
		}

		protected override void HandleChild(DirectoryEntry child)
		{
			if (WebVirtualDir.IsWebVirtualDir(child))
			{
				WebVirtualDir = new WebVirtualDir(child, this);
			}
		}

		protected override void BeforeRefresh()
		{
			// Cleared before the children are scanned. If the site has no root, WebVirtualDir
			// stays null, and PhysicalPath and VirtualDirectories throw.
			WebVirtualDir = null;
		}

		protected override String SchemaClassName { get { return SCHEMA_CLASS_NAME; } }
		#endregion
		#region properties
		public DirectoryEntry WebSiteEntry
		{
			get { return SourceEntry; }
		}

		public Service Service
		{
			get { return service; }
			private set { service = value; }
		}
		private Service service;
		#endregion

		#region public functions

		public static bool IsWebSite(DirectoryEntry entry)
		{
			return (entry.SchemaClassName == SCHEMA_CLASS_NAME);
		}

		/// <summary>
		/// The readed server binding of the website
		/// </summary>
		public String ServerBindings
		{
			get
			{
				// ServerBindings may come back as one string or as an array. Only the first
				// binding of an array is returned.
				if (Properties["ServerBindings"].IsString)
				{
					return Properties["ServerBindings"].StringValue;
				}
				else
				{
					object[] bindingArray = (object[]) Properties["ServerBindings"].Value;
					return bindingArray[0].ToString();
				}
			}
			// This goes through SetPropertyValue, so it also works when the property was absent at
			// the last refresh.
			set { Properties.SetPropertyValue("ServerBindings", value); }
		}

		/// <summary>
		/// The readed server comment of the website
		/// </summary>
		public String ServerComment
		{
			get { return Properties["ServerComment"].StringValue; }
			set { Properties["ServerComment"].Value = value; }
		}

		/// <summary>
		/// The id of the web site.
		/// </summary>
		public Int32 SiteID
		{
            // The ID is the text after the last '/'. For example, ".../W3SVC/3" gives 3. This
            // throws if that text is not a number.
            get { return Convert.ToInt32(WebSiteEntry.Path.Substring(WebSiteEntry.Path.LastIndexOf("/") + 1)); }
		}

		/// <summary>
		/// The port where the site is accessable 
		/// </summary>
		public Int32 Port
		{
			get
			{
				try
				{
                    // A binding is IP:port:host, so ":80:" and "10.0.0.5:80:shop" both give 80. A
                    // port that fails to parse yields -1.
                    return Convert.ToInt32(ServerBindings.Split(':')[1]);
				}
				catch (Exception)
				{
				}
				return -1;
			}
			// Port 8080 gives the binding ":8080:", which means every address and no host name.
			set { ServerBindings = ":" + value.ToString() + ":"; }
		}

		/// <summary>
		/// combination of Server Comment and Port
		/// </summary>
		public String DisplayName { get { return String.Format ("{0}:{1}", ServerComment, Port.ToString()); } }

		/// <summary>
		/// The state of the web site 
		/// </summary>
		public WebSiteStates State
		{
			get
			{
				// A fresh entry is bound here so the state is read from the server and not from
				// the cached properties, and released once it is read.
				using (DirectoryEntry currentEntry = new DirectoryEntry(SourceEntry.Path))
				{
					return (WebSiteStates)Convert.ToInt32(currentEntry.Properties["ServerState"].Value);
				}
			}
		}

		/// <summary>
		/// The physical path of the website
		/// </summary>
		public String PhysicalPath
		{
			get { return WebVirtualDir.PhysicalPath; }
		}

		/// <summary>
		/// The virtual dir of the site
		/// </summary>
		public WebVirtualDir WebVirtualDir
		{
			get { return webVirtualDir; }
			private set { webVirtualDir = value; }
		}
		private WebVirtualDir webVirtualDir;

		/// <summary>
		/// Virtual directories of the site
		/// </summary>
		public List<VirtualDirectory> VirtualDirectories
		{
			get { return WebVirtualDir.VirtualDirectories; }
		}

		/// <summary>
		/// Finds a virtual directory
		/// </summary>
		/// <param name="virtualDirectoryName"></param>
		/// <returns></returns>
		public VirtualDirectory FindVirtualDirectory(String virtualDirectoryName)
		{
			return WebVirtualDir.FindVirtualDirectory(virtualDirectoryName);
		}

		#region Static functions

		public static WebSite Create(Service service, String siteName, Int32 port, String physicalPath)
		{
			// The ID is taken from the service's site list at the last refresh.
			String newSiteID = service.GetNextAvailableSiteID().ToString();
            DirectoryEntry webSiteEntry = service.Children.Add(newSiteID, SCHEMA_CLASS_NAME);
			// The entry is committed first, so the node exists before its children are added and
			// before its ID is used.
			webSiteEntry.Properties["ServerComment"][0] = siteName;
            webSiteEntry.CommitChanges();

            WebSite webSite = new WebSite(webSiteEntry, service);

            // ASP.NET 2.0 is registered only when the major version is 6.
            if (service.MajorVersionNumber == 6)
			{
				webSite.ApplyASPNETV2();
			}

            // The root must exist before the site is saved again. The local wrapper does not learn
            // of it until the Refresh inside CommitChanges.
            WebVirtualDir.Create(webSite, physicalPath);
            
            webSite.Port = port;
            // This commit writes the port binding and reloads the site, which picks up the new
            // root.
            webSite.CommitChanges();
            return webSite;
		}
		#endregion

		/// <summary>
		/// Starts a stopped website
		/// </summary>
		public void Start()
		{
            WebSiteEntry.Invoke("Start", new Object[] { });
		}

		/// <summary>
		/// Stops a running website
		/// </summary>
		public void Stop()
		{
            WebSiteEntry.Invoke("Stop", new Object[] { });
		}

		/// <summary>
		/// Retarts website
		/// </summary>
		public void Restart()
		{
			// Stop and Start are sent as two separate calls. Stop is not confirmed before Start is
			// sent.
			Stop();
			Start();
  		}

		/// <summary>
		/// Adds a virtual dirctory
		/// </summary>
		/// <param name="virtualDirectoryName"></param>
		/// <param name="physicalPath"></param>
		/// <returns></returns>
		public VirtualDirectory AddVirtualDirectory(String virtualDirectoryName, String physicalPath)
		{
			// An existing directory of the same name is deleted, so it is replaced rather than
			// duplicated.
			VirtualDirectory virtualDirectory = WebVirtualDir.FindVirtualDirectory(virtualDirectoryName);
			if( virtualDirectory != null )
			{
				virtualDirectory.Delete();
			}
			
			virtualDirectory = VirtualDirectory.Create(this, virtualDirectoryName, physicalPath);
			// The refresh rebuilds WebVirtualDir, so the list includes the new directory.
			Refresh();
			return virtualDirectory;
		}
		

		/// <summary>
		/// Makes the given sub folder an application
		/// </summary>
		/// <param name="subFolder"></param>
		/// <returns></returns>
		public VirtualDirectory ConvertToApplication(String subFolder)
		{
			// The subfolder is resolved against the root's physical path. For example, "C:\site"
			// and "app" give "C:\site\app".
			VirtualDirectory virtualDirectory = AddVirtualDirectory(subFolder, Path.Combine(WebVirtualDir.PhysicalPath, subFolder));
			virtualDirectory.CreateApp();
			Refresh();
			return virtualDirectory;
		}

		/// <summary>
		/// Apply Aspnet V2 to website
		/// </summary>
		public void ApplyASPNETV2()
		{
			string runtimeDir = RuntimeEnvironment.GetRuntimeDirectory();
			String path = Path.Combine(runtimeDir, "Aspnet_regiis.exe");
			// The target is passed as "W3SVC/<id>", for example "-s W3SVC/4".
			String argument = "-s W3SVC/" + SiteID.ToString();
			
			// The tool runs on the local machine and is not waited on; only its handle is released.
			using (Process.Start (path, argument))
			{
			}
		}

		#endregion

    }
}
