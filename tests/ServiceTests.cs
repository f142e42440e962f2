/*
 * Runs each job of Service and its wrappers against the metabase file and reads the result back,
 * mostly through a second Service, so that values held in memory cannot make a test pass. The
 * reads assume a store with one pool, DefaultAppPool, and one site, 1, on port 80 at
 * C:\Inetpub\wwwroot with no virtual directories, as ReadsService asserts.
 */
using System;
using System.IO;
using System.Linq;
using Alrato.Alvivel.Framework.General.DirectoryManager.IIS;
using Xunit;

namespace Alrato.Alvivel.Framework.General.DirectoryManager.Tests
{
	/// <summary>
	/// One test a job of Service and of the wrappers it hands out.
	/// </summary>
	public class ServiceTests : MetaBaseTest
	{
		[Fact]
		public void ReadsService()
		{
			Service service = new Service("localhost");

			Assert.Equal(6, service.MajorVersionNumber);
			Assert.Equal(0, service.MinorVersionNumber);
			Assert.False(service.IsUnderNT);
			Assert.Equal("DefaultAppPool", Assert.Single(service.ApplicationPools).Name);
			WebSite webSite = Assert.Single(service.WebSites);
			Assert.Equal(1, webSite.SiteID);
			// DisplayName joins ServerComment and port with a colon: "Default Web Site" and 80
			// give "Default Web Site:80".
			Assert.Equal("Default Web Site:80", webSite.DisplayName);
			Assert.Equal(@"C:\Inetpub\wwwroot", webSite.PhysicalPath);
			Assert.Empty(webSite.VirtualDirectories);
		}

		[Fact]
		public void CreatesSite()
		{
			new Service("localhost").AddWebSite("Shop", 8080, "/srv/shop");

			Service service = new Service("localhost");
			WebSite webSite = service.WebSites.Single(site => site.ServerComment == "Shop");
			// Site 1 already exists, so the new site gets the next ID, 2.
			Assert.Equal(2, webSite.SiteID);
			// Only the port is given, so the address and host fields stay empty.
			Assert.Equal(":8080:", webSite.ServerBindings);
			Assert.Equal("/srv/shop", webSite.PhysicalPath);
			// Port 80 is held by site 1, so adding another site on it throws.
			Assert.Throws<Exception>(() => service.AddWebSite("Other", 80, "/srv/other"));
		}

		[Fact]
		public void StartsStopsAndRestartsSite()
		{
			WebSite webSite = new Service("localhost").AddWebSite("Shop", 8080, "/srv/shop");
			// The stub writes ServerState 4 into each new site, which reads as Stopped.
			Assert.Equal(WebSiteStates.Stopped, webSite.State);

			webSite.Start();
			Assert.Equal(WebSiteStates.Started, webSite.State);
			webSite.Stop();
			Assert.Equal(WebSiteStates.Stopped, webSite.State);
			webSite.Restart();
			Assert.Equal(WebSiteStates.Started, webSite.State);
		}

		[Fact]
		public void AddsFindsReplacesAndDeletesVirtualDirectories()
		{
			WebSite webSite = new Service("localhost").WebSites[0];

			webSite.AddVirtualDirectory("docs", "/srv/docs");
			Assert.Equal("/srv/docs", webSite.FindVirtualDirectory("docs").PhysicalPath);
			// Adding a name that already exists replaces the directory rather than adding a second
			// one.
			webSite.AddVirtualDirectory("docs", "/srv/manuals");
			Assert.Equal("/srv/manuals", Assert.Single(webSite.VirtualDirectories).PhysicalPath);

			webSite.FindVirtualDirectory("docs").Delete();
			webSite.Refresh();
			Assert.Null(webSite.FindVirtualDirectory("docs"));
		}

		[Fact]
		public void ConvertsFolderToApplication()
		{
			new Service("localhost").WebSites[0].ConvertToApplication("app");

			VirtualDirectory application = new Service("localhost").WebSites[0].FindVirtualDirectory("app");
			// A converted folder keeps its place under the site root: the root joined with "app".
			Assert.Equal(Path.Combine(@"C:\Inetpub\wwwroot", "app"), application.PhysicalPath);
			Assert.Equal("/LM/W3SVC/1/Root/app", application.Properties["AppRoot"].StringValue);
		}

		[Fact]
		public void CommitsChangedSettings()
		{
			WebSite webSite = new Service("localhost").WebSites[0];
			webSite.ServerComment = "Renamed";
			webSite.Port = 81;
			webSite.CommitChanges();
			VirtualDirectory virtualDirectory = webSite.AddVirtualDirectory("docs", "/srv/docs");
			virtualDirectory.PhysicalPath = "/srv/manuals";
			virtualDirectory.AccessScript = false;
			virtualDirectory.CommitChanges();

			webSite = new Service("localhost").WebSites[0];
			// The renamed comment and the new port give "Renamed:81".
			Assert.Equal("Renamed:81", webSite.DisplayName);
			Assert.Equal("/srv/manuals", webSite.FindVirtualDirectory("docs").PhysicalPath);
			Assert.False(webSite.FindVirtualDirectory("docs").AccessScript);
		}

		[Fact]
		public void RestartsIIS()
		{
			// An iisreset.exe ahead on PATH writes down the arguments it is given.
			String iisReset = Path.Combine(folder, "iisreset.exe");
			// The script records its arguments in a file next to itself.
			File.WriteAllText(iisReset, "#!/bin/sh\necho \"$*\" > '" + iisReset + ".arguments'\n");
			// The shell must read the script as well as run it, so both bits are set.
			File.SetUnixFileMode(iisReset, UnixFileMode.UserRead | UnixFileMode.UserExecute);
			String path = Environment.GetEnvironmentVariable("PATH");
			// The folder goes first, so this script is found ahead of any other iisreset on PATH.
			Environment.SetEnvironmentVariable("PATH", folder + ":" + path);
			try
			{
				new Service("localhost").Restart();
			}
			finally
			{
				// PATH is put back even when Restart throws, so later tests see the original
				// value.
				Environment.SetEnvironmentVariable("PATH", path);
			}

			// Restart hands the server name to iisreset as its only argument.
			Assert.Equal("localhost", File.ReadAllText(iisReset + ".arguments").Trim());
		}
	}
}
