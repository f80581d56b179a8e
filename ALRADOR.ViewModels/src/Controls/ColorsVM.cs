/*
 * Finds colour-schema JSON files, each mapping a label to RGB bytes, in a folder beside the
 * executing assembly and optionally in a custom folder. It keeps two independently selected
 * schemas, one for chart colours and one for layer generation. The constructor must run its steps
 * in order: folder path, then schema list, then both selections, because the default selection is
 * looked up by name in the freshly built list and its file is then read. MakeRhinoLayers only
 * raises an event, and its handlers do the layer work.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ALRADOR.Models;
using ALRADOR.ViewModels.ViewModels;
using System.Collections.ObjectModel;

namespace ALRADOR.ViewModels.Controls
{
    public class ColorsVM
    {
        #region Properties
        public string FileName { get; set; }
        public string DefaultFolderPath { get; set; }

        /// <summary>
        /// Relative folder, combined with the assembly's directory in GetDefaultFolderPath.
        /// </summary>
        public string LayoutsFolderPath { get; set; } = @"EmbeddedResources\color-schemas\";

        /// <summary>
        /// Empty means no custom folder, so AddCustomColorSchemas adds nothing.
        /// </summary>
        public string CustomFolderPath { get; set; } = string.Empty;

        public string ParentLayer { get; set; } = "ALRADORProgramme";
        public ObservableCollection<SchemaModel> ColorSchemas { get; set; }

        public SchemaModel SelectedColorSchema { get; set; }
        public SchemaModel SelectedLayerGenerator { get; set; }

        public Dictionary<string, List<byte>> ColorsByUser { get; set; }

        public Dictionary<string, List<byte>> ColorsForLayerGeneration { get; set; }

        #endregion

        /// <summary>
        /// Raised by MakeRhinoLayers; with no subscriber the call does nothing.
        /// </summary>
        public EventHandler MakeRhinoLayersTriggered;

        #region Methods

        public ColorsVM()
        {
            GetDefaultFolderPath();

            UpdateSchemas();

            UpdateColorsSchema();

            UpdateColorsLayersGeneration();
        }

        void GetDefaultFolderPath()
        {
            // CodeBase is a file URI, so it goes through Uri to get a local path the file system
            // can use, before its folder is taken.
            string path = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
            DefaultFolderPath = Path.Combine(path, LayoutsFolderPath);
        }

        /// <summary>
        /// A new collection object replaces the old one, so code that kept the previous instance
        /// still sees the old list, while the prompts' ColorSchemas getters read it afresh each
        /// time. Files from the default folder come before custom ones.
        /// </summary>
        public void UpdateSchemas()
        {
            InitializeSchemasList();

            GetColorSchemas();

            AddCustomColorSchemas();
        }

        void GetColorSchemas()
        {
            // GetFiles is called with no pattern, so every file in the folder becomes a schema
            // whatever its extension; a missing folder makes GetFiles throw.
            var directory = Directory.GetFiles(DefaultFolderPath);

            foreach (var file in directory)
            {
                ColorSchemas.Add(new SchemaModel(file));
            }
        }

        /// <summary>
        /// Passing null selects the default schema. The chosen file is read at once, so
        /// ColorsByUser matches SelectedColorSchema after this returns.
        /// </summary>
        public void UpdateColorsSchema(SchemaModel value = null)
        {
            SelectedColorSchema = GetSelectedColorSchema(value);

            ColorsByUser = GetSchemaColors();
        }

        /// <summary>
        /// Works like UpdateColorsSchema but for the layer-generation selection; neither selection
        /// affects the other.
        /// </summary>
        public void UpdateColorsLayersGeneration(SchemaModel value = null)
        {
            SelectedLayerGenerator = GetSelectedColorSchema(value);

            ColorsForLayerGeneration = GetLayerGenerationColors();
        }

        /// <summary>
        /// With no value given, the first schema whose name contains "ALRADOR-L3" is returned; First
        /// throws if none is found.
        /// </summary>
        public SchemaModel GetSelectedColorSchema(SchemaModel value = null)
        {
            if (value != null)
            {
                return value;
            }
            else
            {
                return ColorSchemas.Where(x => x.Name.Contains("ALRADOR-L3")).First();
            }
        }

        Dictionary<string, List<byte>> GetSchemaColors()
        {
            var json = File.ReadAllText(SelectedColorSchema.Path);
            // The JSON must be an object whose values are arrays of small integers, for example a
            // label Office mapped to [26, 87, 128].
            return JsonConvert.DeserializeObject<Dictionary<string, List<byte>>>(json);
        }

        Dictionary<string, List<byte>> GetLayerGenerationColors()
        {
            var json = File.ReadAllText(SelectedLayerGenerator.Path);
            return JsonConvert.DeserializeObject<Dictionary<string, List<byte>>>(json);
        }

        void InitializeSchemasList()
        {
            ColorSchemas = new ObservableCollection<SchemaModel>();
        }

        public void AddCustomColorSchemas()
        {
            if (!String.IsNullOrEmpty(CustomFolderPath))
            {
                var directory = Directory.GetFiles(CustomFolderPath);

                foreach (var file in directory)
                {
                    ColorSchemas.Add(new SchemaModel(file));
                }
            }
        }

        public void MakeRhinoLayers()
        {
            MakeRhinoLayersTriggered?.Invoke(this, new EventArgs());
        }


        #endregion
    }
}
