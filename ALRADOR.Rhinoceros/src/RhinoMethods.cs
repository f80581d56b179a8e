using System.Collections.Generic;
using Rhino;
using System.Linq;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.Render;
using System.Collections.ObjectModel;
using ALRADOR.ViewModels.Controls;
using ALRADOR.ViewModels.ViewModels;
using ALRADOR.MVVM;
using System;
using Rhino.DocObjects.Tables;
using System.Drawing;
using ALRADOR.Rhinoceros.Watcher;
using ALRADOR.Utils;
using Rhino.Display;

namespace ALRADOR.Rhinoceros
{
    /// <summary>
    /// Every method here acts on RhinoDoc.ActiveDoc at the moment it is called, not on a document
    /// captured earlier.
    /// </summary>
    public static class RhinoMethods
    {
        /// <summary>
        /// Selects the item in the Rhino document.
        /// </summary>
        /// <param name="ids">the ids of the object to select</param>
        public static void SelectItem(List<Guid> ids)
        {
            var doc = RhinoDoc.ActiveDoc;
            // Clearing first makes the given ids the whole selection rather than adding to
            // whatever was already picked.
            doc.Objects.UnselectAll();

            foreach (var id in ids)
            {
                RhinoObject rhObject = doc.Objects.FindId(id);
                // Ids with no matching object in the document are skipped, so a stale id never
                // throws.
                if (rhObject != null)
                    rhObject.Select(true);
            }
            // Selection changes are not drawn until the views are redrawn.
            doc.Views.Redraw();

        }

        /// <summary>
        /// Filters the objects.
        /// </summary>
        /// <param name="ids">the ids of the objects to show</param>
        public static void FilterObjects(List<Guid> ids)
        {
            ObjectTable objTable = RhinoDoc.ActiveDoc.Objects;
            // Every object not in the list is hidden, so an empty list hides everything. Hidden
            // objects are enumerated too, so one hidden earlier is shown again once listed.
            // List.Contains is linear, so the cost grows with objects times ids.
            foreach (RhinoObject rhObj in objTable.GetObjectList(new ObjectEnumeratorSettings() { HiddenObjects = true }).ToList())
            {
                if (ids.Contains(rhObj.Id))
                    RhinoDoc.ActiveDoc.Objects.Show(rhObj.Id, true);
                else
                    RhinoDoc.ActiveDoc.Objects.Hide(rhObj.Id, true);
            }            
        }

        /// <summary>
        /// Shows the ALRADOR document objects.
        /// </summary>
        public static void ShowALRADORDocumentObjects()
        {
            // Everything is shown first so that objects with user data become visible, even if
            // they were hidden earlier; then only objects with user data stay visible.
            ShowAllDocumentObjects();
            ObjectTable objTable = RhinoDoc.ActiveDoc.Objects;
            foreach (RhinoObject rhObj in objTable)
                if (rhObj.Attributes.HasUserData == false)
                    RhinoDoc.ActiveDoc.Objects.Hide(rhObj.Id, true);
        }

        /// <summary>
        /// Hides the ALRADOR document objects.
        /// </summary>
        public static void HideALRADORDocumentObjects()
        {
            // Everything is shown first so that objects without user data become visible, even if
            // they were hidden earlier.
            ShowAllDocumentObjects();
            ObjectTable objTable = RhinoDoc.ActiveDoc.Objects;
            foreach (RhinoObject rhObj in objTable)
                if (rhObj.Attributes.HasUserData)
                    RhinoDoc.ActiveDoc.Objects.Hide(rhObj.Id, true);
        }

        /// <summary>
        /// Shows all document objects.
        /// </summary>
        public static void ShowAllDocumentObjects()
        {
            // The default enumeration skips hidden objects, so HiddenObjects must be set for them
            // to be found and shown. Taking a list before the loop avoids enumerating while
            // visibility changes.
            List<RhinoObject> allRhinoObjects = RhinoDoc.ActiveDoc.Objects.GetObjectList(new ObjectEnumeratorSettings() { HiddenObjects = true }).ToList();
            foreach (RhinoObject rhObj in allRhinoObjects)
                RhinoDoc.ActiveDoc.Objects.Show(rhObj.Id, true);
        }

