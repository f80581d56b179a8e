/*
 * Drives the colour-style view models against a panel started on an in-memory Rhino document. The
 * tests cover adding styles from a folder, picking one through a prompt so the panel refreshes,
 * generating programme layers with one render material per label, and remembering the chosen style
 * per model file across saves and reopens. Style files are written to fresh temporary folders, so
 * the tests don't see each other's files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
    public class ColorStyleTests
    {
        /// <summary>
        /// Writes a style file of two programme labels in the given colours.
        /// </summary>
        static string WriteStyle(string folder, string name, byte red, byte green)
        {
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, name + ".json");
            // The JSON maps each label to an RGB triple; red sits only in Residential and green
            // only in Office, so a later assertion tells which file's colours were applied.
            File.WriteAllText(path, "{ \"Residential\": [" + red + ", 0, 0], \"Office\": [0, " + green + ", 0] }");
            return path;
        }

        /// <summary>
        /// The "N" format gives 32 hex digits with no hyphens, so each call names a new folder.
        /// </summary>
        static string NewFolder() => Path.Combine(Path.GetTempPath(), "alrador-styles-" + Guid.NewGuid().ToString("N"));

        [Fact]
        public async Task StyleListHoldsTheBuiltInAndChosenStylesAndSelectingOneRefreshes()
        {
            var vm = await TestHost.StartPanel(TestHost.NewDocument());
            var colors = vm.ColorsVM;
            Assert.Equal("ALRADOR-L3", colors.SelectedColorSchema.Name);
            Assert.Equal("ALRADOR3", colors.SelectedColorSchema.Prefix);
            Assert.Contains(colors.SelectedColorSchema, colors.ColorSchemas);

            colors.CustomFolderPath = NewFolder();
            WriteStyle(colors.CustomFolderPath, "Ocean Blue", 1, 2);
            // A style file in the custom folder joins the list after the built-in styles, which is
            // why it is read with Last.
            colors.AddCustomColorSchemas();
            Assert.Equal("Ocean Blue", colors.ColorSchemas.Last().Name);

            int refreshed = 0;
            vm.AutoRefreshTriggered += (s, e) => refreshed++;
            // The prompt is a separate view model, yet selecting in it changes the running panel's
            // colours and raises its refresh event, as the assertions below show.
            var prompt = new ColorPromptVM();
            Assert.Equal("ALRADOR-L3", prompt.SelectedSchema.Name);
            prompt.SelectedSchema = prompt.ColorSchemas.Single(x => x.Name == "Ocean Blue");
            var view = new FakeView();
            prompt.SelectSchemaCommand.Execute(view);

            // Residential becomes [1, 0, 0] because the "Ocean Blue" file was written with red =
            // 1.
            Assert.Equal(new List<byte> { 1, 0, 0 }, colors.ColorsByUser["Residential"]);
            Assert.Equal(1, refreshed);
            Assert.True(view.Closed);
        }

        [Fact]
        public async Task GenerateLayersMakesColouredLayersWithMaterialsAndRemovesUnusedOnes()
        {
            var doc = TestHost.NewDocument();
            var vm = await TestHost.StartPanel(doc);
            // The built-in colours are taken before generating, so the children can be compared
            // with them afterwards.
            var builtIn = vm.ColorsVM.ColorsForLayerGeneration;

            var view = new FakeView();
            new LayerPromptVM().GenerateLayersCommand.Execute(view);

            Assert.True(view.Closed);
            var parent = doc.Layers.FindName("programme");
            Assert.Equal(parent.Index, doc.Layers.CurrentLayerIndex);
            Assert.Equal(new[] { 26, 87, 128 }, new[] { (int)parent.Color.R, parent.Color.G, parent.Color.B });
            var children = doc.Layers.Where(x => x.ParentLayerId == parent.Id).ToList();
            Assert.Equal(builtIn.Keys.OrderBy(x => x), children.Select(x => x.Name).OrderBy(x => x));
            foreach (var child in children)
            {
                Assert.Equal(builtIn[child.Name], new List<byte> { child.Color.R, child.Color.G, child.Color.B });
                // Each material name is the style prefix "ALRADOR3", an underscore, then the layer
                // name.
                Assert.Equal("ALRADOR3_" + child.Name, child.RenderMaterial.Name);
            }

            var prompt = new LayerPromptVM { SelectedSchema = new SchemaModel(WriteStyle(NewFolder(), "Test Style", 200, 100)) };
            prompt.GenerateLayersCommand.Execute(new FakeView());

            // Single also checks that a second generation reuses the Residential layer instead of
            // adding another one.
            var residential = doc.Layers.Single(x => x.Name == "Residential");
            Assert.Equal(200, residential.Color.R);
            Assert.Equal("TES_Residential", residential.RenderMaterial.Name);
            var materials = doc.RenderMaterials.Select(x => x.Name).ToList();
            Assert.DoesNotContain("ALRADOR3_Residential", materials);
            Assert.Contains("TES_Office", materials);
            // The old "ALRADOR3_" materials are replaced and don't pile up, so there is one
            // material per child layer.
            Assert.Equal(children.Count, materials.Count);
        }

        [Fact]
        public async Task SavedStyleIsRestoredForItsDocumentAndAnUnknownDocumentGetsTheDefaultLayers()
        {
            PlugIn.LoadPlugIn(typeof(ALRADORRhinocerosPlugIn));
            var doc = TestHost.NewDocument();
            // A save before any panel exists stores nothing and does not throw.
            MainViewModel.Instance = null;
            doc.SaveAs(@"C:\models\Site.3dm");
            // This first panel is opened only to learn the built-in folder; a style written there
            // is listed among the panel's styles.
            string builtInFolder = (await TestHost.StartPanel(doc)).ColorsVM.DefaultFolderPath;
            string style = WriteStyle(builtInFolder, "Memory Style", 7, 8);
            try
            {
                var vm = await TestHost.StartPanel(doc);
                vm.ColorsVM.UpdateColorsSchema(vm.ColorsVM.ColorSchemas.Single(x => x.Name == "Memory Style"));
                // Saving records the selected style under the model's file name, "Site.3dm", in
                // the layout file read back below.
                doc.SaveAs(@"C:\models\Site.3dm");

                var layouts = Misc.RecoverFile<List<LayoutModel>>(Misc.GetLocalPath(vm.BrandingVM.LayoutFileName));
                Assert.Equal("Memory Style", layouts.Single(x => x.FileName == "Site.3dm").LayoutName);

                var restored = await TestHost.StartPanel(doc);
                Assert.Equal("Memory Style", restored.ColorsVM.SelectedColorSchema.Name);
                Assert.Equal(new List<byte> { 7, 0, 0 }, restored.ColorsVM.ColorsByUser["Residential"]);

                // Opening another model moves the panel to its file name; with no saved style for
                // it, the default programme layer is made.
                var other = RhinoDoc.Open(@"C:\models\Other.3dm");
                Assert.Equal("Other.3dm", restored.ColorsVM.FileName);
                Assert.NotNull(other.Layers.FindName("ALRADORProgramme"));
            }
            finally
            {
                // The style sits in the shared built-in folder, so it is removed even when an
                // assertion fails.
                File.Delete(style);
            }
        }
    }
}
