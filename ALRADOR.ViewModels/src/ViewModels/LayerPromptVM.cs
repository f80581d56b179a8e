/*
 * Backs the layer-style prompt, where the user picks a layer-generation schema and a parent layer
 * name. The command stores both in the main view model's ColorsVM, reloads that schema's colours
 * and raises its layer event before closing the view.
 */
using GalaSoft.MvvmLight.Command;
using ALRADOR.Models;
using ALRADOR.Models.Interfaces;
using ALRADOR.ViewModels.Controls;
using System.Collections.ObjectModel;

namespace ALRADOR.ViewModels.ViewModels
{

    public class LayerPromptVM
    {
        public string Title { get; set; } = "Layer Style";

        public string Placeholder { get; set; } = "Type Your Parent Layer Name. Default is “programme”";
        public string ParentLayerName { get; set; }

        public ObservableCollection<SchemaModel> ColorSchemas
        {
            get
            {
                return ViewModels.MainViewModel.Instance.ColorsVM.ColorSchemas;
            }
        }

        public SchemaModel SelectedSchema { get; set; }

        public BrandingVM Branding { get; set; }

        public ICloseable View { get; set; }

        public RelayCommand<ICloseable> GenerateLayersCommand { get; set; }

        public LayerPromptVM()
        {
            Branding = MainViewModel.Instance.BrandingVM;

            GenerateLayersCommand = new RelayCommand<ICloseable>(GenerateLayers);

            // The placeholder is also the initial text, so leaving it unchanged means the default
            // name programme.
            ParentLayerName = Placeholder;

            // Only the layer-generation selection is refreshed here; unlike the colour prompt, the
            // schema list is not rescanned.
            if (MainViewModel.Instance.ColorsVM.SelectedLayerGenerator.Name == "ALRADOR-L3")
            {
                MainViewModel.Instance.ColorsVM.UpdateColorsLayersGeneration();
            }

            SelectedSchema = MainViewModel.Instance.ColorsVM.SelectedLayerGenerator;
        }

        void GenerateLayers(ICloseable view)
        {
            View = view;

            if (ParentLayerName == Placeholder)
                ParentLayerName = "programme";

            MainViewModel.Instance.ColorsVM.ParentLayer = ParentLayerName;

            MainViewModel.Instance.ColorsVM.SelectedLayerGenerator = SelectedSchema;

            // Reloads ColorsForLayerGeneration from the chosen file, or from the default schema
            // when none was picked, before MakeRhinoLayers raises the event, so handlers see both
            // the new colours and the new ParentLayer.
            MainViewModel.Instance.ColorsVM.UpdateColorsLayersGeneration(SelectedSchema);

            MainViewModel.Instance.ColorsVM.MakeRhinoLayers();

            view.Close();
        }
    }
}