        /// <summary>
        /// Updates the selected object list.
        /// </summary>
        /// <param name="go">the GetObject of the selected objects</param>
        public static void UpdateSelectedObjectList(GetObject go)
        {
            ObservableCollection<ElementVM> elementsVM = new ObservableCollection<ElementVM>();
            for (int i = 0; i < go.ObjectCount; i++)
            {
                var objref = go.Object(i);
                var element = objref.Object();
                // Objects that come back null are left out of the list.
                if (element == null)
                    continue;
                element.Select(true);
                var elementVM = GetElementVMFromRhinoObject(element);
                elementsVM.Add(elementVM);
            }
            // The collection is replaced as a whole rather than cleared, so bindings see one
            // assignment.
            MainViewModel.Instance.SelectedObjects = elementsVM;
        }

        /// <summary>
        /// Asks the user to select objects, and updates the SelectedObjects
        /// </summary>
        public static void SelectObjects()
        {
            GetObject go = new GetObject();
            go.GroupSelect = true;
            go.SubObjectSelect = false;
            // Keeping the current selection on entry lets preselected objects count as input.
            go.EnableClearObjectsOnEntry(false);
            go.EnableUnselectObjectsOnExit(true);
            go.DeselectAllBeforePostSelect = false;

            bool bHavePreselectedObjects = false;

            // When objects were preselected, pre-selection is turned off and the prompt runs
            // again, so the user can add to them. The loop ends on the first round without
            // preselected objects.
            for (; ; )
            {
                // At least one object and no upper limit. A cancel keeps the current list.
                GetResult rc = go.GetMultiple(1, 0);
                if (rc != GetResult.Object)
                    return;

                if (go.ObjectsWerePreselected)
                {
                    bHavePreselectedObjects = true;
                    go.EnablePreSelect(false, true);
                }
                else
                {
                    break;
                }
            }

            if (bHavePreselectedObjects)
            {
                // Preselected objects are unselected here so they are not left highlighted.
                // UpdateSelectedObjectList selects them again while it builds the list.
                for (int i = 0; i < go.ObjectCount; i++)
                {
                    var objref = go.Object(i);
                    var pObject = objref.Object();
                    pObject?.Select(false);
                }
                foreach (var view in RhinoDoc.ActiveDoc.Views)
                    view.Redraw();
            }

            RhinoMethods.UpdateSelectedObjectList(go);
            // The document selection is cleared in the end; the chosen objects live on only in
            // SelectedObjects.
            RhinoDoc.ActiveDoc.Objects.UnselectAll();
        }

        /// <summary>
        /// Gets the element vm from rhino object.
        /// </summary>
        /// <param name="rhinoObj">the rhinoObject to convert to elementVM</param>
        /// <returns></returns>
        public static ElementVM GetElementVMFromRhinoObject(RhinoObject rhinoObj)
        {
            Dictionary<string, Dictionary<string, object>> dict = new Dictionary<string, Dictionary<string, object>>();
            if (rhinoObj.Attributes.HasUserData)
            {
                // Each user-dictionary value is read as text, so a value of another type, such as
                // a number, parses to an empty dictionary. Entries that parse to an empty
                // dictionary are left out.
                for (int i = 0; i < rhinoObj.Attributes.UserDictionary.Count; i++)
                {
                    string value = Convert.ToString(rhinoObj.Attributes.UserDictionary.Values[i]);
                    var userDict = Dictionaries.StringToDictionary(value);
                    if (userDict.Count > 0)
                        dict.Add(rhinoObj.Attributes.UserDictionary.Keys[i], userDict);
                }
            }
            // The element keeps the object id so AutoRefresh can find it again later.
            return new ElementVM(hasData: rhinoObj.Attributes.HasUserData, userDict: dict, id: rhinoObj.Attributes.ObjectId);
        }

