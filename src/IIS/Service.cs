using System;
using System.IO;
using System.DirectoryServices;
using System.Diagnostics;
using System.Collections.Generic;
using Alrato.Alvivel.Framework.General.DirectoryManager.Base;

namespace Alrato.Alvivel.Framework.General.DirectoryManager.IIS
{
	/// <summary>
	/// Root wrapper for a web service. It collects sites, the pools container and the info node
	/// from the children of W3SVC.
	/// </summary>
	public class Service : BaseEntry
	{
		#region constants
		public const String SCHEMA_CLASS_NAME = "IIsWebService";
		#endregion
		#region members
		AppPools appPools;
		#endregion

		#region constructors
		/// <summary>
		/// Creates an instances of the IIS Service
		/// </summary>
		/// <param name="serviceAddress"></param>
		public Service(String serviceAddress)
			: base("IIS://" + serviceAddress + "/W3SVC")
		{
			ServiceAddress = serviceAddress;
			// The schema is built after the base Refresh, so IsUnderNT cannot be used while
			// HandleChild runs.
			Schema = new Schema(ServiceAddress);
		}
		#endregion

		#region overrides
		protected override void HandleChild(DirectoryEntry child)
		{
			// The order of tests matters only if a child matches more than one class. Each child
			// is assigned to at most one wrapper.
			if (AppPools.IsAppPools(child))
			{
				appPools = new AppPools(child);
			}
			else
			if (WebSite.IsWebSite(child))
			{
				WebSites.Add(new WebSite(child, this));
			}
			else
			if (Info.IsInfo(child))
			{
				// Info is replaced on each matching child and is never cleared in BeforeRefresh. A
				// previous Info stays if none is found.
				Info = new Info(child, this);
			}
		}

		protected override void BeforeRefresh()
		{
			// If no pools child exists after a refresh, appPools stays null.
			appPools = null;
			WebSites = new List<WebSite>();
		}

		protected override String SchemaClassName { get { return SCHEMA_CLASS_NAME; } }
		#endregion

		#region properties
		public DirectoryEntry ServiceEntry 
		{
			get { return SourceEntry; }
		}

		public List<AppPool> ApplicationPools
		{
			// This throws if no pools container was found during the last Refresh.
			get { return appPools.ApplicationPools; }
		}

		public List<WebSite> WebSites
		{
			get { return webSites; }
			private set { webSites = value; }
		}
		private List<WebSite> webSites;

		public String ServiceAddress
		{
			get { return serviceAddress; }
			private set { serviceAddress = value; }
		}
		private String serviceAddress;

		public Schema Schema
		{
			get { return schema; }
			private set { schema = value; }
		}
		private Schema schema;

		public Info Info
		{
			get { return info; }
			private set { info = value; }
		}
		private Info info;

		public Boolean IsUnderNT
		{
			get { return Schema.AppIsolated.IsUnderNT; }
		}
		#endregion

		#region public functions
		public static bool IsService(DirectoryEntry entry)
		{
			return (entry.SchemaClassName == SCHEMA_CLASS_NAME);
		}

		/// <summary>
		/// The readed major version number 
		/// </summary>
		public int MajorVersionNumber
		{
			// This needs an Info child. The value comes from the properties read at the last
			// refresh.
			get {  return Info.MajorIIsVersionNumber; }
		}

		/// <summary>
		/// The readed minor version number 
		/// </summary>
		public int MinorVersionNumber
		{
			get { return Info.MinorIIsVersionNumber; }
		}

		/// <summary>
		/// Gets the last available site id.
		/// </summary>
		/// <returns></returns>
		public int GetNextAvailableSiteID()
		{
			// The next ID is one above the highest existing site ID. For example, sites 1, 2 and 5
			// give 6, and no site gives 1. Gaps are never reused.
			int lastSiteID = 0;
			foreach (WebSite webSite in WebSites)
			{
				if (lastSiteID < webSite.SiteID)
				{
					lastSiteID = webSite.SiteID;
				}
			}
			return lastSiteID + 1;
		}

		/// <summary>
		/// Checks wether a port is occupied or not
		/// </summary>
		/// <param name="port"></param>
		/// <returns></returns>
		public bool PortOccupied(int port)
		{
			foreach (WebSite webSite in WebSites)
			{
				if (webSite.Port == port)
				{
					return true;
				}
			}
			return false;
		}


		/// <summary>
		/// Create a webSite
		/// </summary>
		/// <param name="siteName"></param>
		/// <param name="port"></param>
		/// <param name="physicalPath"></param>
		/// <returns></returns>
		public WebSite AddWebSite(String siteName, Int32 port, String physicalPath)
		{
			return AddWebSite(siteName, port, physicalPath, null);
		}

		/// <summary>
		/// Create a webSite
		/// </summary>
		/// <param name="siteName"></param>
		/// <param name="port"></param>
		/// <param name="physicalPath"></param>
		/// <param name="appPool"></param>
		/// <returns></returns>
		public WebSite AddWebSite(String siteName, Int32 port, String physicalPath, AppPool appPool)
		{
			if (PortOccupied(port))
			{
				throw new Exception (String.Format("Port {0} is occupied", port.ToString()));
			}

			WebSite webSite = WebSite.Create(this, siteName, port, physicalPath);
			if (appPool != null)
			{
				webSite.WebVirtualDir.Properties.SetPropertyValue("AppPoolId", appPool.Name);
				webSite.WebVirtualDir.CommitChanges();
			}

			// The site list is reloaded so it includes the site just created.
			Refresh();
			return webSite;
		}

		/// <summary>
		/// Restarts iis.
		/// </summary>
		public void Restart()
		{
            // iisreset is run from the system folder of the local machine, and is given
            // ServiceAddress as the computer to reset.
            string systemDir = Environment.GetFolderPath(Environment.SpecialFolder.System);
            String path = Path.Combine(systemDir, "iisreset.exe");

            
            using (Process process = Process.Start(path, new String[] { ServiceAddress }))
            {
                // Blocks until the reset has finished.
                process.WaitForExit();
            }
		}
		#endregion

	}
}
