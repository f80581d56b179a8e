using System;
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using File = System.IO.File;
using CommandResult = Rhino.Commands.Result;
using System.Collections.Generic;
using ALRADOR.Models;
using ALRADOR.ViewModels.ViewModels;
using ALRADOR.Utils;
using System.IO;


namespace ALRADOR.Rhinoceros.Watcher
{
    /// <summary>
    /// Event watcher.
    /// </summary>
    internal class EventWatcher
    {
        static EventWatcher g_instance;
        EventWatcher()
        {
            IsEnabled = false;
        }

        /// <summary>
        ///  the event watcher.
        /// </summary>
        public static EventWatcher Instance => 
            g_instance ?? (g_instance = new EventWatcher());

        /// <summary>
        /// Determines if this instance is enabled.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsEnabled
        {
            get;
            private set;
        }

        /// <summary>
        /// Enables or disables the watcher.
        /// </summary>
        /// <param name="enable"></param>
        public void Enable(bool enable)
        {
            // Enabling twice is a no-op, so handlers are never attached twice.
            if (enable == IsEnabled)
                return;

            if (enable)
            {
                RhinoApp.Idle += OnIdle;
                RhinoDoc.ModifyObjectAttributes += OnModifyObjectAttributes;
                RhinoDoc.EndOpenDocument += OnEndOpenDocument;
                RhinoDoc.EndSaveDocument += OnSaveDocument;
            }
            else
            {
                RhinoApp.Idle -= OnIdle;
                RhinoDoc.ModifyObjectAttributes -= OnModifyObjectAttributes;
                RhinoDoc.EndOpenDocument -= OnEndOpenDocument;
                RhinoDoc.EndSaveDocument -= OnSaveDocument;
            }

            IsEnabled = enable;
        }

        /// <summary>
        /// Triggered when a document has finished loading.
        /// </summary>
        /// <param name="sender">the sender</param>
        /// <param name="e">the event args</param>
        public static void OnEndOpenDocument(Object sender, DocumentOpenEventArgs e)
        {
            if (MainViewModel.Instance != null)
                MainViewModel.Instance.CheckLayoutFile(e.FileName);
        }

        /// <summary>
        /// Triggered when the file is saved.
        /// </summary>
        /// <param name="sender">the sender</param>
        /// <param name="e">the event args</param>
        public static void OnSaveDocument(Object sender, DocumentSaveEventArgs e)
        {
            if (MainViewModel.Instance == null)
                return;
            // The file is read back in full and written out again on every save. The layout is
            // keyed by the ColorsVM file name.
            string filepath = Misc.GetLocalPath(MainViewModel.Instance.BrandingVM.LayoutFileName);
            List<LayoutModel> layouts = Misc.RecoverFile<List<LayoutModel>>(filepath);

            bool alreadyThere = false;
            // Every entry with a matching name is replaced, so existing duplicates stay
            // duplicates.
            for (int i = 0; i < layouts.Count; i++)
            {
                if (layouts[i].FileName == MainViewModel.Instance.ColorsVM.FileName)
                {
                    layouts[i] = new LayoutModel(MainViewModel.Instance.ColorsVM.FileName, MainViewModel.Instance.ColorsVM.SelectedColorSchema.Name);
                    alreadyThere = true;
                }
            }
            if (!alreadyThere)
                layouts.Add(new LayoutModel(MainViewModel.Instance.ColorsVM.FileName, MainViewModel.Instance.ColorsVM.SelectedColorSchema.Name));
            Misc.CreateFileAndStoreInfo(filepath, layouts);
        }

        /// <summary>
        /// Attribute edits only raise a flag. The real refresh waits for idle, so a burst of edits
        /// produces one rebuild.
        /// </summary>
        private void OnModifyObjectAttributes(object sender, RhinoModifyObjectAttributesEventArgs e)
        {
            FlagUp();
        }

        /// <summary>
        /// Triggered when rhino is in standby
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="T:EventArgs"/> instance containing the event data.</param>
        public static void OnIdle(Object sender, EventArgs e)
        {
            if (MainViewModel.Instance != null && ChangesHappened)
            {
                // The flag is cleared after the refresh, so a change raised during the refresh is
                // lost.
                RhinoMethods.AutoRefresh();
                ChangesHappened = false;
            }
        }

        static void FlagUp()
        {
            ChangesHappened = true;
        }

        static bool ChangesHappened
        {
            get; set;
        }
    }
}