        /// <summary>
        /// Automatically refreshes the UserDictionaries of the selected objects.
        /// </summary>
        public static void AutoRefresh()
        {
            if (MainViewModel.Instance.SelectedObjects != null)
            {
                ObservableCollection<ElementVM> elementsVM = new ObservableCollection<ElementVM>();
                for (int i = 0; i < MainViewModel.Instance.SelectedObjects.Count; i++)
                {
                    // Objects deleted since they were selected are not found and drop out of the
                    // refreshed list.
                    var elementInRhino = RhinoDoc.ActiveDoc.Objects.Find(MainViewModel.Instance.SelectedObjects[i].Id);
                    if (elementInRhino != null)
                    {
                        var elementVM = RhinoMethods.GetElementVMFromRhinoObject(elementInRhino);
                        elementsVM.Add(elementVM);
                    }                    
                }
                MainViewModel.Instance.SelectedObjects = elementsVM;
            }
        }

        /// <summary>
        /// Makes the default layers in Rhino and assigns them the right color.
        /// </summary>
        public static void MakeRhinoLayers()
        {
            RhinoDoc doc = RhinoDoc.ActiveDoc;
            int index;
            // The parent layer name is looked up from index 0.
            Layer parentLayer = doc.Layers.FindName(MainViewModel.Instance.ColorsVM.ParentLayer, 0);
            if (parentLayer == null)
            {
                index = doc.Layers.Add(MainViewModel.Instance.ColorsVM.ParentLayer, Color.FromArgb(MainViewModel.Instance.BrandingVM.ALRADORParentLayerColor[0], MainViewModel.Instance.BrandingVM.ALRADORParentLayerColor[1], MainViewModel.Instance.BrandingVM.ALRADORParentLayerColor[2]));
                // The new layer is looked up again by name so the Layer instance comes from the
                // table after it has been added.
                parentLayer = doc.Layers.FindName(MainViewModel.Instance.ColorsVM.ParentLayer, 0);
                parentLayer.Name = MainViewModel.Instance.ColorsVM.ParentLayer;
            }
            else
                index = doc.Layers.FindName(MainViewModel.Instance.ColorsVM.ParentLayer).Index;

            // The parent layer becomes current, so later new geometry goes onto it.
            doc.Layers.SetCurrentLayerIndex(index, true);
            AddOrUpdateLayerAndMaterials(doc, parentLayer);
            // Cleanup runs after all layers have their materials, so any material still unattached
            // to a layer is removed.
            CleanRenderMaterials(doc);
        }

        /// <summary>
        /// Adds or updates the layers to have the right colors.
        /// </summary>
        /// <param name="doc">the Rhino document</param>
        /// <param name="parentLayer">the parent layer where the layers should be created</param>
        public static void AddOrUpdateLayerAndMaterials(RhinoDoc doc, Layer parentLayer)
        {
            foreach (var pair in MainViewModel.Instance.ColorsVM.ColorsForLayerGeneration)
            {
                Color color = Color.FromArgb(pair.Value[0], pair.Value[1], pair.Value[2]);
                //check if it already exists.
                bool layerExists = false;
                Layer currentLayer = null;
                foreach (Layer layer in doc.Layers)
                {
                    // The loop does not stop on a match, so among duplicates the last live child
                    // with that name wins. A layer with the same name under another parent does
                    // not count.
                    if (!layer.IsDeleted && layer.Name == pair.Key && layer.ParentLayerId == parentLayer.Id)
                    {
                        layerExists = true;
                        currentLayer = layer;
                    }
                }
                //Update color.
                if (layerExists)
                {
                    currentLayer.Color = color;
                }
                else
                {
                    int newLayerIndex = doc.Layers.Add(pair.Key, color);
                    currentLayer = doc.Layers.FindIndex(newLayerIndex);
                    currentLayer.ParentLayerId = parentLayer.Id;
                }
                //updatematerial
                string materialName = MainViewModel.Instance.ColorsVM.SelectedLayerGenerator.Prefix + "_" + pair.Key;
                bool materialExists = false;
                RenderMaterial alreadyExistingMaterial = null;
                foreach (RenderMaterial material in doc.RenderMaterials)
                {
                    if (material.Name == materialName)
                    {
                        materialExists = true;
                        alreadyExistingMaterial = material;
                    }
                }
                //Every time a new one is created, due to Rhino Interface
                Material m = new Material
                {
                    Name = materialName,
                    DiffuseColor = color
                };
                
                RenderMaterial newMaterial = RenderMaterial.CreateBasicMaterial(m, doc);
                if (!materialExists)
                {
                    doc.RenderMaterials.Add(newMaterial);
                    currentLayer.RenderMaterial = newMaterial;
                }
                //If the material was there, will delete the old one and add the new one with the right details.
                else
                {
                    // A second material is built from the same Material, and the old one is
                    // removed before the new one is added.
                    RenderMaterial newMaterial2 = RenderMaterial.CreateBasicMaterial(m, doc);
                    doc.RenderMaterials.Remove(alreadyExistingMaterial);
                    doc.RenderMaterials.Add(newMaterial2);
                    currentLayer.RenderMaterial = newMaterial2;
                }
            }
        }

