/*
 * Checks the guards the wrappers keep: a wrapper refuses a node of another class, a property
 * refuses a value of another type, and property names that are unknown or repeated are reported.
 */
using System;
using Alrato.Alvivel.Framework.General.DirectoryManager.Common;
using Alrato.Alvivel.Framework.General.DirectoryManager.IIS;
using Xunit;

namespace Alrato.Alvivel.Framework.General.DirectoryManager.Tests
{
	/// <summary>
	/// The rules that the jobs rest on.
	/// </summary>
	public class RuleTests : MetaBaseTest
	{
		[Fact]
		public void WrapperOnNodeOfAnotherClassThrows()
		{
			Service service = new Service("localhost");

			// Assert.Throws matches the exact type, so these guards must throw Exception itself,
			// not a subclass such as COMException.
			Assert.Throws<Exception>(() => new AppPool(service.ServiceEntry));
			Assert.Throws<Exception>(() => new WebSite(service.ServiceEntry, service));
		}

		[Fact]
		public void PropertyValueRefusesValueOfAnotherType()
		{
			WebSite webSite = new Service("localhost").WebSites[0];

			Assert.Throws<Exception>(() => webSite.Properties["ServerComment"].Value = 5);
		}

		[Fact]
		public void PropertyValuesGivesNullForUnknownNameAndErrorForRepeatedName()
		{
			WebSite webSite = new Service("localhost").WebSites[0];

			Assert.Null(webSite.Properties["NoSuchProperty"]);
			Assert.True(new PropertyValues(webSite.WebSiteEntry, new String[] { "ServerComment", "ServerComment" }).HasError);
		}
	}
}
