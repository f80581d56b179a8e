/*
 * Holds the state behind a document panel: the document name, branding, licence and colour
 * sub-models, the object lists shown in the panel, the visibility strings for its buttons, and the
 * commands those buttons bind to. The constructor fills the sub-models, sets the document buttons,
 * matches the document against the stored layout file, and then starts an asynchronous licence
 * check. The licence check decides which commands are wired up. A valid licence gets the real
 * handlers, and any other result sends every command except LicenseInfo to the licence-error
 * event. Most handlers only change local state and raise an event for the host to act on in the
 * document.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using ALRADOR.MVVM;
using ALRADOR.Utils;
using ALRADOR.ViewModels.Controls;
using ALRADOR.ViewModels.Enums;

namespace ALRADOR.ViewModels.ViewModels
{
    /// <summary>
    /// MainViewModel 
    /// </summary>
    public class MainViewModel : BaseViewModel
    {
        /// <summary>
        /// Set by each constructor call, so it always points at the most recently built instance.
        /// RegisterPromptVM and CheckLayoutFile reach the shared state through it.
        /// </summary>
        public static MainViewModel Instance;

        private string _docname;
        private BrandingVM _brandingVM;
        private LicenseVM _licenseVM;
        private ColorsVM _colorsVM;
        /// <summary>
        /// The only list created at construction. SelectedObjects and UnfilteredObjects stay null
        /// until a licence check passes.
        /// </summary>
        private ObservableCollection<ElementVM> _selectedItems = new ObservableCollection<ElementVM>();
        private ObservableCollection<ElementVM> _selectedObjects;
        private ObservableCollection<ElementVM> _unfilteredObjects;

        private string _isRegisterEnabled;
        private string _isChangeEnabled;
        private string _isFilterButton;
        private string _isShowingButton;
        private Enums.Enums.PanelObjectsState _panelObjectState = Enums.Enums.PanelObjectsState.ShowAll;

        private string _isShowALRADORButton;
        private string _isHideALRADORButton;
        private string _isShowAllALRADORButton;
        private Enums.Enums.DocumentObjectsState _documentObjectsState = Enums.Enums.DocumentObjectsState.ShowAll;

        private ICommand _selectObjectsCommand;
        private ICommand _filterPanelObjectsCommand;
        private ICommand _clearPanelObjectsCommand;
        private ICommand _autoRefreshCommand;
        private ICommand _licenseInfoCommand;

        private ICommand _showALRADORDocumentObjectsCommand;
        private ICommand _hideALRADORDocumentObjectsCommand;
        private ICommand _showAllDocumentObjectsCommand;

        public EventHandler LicenseInfoTriggered;
        public EventHandler LaunchErrorLicenseTriggered;
        public EventHandler LaunchErrorEmptyLicenseTriggered;
        public EventHandler<ItemEventArgs> FilterObjectsTriggered;
        public EventHandler<ItemEventArgs> SelectItemsTriggered;
        public EventHandler SelectTriggered;
        public EventHandler AutoRefreshTriggered;
        public EventHandler ShowALRADORDocumentObjectsTriggered;
        public EventHandler HideALRADORDocumentObjectsTriggered;
        public EventHandler ShowAllDocumentObjectsTriggered;

        /// <summary>
        /// Counts finished licence checks, valid or not, and picks which error event a failed check
        /// raises.
        /// </summary>
        private int _counter = 0;

        public string Docname 
        { 
            get => _docname; 
            private set 
            { 
                if (string.Equals(_docname, value, StringComparison.Ordinal)) return; 
                _docname = value; 
                OnPropertyChanged(nameof(Docname)); 
            } 
        }

        public BrandingVM BrandingVM
        {
            get => _brandingVM;
            set
            {
                if (Equals(_brandingVM, value)) return;
                _brandingVM = value;
                OnPropertyChanged(nameof(BrandingVM));
            }
        }

        public LicenseVM LicenseVM
        {
            get => _licenseVM;
            set
            {
                if (Equals(_licenseVM, value)) return;
                _licenseVM = value;
                OnPropertyChanged(nameof(LicenseVM));
            }
        }

        public ColorsVM ColorsVM
        {
            get => _colorsVM;
            set
            {
                if (Equals(_colorsVM, value)) return;
                _colorsVM = value;
                OnPropertyChanged(nameof(ColorsVM));
            }
        }

        public ObservableCollection<ElementVM> SelectedItems
        {
            get => _selectedItems;
            set
            {
                // ObservableCollection does not override Equals, so this is a reference check.
                // Assigning the same instance again raises nothing, and changing items inside the
                // current collection never runs this setter.
                if (Equals(SelectedItems, value)) return;
                _selectedItems = value;
                // Raises SelectItemsTriggered with the Id of every item before the bindings are
                // notified, so the host sees the new selection first.
                OnSelectItem();
                OnPropertyChanged(nameof(Message));
                OnPropertyChanged(nameof(SelectedItems));
            }
        }

        public ObservableCollection<ElementVM> SelectedObjects
        {
            get => _selectedObjects;
            set
            {
                if (Equals(SelectedObjects, value)) return;
                _selectedObjects = value;
                // FilteredObjects is computed from this list, so bindings to it must refresh
                // whenever the list is replaced.
                OnPropertyChanged(nameof(FilteredObjects));
                OnPropertyChanged(nameof(Message)); 
                OnPropertyChanged(nameof(SelectedObjects));
            }
        }

        public ObservableCollection<ElementVM> UnfilteredObjects
        {
            get => _unfilteredObjects;
            set
            {
                if (Equals(UnfilteredObjects, value)) return;
                _unfilteredObjects = value;
                OnPropertyChanged(nameof(UnfilteredObjects));
            }
        }

        /// <summary>
        /// Builds a new collection on every read, keeping only items whose IsALRADORObject is true. It
        /// needs SelectedObjects to be set, and that only happens once a licence check passes.
        /// </summary>
        public ObservableCollection<ElementVM> FilteredObjects
        {
            get => new ObservableCollection<ElementVM>(SelectedObjects.Where(x => x.IsALRADORObject == true).ToList());
        }

        /// <summary>
        /// The visibility properties hold the plain strings "Visible" and "Hidden", set in
        /// LimitPluginCapabilities and the Switch methods.
        /// </summary>
        public string IsRegisterEnabled
        {
            get => _isRegisterEnabled;
            set
            {
                if (string.Equals(_isRegisterEnabled, value, StringComparison.Ordinal)) return;
                _isRegisterEnabled = value;
                OnPropertyChanged(nameof(IsRegisterEnabled));
            }
        }

        public string IsChangeEnabled
        {
            get => _isChangeEnabled;
            set
            {
                if (string.Equals(_isChangeEnabled, value, StringComparison.Ordinal)) return;
                _isChangeEnabled = value;
                OnPropertyChanged(nameof(IsChangeEnabled));
            }
        }

        public string IsFilterButton
        {
            get => _isFilterButton;
            set
            {
                if (string.Equals(_isFilterButton, value, StringComparison.Ordinal)) return;
                _isFilterButton = value;
                OnPropertyChanged(nameof(IsFilterButton));
            }
        }

        public string IsShowingButton
        {
            get => _isShowingButton;
            set
            {
                if (string.Equals(_isShowingButton, value, StringComparison.Ordinal)) return;
                _isShowingButton = value;
                OnPropertyChanged(nameof(IsShowingButton));
            }
        }



        public Enums.Enums.PanelObjectsState PanelObjectState 
        { 
            get => _panelObjectState; 
            set 
            { 
                if (_panelObjectState == value) return;
                _panelObjectState = value; 
                OnPropertyChanged(nameof(PanelObjectState));
            }
        }



        public string IsShowALRADORButton
        {
            get => _isShowALRADORButton;
            set
            {
                if (string.Equals(_isShowALRADORButton, value, StringComparison.Ordinal)) return;
                _isShowALRADORButton = value;
                OnPropertyChanged(nameof(IsShowALRADORButton));
            }
        }

        public string IsHideALRADORButton
        {
            get => _isHideALRADORButton;
            set
            {
                if (string.Equals(_isHideALRADORButton, value, StringComparison.Ordinal)) return;
                _isHideALRADORButton = value;
                OnPropertyChanged(nameof(IsHideALRADORButton));
            }
        }

        public string IsShowAllALRADORButton
        {
            get => _isShowAllALRADORButton;
            set
            {
                if (string.Equals(_isShowAllALRADORButton, value, StringComparison.Ordinal)) return;
                _isShowAllALRADORButton = value;
                OnPropertyChanged(nameof(IsShowAllALRADORButton));
            }
        }



        public Enums.Enums.DocumentObjectsState DocumentObjectsState
        {
            get => _documentObjectsState;
            set
            {
                if (_documentObjectsState == value) return;
                _documentObjectsState = value;
                OnPropertyChanged(nameof(DocumentObjectsState));
            }
        }

        public ICommand SelectObjectsCommand
        {
            get => _selectObjectsCommand;
            set
            {
                if (Equals(_selectObjectsCommand, value)) return;
                _selectObjectsCommand = value;
                OnPropertyChanged(nameof(SelectObjectsCommand));
            }
        }

        public ICommand FilterPanelObjectsCommand
        {
            get => _filterPanelObjectsCommand;
            set
            {
                if (Equals(_filterPanelObjectsCommand, value)) return;
                _filterPanelObjectsCommand = value;
                OnPropertyChanged(nameof(FilterPanelObjectsCommand));
            }
        }

        public ICommand ClearPanelObjectsCommand
        {
            get => _clearPanelObjectsCommand;
            set
            {
                if (Equals(_clearPanelObjectsCommand, value)) return;
                _clearPanelObjectsCommand = value;
                OnPropertyChanged(nameof(ClearPanelObjectsCommand));
            }
        }

        public ICommand AutoRefreshCommand
        {
            get => _autoRefreshCommand;
            set
            {
                if (Equals(_autoRefreshCommand, value)) return;
                _autoRefreshCommand = value;
                OnPropertyChanged(nameof(AutoRefreshCommand));
            }
        }

        public ICommand LicenseInfoCommand
        {
            get => _licenseInfoCommand;
            set
            {
                if (Equals(_licenseInfoCommand, value)) return;
                _licenseInfoCommand = value;
                OnPropertyChanged(nameof(LicenseInfoCommand));
            }
        }



        public ICommand ShowALRADORDocumentObjectsCommand
        {
            get => _showALRADORDocumentObjectsCommand;
            set
            {
                if (Equals(_showALRADORDocumentObjectsCommand, value)) return;
                _showALRADORDocumentObjectsCommand = value;
                OnPropertyChanged(nameof(ShowALRADORDocumentObjectsCommand));
            }
        }

        public ICommand HideALRADORDocumentObjectsCommand
        {
            get => _hideALRADORDocumentObjectsCommand;
            set
            {
                if (Equals(_hideALRADORDocumentObjectsCommand, value)) return;
                _hideALRADORDocumentObjectsCommand = value;
                OnPropertyChanged(nameof(HideALRADORDocumentObjectsCommand));
            }
        }

        public ICommand ShowAllDocumentObjectsCommand
        {
            get => _showAllDocumentObjectsCommand;
            set
            {
                if (Equals(_showAllDocumentObjectsCommand, value)) return;
                _showAllDocumentObjectsCommand = value;
                OnPropertyChanged(nameof(ShowAllDocumentObjectsCommand));
            }
        }
        
        /// <summary>
        /// Shows a count whenever SelectedObjects has items. A null or empty list gives the prompt
        /// to click Select.
        /// </summary>
        public string Message
        {
            get
            {
                if (SelectedItems != null)
                {
                    // Both branches give the same text. Before a licence check passes,
                    // SelectedObjects is null and counts as empty.
                    return SelectedObjects?.Count > 0 ? $"Updating selected object list : {SelectedObjects.Count}" : "Click on Select to start checking objects";
                }

                return SelectedObjects?.Count > 0 ? $"Updating selected object list : {SelectedObjects.Count}" : "Click on Select to start checking objects";
            }
        }

        /// <summary>
        /// 构建函数
        /// </summary>
        public MainViewModel(string docName)
        {
            // Instance is assigned first because CheckLayoutFile reads the sub-models through
            // Instance rather than through this.
            Instance = this;
            Docname = docName;
            LicenseVM = new LicenseVM();
            BrandingVM = new BrandingVM();
            ColorsVM = new ColorsVM();
            // Runs before any button press to set the three document buttons from the initial
            // DocumentObjectsState.
            SwitchDocumentObjectState();
            CheckLayoutFile(docName);
            // This call is async void, so the constructor does not wait for it. The commands can
            // still be null when the constructor returns.
            LimitPluginCapabilities();
        }
        
        /// <summary>
        /// 检查并读取层级配置信息
        /// </summary>
        public void CheckLayoutFile(string docName)
        {
            // store layout info in local folder
            if (docName == null)
            {
                // A null document name, as with an unsaved document, is matched under this fixed
                // name in the layout file.
                Instance.ColorsVM.FileName = "Template.3dm";
            } else
            {
                // Keeps only the part after the last backslash. For example,
                // "C:\Projects\house.3dm" gives "house.3dm", and a name with no backslash is kept
                // whole.
                string[] Words = docName.Split('\\');
                Instance.ColorsVM.FileName = Words[Words.Length - 1];
            }
            
            // Each document has one entry in a single layout file kept under the local path given
            // by BrandingVM.LayoutFileName.
            string path = Misc.GetLocalPath(Instance.BrandingVM.LayoutFileName);

            if (!System.IO.File.Exists(path))
            {
                // On the first run an empty list is written, so later runs go to the else branch.
                // The colour layers are then built fresh.
                Misc.CreateFileAndStoreInfo(path, new List<Models.LayoutModel>());
                Instance.ColorsVM.MakeRhinoLayers();
            }
            else
            {
                var LayoutFile = Misc.RecoverFile<List<Models.LayoutModel>>(path);

                bool correctFile = false;

                // Every entry whose FileName matches applies its schema. If several match, the
                // last one in the list decides the colours.
                foreach (var layout in LayoutFile)
                {
                    if (layout.FileName == Instance.ColorsVM.FileName)
                    {
                        correctFile = true;
                        // First needs at least one colour schema whose Name contains the stored
                        // LayoutName; if there is none, it throws InvalidOperationException.
                        Instance.ColorsVM.UpdateColorsSchema((from x in Instance.ColorsVM.ColorSchemas where x.Name.Contains(layout.LayoutName) select x).First());
                    }
                }

                // A layout file with no entry for this document is treated like a missing file,
                // and new layers are made.
                if (!correctFile) Instance.ColorsVM.MakeRhinoLayers();
            }
        }

        /// <summary>
        /// 检查License类型，并处理插件
        /// </summary>
        public async void LimitPluginCapabilities()
        {
            // The branch is picked from LicenseVM.License.Valid read after the await, not from the
            // returned value. This method runs again each time RegisterPromptVM registers a user
            // id.
            bool success = await LicenseVM.CheckLicense();

            if (LicenseVM.License.Valid)
            {
                // Fresh empty lists replace any earlier ones on every valid check, so objects
                // listed before a re-check are dropped.
                SelectedObjects = new ObservableCollection<ElementVM>();
                UnfilteredObjects = new ObservableCollection<ElementVM>();

                SelectObjectsCommand = new RelayCommand(SelectObjects);
                FilterPanelObjectsCommand = new RelayCommand(FilterPanelObjects);
                ClearPanelObjectsCommand = new RelayCommand(ClearPanelObjects);
                AutoRefreshCommand = new RelayCommand(AutoRefresh);
                LicenseInfoCommand = new RelayCommand(LicenseInfo);

                ShowALRADORDocumentObjectsCommand = new RelayCommand(ShowALRADORDocumentObjects);
                HideALRADORDocumentObjectsCommand = new RelayCommand(HideALRADORDocumentObjects);
                ShowAllDocumentObjectsCommand = new RelayCommand(ShowAllDocumentObjects);

                IsRegisterEnabled = "Hidden";
                IsChangeEnabled = "Visible";
                IsFilterButton = "Visible";
                IsShowingButton = "Hidden";

                // Closes any registration or change prompt that is still open. RegisterPromptVM
                // stores its view before starting this check, so a successful registration closes
                // that prompt.
                if (RegisterPromptVM.Instance != null && RegisterPromptVM.Instance.View != null) RegisterPromptVM.Instance.View.Close();
                if (ChangePromptVM.Instance != null && ChangePromptVM.Instance.View != null) ChangePromptVM.Instance.View.Close();
            }
            else
            {
                // limit functions
                SelectObjectsCommand = new RelayCommand(LaunchErrorLicense);
                FilterPanelObjectsCommand = new RelayCommand(LaunchErrorLicense);
                ClearPanelObjectsCommand = new RelayCommand(LaunchErrorLicense);
                AutoRefreshCommand = new RelayCommand(LaunchErrorLicense);
                LicenseInfoCommand = new RelayCommand(LicenseInfo);

                IsRegisterEnabled = "Visible";
                IsChangeEnabled = "Hidden";
                IsFilterButton = "Visible";
                IsShowingButton = "Hidden";

                // show UI prompt
                // open pop up if license is not valid
                if (_counter == 0) OnLaunchErrorEmptyLicense();
                else OnLaunchErrorLicense();
            }

            _counter++;
        }

        

        public void SelectObjects()
        {
            // Selection itself happens in the host; this only raises SelectTriggered.
            OnSelectObjects();
        }

        private void OnSelectObjects()
        {
            SelectTriggered?.Invoke(this, new System.EventArgs());
        }

        public void SwitchPanelObjectState()
        {
            // With an empty list nothing is swapped or re-shown, and only PanelObjectState has
            // changed.
            if (SelectedObjects.Count > 0)
            {
                // The panel's own state: ShowAll restores the saved unfiltered list.
                if (PanelObjectState == Enums.Enums.PanelObjectsState.ShowAll)
                {
                    IsFilterButton = "Visible";
                    IsShowingButton = "Hidden";
                    // Puts back the full list that was saved when the filter was turned on.
                    SelectedObjects = UnfilteredObjects;
                }

                if (PanelObjectState == Enums.Enums.PanelObjectsState.Filtered)
                {
                    IsFilterButton = "Hidden";
                    IsShowingButton = "Visible";
                    // The full list is saved before the swap. FilteredObjects is then read from
                    // it, and the result replaces it. For example, 5 listed objects with 2 marked
                    // IsALRADORObject show 2, and the next press restores all 5.
                    UnfilteredObjects = SelectedObjects;
                    SelectedObjects = FilteredObjects;
                }
            }
        }

        public void FilterPanelObjects()
        {
            // Each press flips the panel between the filtered and full views; the document buttons
            // keep their own state.
            PanelObjectState = PanelObjectState == Enums.Enums.PanelObjectsState.ShowAll ? Enums.Enums.PanelObjectsState.Filtered : Enums.Enums.PanelObjectsState.ShowAll;
            // The state is flipped before the switch runs, so SwitchPanelObjectState acts on the
            // new state.
            SwitchPanelObjectState();
        }

        public void ClearPanelObjects()
        {
            // Only the shown list is cleared, and UnfilteredObjects stays as it was. The panel goes
            // back to its full view, so the next filter press filters the new list.
            SelectedObjects = new ObservableCollection<ElementVM>();
            PanelObjectState = Enums.Enums.PanelObjectsState.ShowAll;

            // Puts the filter button back when the panel was in its filtered view.
            if (IsShowingButton == "Visible")
            {
                IsFilterButton = "Visible";
                IsShowingButton = "Hidden";
            }
        }

        public void AutoRefresh()
        {
            OnAutoRefresh();
        }

        private void OnAutoRefresh()
        {
            AutoRefreshTriggered?.Invoke(this, new System.EventArgs());
        }



        public void ShowALRADORDocumentObjects()
        {
            // Moving to the next enum value drives a three-step cycle. From a value v with v % 3
            // == 0, Show goes to v+1 and shows Hide, Hide goes to v+2 and shows Show All, and Show
            // All goes to v+3, which shows Show again. The value is never reset, so it can pass
            // the enum's named members.
            DocumentObjectsState += 1;
            // The buttons are switched before the event is raised, so the panel already shows the
            // next button while the host changes the document.
            SwitchDocumentObjectState();
            OnShowALRADORDocumentObjects();
        }

        private void OnShowALRADORDocumentObjects()
        {
            ShowALRADORDocumentObjectsTriggered?.Invoke(this, new System.EventArgs());
        }

        public void HideALRADORDocumentObjects()
        {
            DocumentObjectsState += 1;
            SwitchDocumentObjectState();
            OnHideALRADORDocumentObjects();
        }

        private void OnHideALRADORDocumentObjects()
        {
            HideALRADORDocumentObjectsTriggered?.Invoke(this, new System.EventArgs());
        }

        public void ShowAllDocumentObjects()
        {
            DocumentObjectsState += 1;
            SwitchDocumentObjectState();
            OnShowAllDocumentObjects();
        }

        private void OnShowAllDocumentObjects()
        {
            ShowAllDocumentObjectsTriggered?.Invoke(this, new System.EventArgs());
        }

        public void SwitchDocumentObjectState()
        {
            // Exactly one of the three document buttons is made visible for each remainder of the
            // state divided by 3.
            if ((int)DocumentObjectsState % 3 == 0)
            {
                IsShowALRADORButton = "Visible";
                IsHideALRADORButton = "Hidden";
                IsShowAllALRADORButton = "Hidden";
            }

            if ((int)DocumentObjectsState % 3 == 1)
            {
                IsShowALRADORButton = "Hidden";
                IsHideALRADORButton = "Visible";
                IsShowAllALRADORButton = "Hidden";
            }

            if ((int)DocumentObjectsState % 3 == 2)
            {
                IsShowALRADORButton = "Hidden";
                IsHideALRADORButton = "Hidden";
                IsShowAllALRADORButton = "Visible";
            }
        }
        
        public void LicenseInfo()
        {
            OnLicenseInfo();
        }

        public void LaunchErrorLicense()
        {
            OnLaunchErrorLicense();
        }

        private void OnSelectItem()
        {
            // Sends only the Ids of the selected items. SelectedItems must not be null here.
            SelectItemsTriggered?.Invoke(this, new ItemEventArgs(SelectedItems.Select(x => x.Id).ToList()));
        }

        private void OnLicenseInfo()
        {
            LicenseInfoTriggered?.Invoke(this, new EventArgs());
        }

        private void OnLaunchErrorLicense()
        {
            LaunchErrorLicenseTriggered?.Invoke(this, new EventArgs());
        }

        private void OnLaunchErrorEmptyLicense()
        {
            LaunchErrorEmptyLicenseTriggered?.Invoke(this, new EventArgs());
        }

        private void OnFilterObjects()
        {
            FilterObjectsTriggered?.Invoke(this, new ItemEventArgs(SelectedObjects.Select(x => x.Id).ToList()));
        }
    }
}