        /// <summary>
        /// Refreshes the Render Materials.
        /// When using own materials in ALRADOR, if any layer becomes empty,
        /// the render material stays in the Rhino project file, while not in use by any object.
        /// This fixes that issue.
        /// </summary>
        /// <param name="doc">the Rhino doc</param>
        public static void CleanRenderMaterials(RhinoDoc doc)
        {
            List<RenderMaterial> materialsToRemove = new List<RenderMaterial>();
            foreach (RenderMaterial material in doc.RenderMaterials)
            {
                string name = material.Name;
                bool exists = false;
                //check if it's on any layer (assumes no empty layers).
                foreach (Layer layer in doc.Layers)
                {
                    // A material is kept only if some layer's material has the same name.
                    // Materials used only by objects, not layers, are removed.
                    if (layer.RenderMaterial != null && layer.RenderMaterial.Name == name)
                        exists = true;
                }
                if (!exists)
                    materialsToRemove.Add(material);
            }
            // Removal happens after the scan, since changing doc.RenderMaterials while it is being
            // enumerated is not allowed.
            foreach (RenderMaterial removeMaterial in materialsToRemove)
            {
                doc.RenderMaterials.Remove(removeMaterial);
            }
        }

        /// <summary>
        /// Shows the Licensing version of the Plugin.
        /// </summary>
        public static void LicenseInfo()
        {
            string caption = "License info";
            string message = "";
            message += "By using SIMO you agree to the Northwind Labs\nand the SIMO EULA.\n\nVisit www.northwindlabs.example for more info.\n\n";
            // The licence must already be loaded; a null License throws here.
            message += "License ID:\t" + MainViewModel.Instance.LicenseVM.License.License_id + "\n";
            message += "Valid To:\t\t" + MainViewModel.Instance.LicenseVM.License.Valid_to + "\n";

            Rhino.UI.Dialogs.ShowMessage(message, caption);
        }

        /// <summary>
        /// Launches a error license message window.
        /// </summary>
        public static void LaunchErrorLicense()
        {
            string caption = "License error";
            string message = "There were problems when checking your license.\nCheck your connection and close and open the panel again.\nIf you have further problems, please email support@northwindlabs.example";

            Rhino.UI.Dialogs.ShowMessage(message, caption);
        }

        /// <summary>
        /// Launches an expired license message window.
        /// </summary>
        public static void LaunchErrorLicenseExpired()
        {
            string caption = "License error";
            string message = "Your license has expired. Please update your license at www.northwindlabs.example\nIf you have further problems, please email support@northwindlabs.example";

            Rhino.UI.Dialogs.ShowMessage(message, caption);
        }

        /// <summary>
        /// Launches a empty license message window.
        /// </summary>
        public static void LaunchErrorEmptyLicense()
        {
            string caption = "License error";
            string message = "Please click on Register to enter your license by ID provided by Northwind Labs.\nIf you have further problems, please email support@northwindlabs.example";
            Rhino.UI.Dialogs.ShowMessage(message, caption);
        }
    }
}
