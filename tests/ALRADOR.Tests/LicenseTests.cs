/*
 * Tests the licence flow of the panel's view model against a local licence service, whose Requests
 * list the tests compare with licence ids. Each test first calls TestHost.NewDocument, which
 * points ALRADOR_LICENSE_URL at that service and deletes the cached licence file. It then starts
 * the panel or a prompt and checks the cached file, the error events raised, the
 * "Visible"/"Hidden" strings and the URL the ApiClient last used. CacheRefusedLicense writes a
 * refused licence with a chosen request time, so a test can decide whether the cached licence is
 * old enough to be asked for again.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ALRADOR.APIClient;
using ALRADOR.Models;
using ALRADOR.Utils;
using ALRADOR.ViewModels.ViewModels;
using Xunit;

namespace ALRADOR.Tests
{
    public class LicenseTests
    {
        /// <summary>
        /// Caches a refused licence, asked for that many days ago, as LicenseVM stores one.
        /// </summary>
        static void CacheRefusedLicense(string licenseId, double daysAgo)
        {
            // The request time is written in UTC with the invariant culture and a fixed pattern,
            // so its age is daysAgo whatever the machine's culture; " -- " matches what an error
            // licence carries.
            var license = new LicenseModel { License_id = licenseId, Valid = false, Valid_to = " -- ", RequestedOn = DateTime.UtcNow.AddDays(-daysAgo).ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss", CultureInfo.InvariantCulture) };
            // The file goes to the same LicensePath that NewDocument deletes, so it lasts only
            // until the next test starts.
            Misc.CreateFileAndStoreInfo(TestHost.LicensePath, Newtonsoft.Json.JsonConvert.SerializeObject(license));
        }

        [Fact]
        public async Task RefusedLicenseLimitsThePanelAndRaisesTheEmptyThenTheGeneralError()
        {
            var doc = TestHost.NewDocument();
            int empty = 0, error = 0;
            // Handlers are added in the join callback, which runs before the first check ends, so
            // the empty-licence event raised at start is counted.
            var vm = await TestHost.StartPanel(doc, v =>
            {
                v.LaunchErrorEmptyLicenseTriggered += (s, e) => empty++;
                v.LaunchErrorLicenseTriggered += (s, e) => error++;
            });

            Assert.Equal(1, empty);
            // With nothing cached, the first request carries an empty id.
            Assert.Equal("", TestHost.Server.Requests.Last());
            Assert.False(vm.LicenseVM.License.Valid);
            Assert.Equal("License not valid", vm.LicenseVM.License.Message);
            Assert.Equal("Visible", vm.IsRegisterEnabled);
            Assert.Equal("Hidden", vm.IsChangeEnabled);
            // A refused licence is not written to the cache.
            Assert.False(File.Exists(TestHost.LicensePath));
            Assert.Null(vm.SelectedObjects);
            Assert.Equal("Click on Select to start checking objects", vm.Message);

            // The limited Select only raises the licence error.
            vm.SelectObjectsCommand.Execute(null);
            Assert.Equal(1, error);

            // Another call raises the general error a second time, asynchronously, while the
            // empty-licence count stays at one.
            vm.LimitPluginCapabilities();
            await TestHost.WaitFor(() => error == 2);
            Assert.Equal(1, empty);
        }

        [Fact]
        public async Task UnreachableServiceGivesTheErrorLicense()
        {
            TestHost.NewDocument();
            // The port was free a moment ago and nothing listens on it, so the request fails and
            // GetLicenseAsync must return the error licence instead of throwing.
            Environment.SetEnvironmentVariable("ALRADOR_LICENSE_URL", "http://127.0.0.1:" + TestHost.FreePort() + "/check/");
            try
            {
                var license = await new ApiClient().GetLicenseAsync();
                Assert.Equal(" -- ", license.License_id);
                Assert.Equal(" -- ", license.Valid_to);
                Assert.False(license.Valid);
                Assert.Equal("License not valid", license.Message);
            }
            finally
            {
                // The URL is set back to the local service because later tests share this
                // process's environment.
                TestHost.NewDocument();
            }
        }

        [Fact]
        public async Task CachedLicenseIsAskedForAgainOnlyWhenOlderThanDaysToCheck()
        {
            var doc = TestHost.NewDocument();
            // Under a day short of the limit, also where the local zone is hours ahead of UTC.
            CacheRefusedLicense("recent-id", 13.8);
            // The recent cached licence is loaded, and its id is never sent to the service.
            var vm = await TestHost.StartPanel(doc);
            Assert.Equal("recent-id", vm.LicenseVM.License.License_id);
            Assert.DoesNotContain("recent-id", TestHost.Server.Requests);

            // Fifteen days is past the limit, so the next check asks the service with the cached
            // id.
            CacheRefusedLicense("old-id", 15);
            vm.LimitPluginCapabilities();
            await TestHost.WaitFor(() => TestHost.Server.Requests.Contains("old-id"));
            Assert.EndsWith("/check/old-id", vm.LicenseVM.ApiClient.Url);
        }

        [Fact]
        public async Task RegisterAsksTheServiceWithTheUserIdAndKeepsThePromptOpenWhenRefused()
        {
            var vm = await TestHost.StartPanel(TestHost.NewDocument());
            int error = 0;
            vm.LaunchErrorLicenseTriggered += (s, e) => error++;
            var view = new FakeView();

            // The prompt is never given the panel, yet its request shows up in the panel's
            // ApiClient URL.
            var prompt = new RegisterPromptVM { UserId = "user-42" };
            prompt.RegisterCommand.Execute(view);

            await TestHost.WaitFor(() => error == 1);
            Assert.EndsWith("/check/user-42", vm.LicenseVM.ApiClient.Url);
            Assert.Equal("user-42", TestHost.Server.Requests.Last());
            // The service refuses the id, so the view passed to the command stays open.
            Assert.False(view.Closed);
        }

        [Fact]
        public async Task ChangeDeletesTheCachedLicenseAndAsksWithTheNewId()
        {
            var doc = TestHost.NewDocument();
            CacheRefusedLicense("cached-id", 1);
            var vm = await TestHost.StartPanel(doc);

            var prompt = new ChangePromptVM { UserId = "new-id" };
            prompt.ChangeCommand.Execute(new FakeView());

            // The cache file is already gone when Execute returns. The request for the new id
            // finishes later, which the test waits for through IsChanging.
            Assert.False(File.Exists(TestHost.LicensePath));
            await TestHost.WaitFor(() => !vm.LicenseVM.IsChanging);
            Assert.Equal("new-id", vm.LicenseVM.License.License_id);
            Assert.Contains("new-id", TestHost.Server.Requests);
        }

        [Fact]
        public async Task LicenseInfoShowsTheLicenseIdAndValidTo()
        {
            var vm = await TestHost.StartPanel(TestHost.NewDocument());
            // The id set here is the one sent by the check that LimitPluginCapabilities starts.
            vm.LicenseVM.ApiClient.UpdateUserId("info-id");
            vm.LimitPluginCapabilities();
            await TestHost.WaitFor(() => vm.LicenseVM.License.License_id == "info-id");

            string output = await TestHost.Console(() =>
            {
                vm.LicenseInfoCommand.Execute(null);
                return Task.CompletedTask;
            });
            Assert.Contains("License info", output);
            Assert.Contains("License ID:\tinfo-id", output);
            // A refused licence's Valid_to is " -- ", so two tabs are followed by that text with
            // its leading space.
            Assert.Contains("Valid To:\t\t -- ", output);
        }
    }
}
