/*
 * Reads back what the wrappers wrote to the metabase file, mostly through a second Service, so
 * only what reached the file counts.
 */
using System;
using System.Linq;
using Alrato.Alvivel.Framework.General.DirectoryManager.IIS;
using Xunit;

namespace Alrato.Alvivel.Framework.General.DirectoryManager.Tests
{
	/// <summary>
	/// The faults mended in the jobs of src/.
	/// </summary>
	public class FaultTests : MetaBaseTest
	{
		[Fact]
		public void PortOccupiedWhenSiteIsBound()
		{
			Service service = new Service("localhost");

			// The starting store binds site 1 to port 80, and no site uses 8080.
			Assert.True(service.PortOccupied(80));
			Assert.False(service.PortOccupied(8080));
		}

		[Fact]
		public void AddWebSiteRunsSiteInGivenPool()
		{
			Service service = new Service("localhost");
			service.AddWebSite("Shop", 8080, "/srv/shop", service.ApplicationPools[0]);

			WebSite webSite = new Service("localhost").WebSites.Single(site => site.ServerComment == "Shop");
			Assert.Equal("DefaultAppPool", webSite.WebVirtualDir.Properties["AppPoolId"].StringValue);
		}

		[Fact]
		public void WebVirtualDirReadsAccessScript()
		{
			Assert.True(new Service("localhost").WebSites[0].WebVirtualDir.AccessScript);
		}

		[Fact]
		public void PortIsTakenFromBindingWithAddressAndHost()
		{
			WebSite webSite = new Service("localhost").WebSites[0];
			// Port comes from the middle field of address:port:host, so here it is 8080 and
			// neither the address nor the host.
			webSite.ServerBindings = "10.0.0.5:8080:shop.example";
			webSite.CommitChanges();

			Service service = new Service("localhost");
			Assert.Equal(8080, service.WebSites[0].Port);
			Assert.True(service.PortOccupied(8080));
		}

		[Fact]
		public void FirstSiteIDIsOne()
		{
			Service service = new Service("localhost");
			// The stub's Delete needs the child's class to equal its first argument, so the site
			// class name goes with the ID; with site 1 gone, numbering starts again at 1.
			service.ServiceEntry.Invoke("Delete", WebSite.SCHEMA_CLASS_NAME, "1");

			Assert.Equal(1, new Service("localhost").GetNextAvailableSiteID());
		}

		[Fact]
		public void PropertyIsClearedBySettingNull()
		{
			WebSite webSite = new Service("localhost").WebSites[0];
			// A null value empties the collection and marks it changed, so the commit removes
			// every ServerComment value from the node.
			webSite.ServerComment = null;
			webSite.CommitChanges();

			Assert.False(new Service("localhost").WebSites[0].Properties.HasProperty("ServerComment"));
		}

		[Fact]
		public void DisposeReleasesTheEntry()
		{
			Service service = new Service("localhost");
			service.Dispose();

			// Children binds first, and a disposed entry throws there.
			Assert.Throws<ObjectDisposedException>(() => service.ServiceEntry.Children);
		}
	}
}
