using System;
using System.IO;
using DalviVia.LicenseManager;
using Xunit;

namespace WizzForms.Tests.License
{
    public class LicenseTests
    {
        [Fact]
        public void TheTrialScansAreKeptUnderTheAppPathAndCountDownAcrossPrograms()
        {
            string appPath = TestHost.NewTempDirectory();

            int[] first = TestHost.InFreshDomain(path =>
            {
                LicenseProvider.SetAppPath(path);
                int start = DalviVia.LicenseManager.License.License.ScanRemainder;
                DalviVia.LicenseManager.License.License.ScanRemainder--;
                return new[] { start, DalviVia.LicenseManager.License.License.IsRegistered() ? 1 : 0, DalviVia.LicenseManager.Utils.IsPlusEditionOrHigher() ? 1 : 0 };
            }, appPath);
            Assert.Equal(new[] { 30, 0, 0 }, first);

            int second = TestHost.InFreshDomain(path =>
            {
                LicenseProvider.SetAppPath(path);
                return --DalviVia.LicenseManager.License.License.ScanRemainder;
            }, appPath);
            Assert.Equal(28, second);
            Assert.Equal("28", File.ReadAllText(Path.Combine(appPath, "Trial.dat")));
        }

        [Fact]
        public void ComputerIdIsStableAndRenewalIsAskedOnlyNearTheEnd()
        {
            string id = DalviVia.LicenseManager.License.License.ComputerID;
            Assert.Matches("^[0-9A-F]{4}(-[0-9A-F]{4}){4}$", id);
            Assert.Equal(id, TestHost.InFreshDomain(() => DalviVia.LicenseManager.License.License.ComputerID));

            Assert.False(DalviVia.LicenseManager.License.License.IsLicenseNearExpirience().IsNecessaryUpdate());
            Assert.True(new ExpiriedProgam(DateTime.Now.AddDays(10)).IsNecessaryUpdate());
            Assert.False(new ExpiriedProgam(DateTime.Now.AddDays(60)).IsNecessaryUpdate());
        }
    }
}
