/*
 * Tests the plug-in from Rhino's side. The first test loads the plug-in and runs the SIMOLauncher
 * script on a panel that is already started. It expects one more licence error and console
 * messages about the launch and the panel that cannot be created. The second test checks the
 * document name, branding, colour schema and layout file set when the panel starts, and the prompt
 * to register.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ALRADOR.Models;
using ALRADOR.Rhinoceros;
using ALRADOR.Utils;
using ALRADOR.ViewModels.ViewModels;
using Rhino;
using Rhino.PlugIns;
using Xunit;

namespace ALRADOR.Tests
{
    public class PlugInTests
    {
        [Fact]
        public async Task LauncherChecksTheLicenseAgainAndReportsThePanelItCannotShowWithoutWpf()
        {
            var vm = await TestHost.StartPanel(TestHost.NewDocument());
            int error = 0;
            vm.LaunchErrorLicenseTriggered += (s, e) => error++;

            string output = await TestHost.Console(async () =>
            {
                Assert.True(PlugIn.LoadPlugIn(typeof(ALRADORRhinocerosPlugIn)));
                Assert.True(RhinoApp.RunScript("SIMOLauncher", false));
                await TestHost.WaitFor(() => error == 1);
            });
            Assert.Contains("Launching the SIMO Rhino plugin", output);
            Assert.Contains("Unable to create the panel BRATETIAWpfHost", output);
        }

        [Fact]
        public async Task PanelStartSetsBrandingStyleAndLayoutFileAndReportsTheMissingLicense()
        {
            var doc = TestHost.NewDocument();
            MainViewModel vm = null;
            // Output is captured around the start, because the missing-licence prompt is written
            // while the panel starts.
            string output = await TestHost.Console(async () => vm = await TestHost.StartPanel(doc));

            Assert.Equal("Site.3dm", vm.Docname);
            Assert.Equal("SIMO", vm.BrandingVM.Title);
            Assert.Equal("Site.3dm", vm.ColorsVM.FileName);
            Assert.Equal("ALRADOR-L3", vm.ColorsVM.SelectedColorSchema.Name);
            Assert.Empty(Misc.RecoverFile<List<LayoutModel>>(Misc.GetLocalPath(vm.BrandingVM.LayoutFileName)));
            Assert.Equal("Visible", vm.IsShowALRADORButton);
            Assert.Contains("Please click on Register", output);

            // A document never saved has no name yet.
            Assert.Equal("Template.3dm", (await TestHost.StartPanel(RhinoDoc.Create(null))).ColorsVM.FileName);
        }
    }
}
