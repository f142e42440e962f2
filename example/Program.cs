using System;
using Alrato.Alvivel.Framework.General.DirectoryManager.IIS;

namespace Alrato.Alvivel.Framework.General.DirectoryManager.Example
{
	/// <summary>
	/// Prints a web service: version, pools and sites. Given a site name, a port and a folder too,
	/// it first creates that site, makes its subfolder "app" an application and starts it.
	/// </summary>
	public static class Program
	{
		public static void Main(String[] args)
		{
			Service service = new Service(args.Length > 0 ? args[0] : "localhost");
			if (args.Length >= 4)
			{
				WebSite webSite = service.AddWebSite(args[1], Int32.Parse(args[2]), args[3], service.ApplicationPools[0]);
				webSite.ConvertToApplication("app");
				webSite.Start();
				service.Refresh();
			}

			Console.WriteLine("IIS {0}.{1}, IsUnderNT: {2}", service.MajorVersionNumber, service.MinorVersionNumber, service.IsUnderNT);
			foreach (AppPool appPool in service.ApplicationPools)
			{
				Console.WriteLine("Application pool: {0}", appPool.Name);
			}
			foreach (WebSite webSite in service.WebSites)
			{
				Console.WriteLine("Site {0}: {1}, {2}, {3}", webSite.SiteID, webSite.DisplayName, webSite.State, webSite.PhysicalPath);
				foreach (VirtualDirectory virtualDirectory in webSite.VirtualDirectories)
				{
					Console.WriteLine("\t{0}: {1}", virtualDirectory.Name, virtualDirectory.PhysicalPath);
				}
			}
		}
	}
}
