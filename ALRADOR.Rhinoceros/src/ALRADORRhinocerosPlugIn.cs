using System;
using Rhino;
using Rhino.Commands;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.Render;
using Rhino.PlugIns;
using Rhino.UI;
using ALRADOR.Rhinoceros.Hosts;
using ALRADOR.Utils;
using ALRADOR.Rhinoceros.Properties;
using ALRADOR.UI.Views;
using ALRADOR.MVVM;
using ALRADOR.ViewModels.ViewModels;
using ALRADOR.Rhinoceros.Watcher;

namespace ALRADOR.Rhinoceros
{
    /// <summary>
    /// Represents a UIMrhinoceros plugin.
    /// </summary>
    public class ALRADORRhinocerosPlugIn : Rhino.PlugIns.PlugIn
    {
        /// <summary>
        /// Rhino constructs the plug-in once, and Instance is valid from then on.
        /// </summary>
        public ALRADORRhinocerosPlugIn()
        {
            Instance = this;
        }

        /// <summary>
        /// the instance.
        /// </summary>
        public static ALRADORRhinocerosPlugIn Instance { get; private set; }

        /// <summary>
        /// Determines the time at which Rhino will load your plug-in.
        /// </summary>
        /// <returns>A valid <see cref="PlugInLoadTime"/> value.</returns>
        public override PlugInLoadTime LoadTime => PlugInLoadTime.AtStartup;

        /// <summary>
        /// Called after the plug-in DLL has been loaded and the object has been constructed.
        /// This method is only called once before OnLoad(string) and OnLoadCompleted(string)
        /// is called
        /// </summary>
        /// <param name="errorMessage">When OnLoaded returns LoadReturnCode.ErrorShowDialog,
        /// this is the error message that will be displayed.</param>
        /// <returns>See <see cref="LoadReturnCode"/> enum for possible
        ///          return codes.</returns>
        protected override LoadReturnCode OnLoad(ref string errorMessage)
        {
            // The watcher is turned on only here; its idle refresh does nothing until
            // MainViewModel exists.
            EventWatcher.Instance.Enable(true);
            
            return LoadReturnCode.Success;
        }
    }

    /// <summary>
    /// Represents a ALRADOR Launcher command.
    /// </summary>
    public class ALRADORLauncherCommand : Rhino.Commands.Command
    {
        static ALRADORLauncherCommand _instance;
        /// <summary>
        /// Construct a new ALRADOR launcher
        /// </summary>
        public ALRADORLauncherCommand()
        {
            _instance = this;
            // Registering the panel needs the plug-in Instance, so it must already be constructed,
            // which it is when it loads at startup.
            Panels.RegisterPanel(ALRADORRhinocerosPlugIn.Instance, typeof(BRATETIAWpfHost), "SIMO", Resources.logo1);
        }

        static public ALRADORLauncherCommand Instance => _instance;

        public override string EnglishName => "SIMOLauncher";

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            RhinoApp.WriteLine("Launching the SIMO Rhino plugin");
            ALRADORLauncher();
            return Result.Success;
        }

        /// <summary>
        /// Launches the main panel.
        /// </summary>
        public void ALRADORLauncher()
        {
            // The panel id is the Guid attribute on the host class, so changing that Guid makes
            // Rhino treat it as a different panel.
            Guid myPanelId = typeof(BRATETIAWpfHost).GUID;
            //check if its already visible.
            bool isVisible = Panels.IsPanelVisible(myPanelId);
            // Capabilities are limited on every launch, even when the panel is already open.
            if (MainViewModel.Instance != null)
                MainViewModel.Instance.LimitPluginCapabilities();
            if (!isVisible)
                Panels.OpenPanel(myPanelId);
        }

    }
}
