using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using Rhino;
using ALRADOR.MVVM;
using RhinoWindows.Controls;
using ALRADOR.UI.Views;
using ALRADOR.ViewModels;
using ALRADOR.ViewModels.ViewModels;
using Rhino.UI;
using Rhino.DocObjects;
using Rhino.Input.Custom;

namespace ALRADOR.Rhinoceros.Hosts
{
    /// <summary>
    /// The main panel host.
    /// </summary>
    [Guid("2d79aef1-6447-4fa6-9931-908afb08b0e6")]
    public class BRATETIAWpfHost : WpfElementHost
    {
        /// <summary>
        /// the main panel WpfHost.
        /// </summary>
        /// <param name="doc">the doc</param>
        public BRATETIAWpfHost(RhinoDoc doc) : base(new MainView(doc), null)
        {
            // Handlers are attached on every construction and never detached. A second host on the
            // same MainViewModel makes each action run twice.
            MainViewModel.Instance.SelectTriggered += SelectTriggered;
            MainViewModel.Instance.AutoRefreshTriggered += AutoRefresh;

            MainViewModel.Instance.LicenseInfoTriggered += LicenseInfo;
            MainViewModel.Instance.LaunchErrorLicenseTriggered += LaunchErrorLicense;
            MainViewModel.Instance.LaunchErrorEmptyLicenseTriggered += LaunchErrorEmptyLicense;
            //Rhino integration triggers
            MainViewModel.Instance.FilterObjectsTriggered += FilterObjects;
            
            MainViewModel.Instance.ShowALRADORDocumentObjectsTriggered += ShowALRADORDocumentObjects;
            MainViewModel.Instance.HideALRADORDocumentObjectsTriggered += HideALRADORDocumentObjects;
            MainViewModel.Instance.ShowAllDocumentObjectsTriggered += ShowAllDocumentObjects;

            MainViewModel.Instance.SelectItemsTriggered += SelectItem;

            // MakeRhinoLayers is raised by ColorsVM, not MainViewModel, so ColorsVM must already
            // exist here.
            MainViewModel.Instance.ColorsVM.MakeRhinoLayersTriggered += MakeRhinoLayers;

        }

        //Binded to Select button in the Tab Manager
        public void SelectTriggered(object sender, EventArgs e)
        {
            RhinoMethods.SelectObjects();
        }

        //Binded to When Document changes, in Home
        public void AutoRefresh(object sender, EventArgs e)
        {
            RhinoMethods.AutoRefresh();
        }
        
        //Binded to License Information, in Home
        public void LicenseInfo(object sender, EventArgs e)
        {
            RhinoMethods.LicenseInfo();
        }

        //Triggered when the license is not valid  the first time, in MainViewModel
        public void LaunchErrorLicense(object sender, EventArgs e)
        {
            RhinoMethods.LaunchErrorLicense();
        }

        //Triggered when the license not valid the second time, in MainViewModel
        public void LaunchErrorEmptyLicense(object sender, EventArgs e)
        {
            RhinoMethods.LaunchErrorEmptyLicense();
        }

        //Binded to when the list of elements in the Model Editor is selected, in ElementModelEditorPageViewTemplate.xaml
        public void SelectItem(object sender, ItemEventArgs e)
        {
            RhinoMethods.SelectItem(e.Ids);
        }
        
        //Binded to Make in the Rhino Layers and Colors System, in LayersColorsManagerView.xaml
        public void MakeRhinoLayers(object sender, EventArgs e)
        {
            RhinoMethods.MakeRhinoLayers();
        }

        //Binded to when the list of elements in the Equality Filter is selected, in EqualityFilterViewTemplate.xaml
        public void FilterObjects(object sender, ItemEventArgs e)
        {
            RhinoMethods.FilterObjects(e.Ids);
        }
        
        //Binded in example in Model Editor, in LayoutSchemaListViewTemplate.xaml
        public void ShowALRADORDocumentObjects(object sender, EventArgs e)
        {
            RhinoMethods.ShowALRADORDocumentObjects();
        }

        //Binded in example in Model Editor, in Choropleth_and_filters_manager_view.xaml
        public void HideALRADORDocumentObjects(object sender, EventArgs e)
        {
            RhinoMethods.HideALRADORDocumentObjects();
        }

        //Binded in example in Model Editor, in ElementModelEditorPageViewTemplate.xaml
        public void ShowAllDocumentObjects(object sender, EventArgs e)
        {
            RhinoMethods.ShowAllDocumentObjects();
        }

    }
}
