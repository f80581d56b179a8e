/*
 * Backs the chart colour-style prompt. It lists the colour schemas held by the main view model's
 * ColorsVM and preselects its current chart schema. Its command applies the chosen schema, asks
 * the main view model to refresh and closes the view. Bindable properties raise change
 * notifications through BaseViewModel only when the value actually changes, and strings are
 * compared ordinally.
 */
using ALRADOR.ViewModels.Controls;
using ALRADOR.Models.Interfaces;
using GalaSoft.MvvmLight.Command;
using ALRADOR.MVVM;
using System.Collections.ObjectModel;
using ALRADOR.Models;
using ALRADOR.ViewModels.ViewModels;

namespace ALRADOR.ViewModels.ViewModels
{
    public class ColorPromptVM : BaseViewModel
    {
        #region String Info and Stored Data
        private string _title = "Data Visualization Style";
        public string Title
        {
            get => _title;
            set
            {
                if (string.Equals(_title, value, System.StringComparison.Ordinal)) return;
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        private string _message = "Select one of the color styles from the list. Take into account that your programme label MUST coincide with the keys from the selected style.";
        public string Message
        {
            get => _message;
            set
            {
                if (string.Equals(_message, value, System.StringComparison.Ordinal)) return;
                _message = value;
                OnPropertyChanged(nameof(Message));
            }
        }

        private BrandingVM _branding; 
        public BrandingVM Branding
        {
            get => _branding;
            set
            {
                if (Equals(_branding, value)) return;
                _branding = value;
                OnPropertyChanged(nameof(Branding));
            }
        }

        /// <summary>
        /// Read through on every get, so after UpdateSchemas swaps the collection the prompt shows
        /// the new one once bindings read this property again; no change event is raised for it
        /// here.
        /// </summary>
        public ObservableCollection<SchemaModel> ColorSchemas
        {
            get
            {
                return ViewModels.MainViewModel.Instance.ColorsVM.ColorSchemas;
            }
        }

        private SchemaModel _selectedSchema;
        public SchemaModel SelectedSchema
        {
            get => _selectedSchema;
            set
            {
                if (Equals(_selectedSchema, value)) return;
                _selectedSchema = value;
                OnPropertyChanged(nameof(SelectedSchema));
            }
        }

        private string _userId;

        public string UserId
        {
            get => _userId;
            set
            {
                if (string.Equals(_userId, value, System.StringComparison.Ordinal)) return;
                _userId = value;
                OnPropertyChanged(nameof(UserId));
            }
        }

        private ICloseable _view; 
        public ICloseable View
        {
            get => _view;
            set
            {
                if (Equals(_view, value)) return;
                _view = value;
                OnPropertyChanged(nameof(View));
            }
        } 
        #endregion

        private RelayCommand<ICloseable> _selectSchemaCommand;
        public RelayCommand<ICloseable> SelectSchemaCommand
        {
            get => _selectSchemaCommand;
            set
            {
                if (Equals(SelectSchemaCommand, value)) return;
                _selectSchemaCommand = value;
                OnPropertyChanged(nameof(SelectSchemaCommand));
            }
        }

        public ColorPromptVM()
        {
            Branding = MainViewModel.Instance.BrandingVM;

            SelectSchemaCommand = new RelayCommand<ICloseable>(SelectSchema);
            
            // The name must match exactly. When the current chart schema is the default one, the
            // schema folders are rescanned and the default is selected again, so files added since
            // start-up appear in the list; any other selection is kept and the list is not
            // rescanned.
            if (MainViewModel.Instance.ColorsVM.SelectedColorSchema.Name == "ALRADOR-L3")
            {
                MainViewModel.Instance.ColorsVM.UpdateSchemas();
                MainViewModel.Instance.ColorsVM.UpdateColorsSchema();
            }
            
            // Taken after the possible rescan, so the preselected item is an object from the
            // current list.
            SelectedSchema = MainViewModel.Instance.ColorsVM.SelectedColorSchema;
        }

        void SelectSchema(ICloseable view)
        {
            View = view;

            // A null SelectedSchema makes ColorsVM fall back to the default schema, and the
            // colours are read again from its file.
            MainViewModel.Instance.ColorsVM.UpdateColorsSchema(SelectedSchema);

            // Synced back so the prompt shows what ColorsVM actually holds, including the
            // fallback.
            SelectedSchema = MainViewModel.Instance.ColorsVM.SelectedColorSchema;

            // ColorsByUser is updated before AutoRefresh, so any BarChartVM built afterwards takes
            // the new colours.
            MainViewModel.Instance.AutoRefresh();

            view.Close();
        }
    }
}
