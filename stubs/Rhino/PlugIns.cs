// Stand-in for Rhino and RhinoWindows (a CAD program, not served here): plug-in loading, commands,
// panels and message boxes, on the command line.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Rhino.Commands;

namespace Rhino.PlugIns
{
    public enum PlugInLoadTime
    {
        Disabled,
        AtStartup,
        WhenNeeded
    }

    public enum LoadReturnCode
    {
        Success,
        ErrorShowDialog,
        ErrorNoDialog
    }

    public abstract class PlugIn
    {
        public virtual PlugInLoadTime LoadTime => PlugInLoadTime.WhenNeeded;

        protected virtual LoadReturnCode OnLoad(ref string errorMessage)
        {
            return LoadReturnCode.Success;
        }

        /// <summary>
        /// Loads a plug-in as Rhino does: constructs it, calls OnLoad, then constructs the commands
        /// of its assembly.
        /// </summary>
        public static bool LoadPlugIn(Type plugInType)
        {
            var plugIn = (PlugIn)Activator.CreateInstance(plugInType);
            string errorMessage = "";
            if (plugIn.OnLoad(ref errorMessage) != LoadReturnCode.Success)
            {
                RhinoApp.WriteLine("Unable to load " + plugInType.Name + ": " + errorMessage);
                return false;
            }
            foreach (var type in plugInType.Assembly.GetTypes().Where(x => x.IsSubclassOf(typeof(Command)) && !x.IsAbstract))
                Command.Register((Command)Activator.CreateInstance(type));
            return true;
        }
    }
}

namespace Rhino.Commands
{
    public enum Result
    {
        Success,
        Cancel,
        Failure
    }

    public enum RunMode
    {
        Interactive,
        Scripted
    }

    public abstract class Command
    {
        private static readonly Dictionary<string, Command> Commands = new Dictionary<string, Command>(StringComparer.OrdinalIgnoreCase);

        public abstract string EnglishName { get; }

        protected abstract Result RunCommand(RhinoDoc doc, RunMode mode);

        internal static void Register(Command command) => Commands[command.EnglishName] = command;

        internal static Command Find(string englishName) => Commands.TryGetValue(englishName, out var command) ? command : null;

        internal Result Run(RhinoDoc doc, RunMode mode) => RunCommand(doc, mode);
    }
}

namespace Rhino.UI
{
    /// <summary>
    /// Dockable panels, known by the Guid attribute of their class.
    /// </summary>
    public static class Panels
    {
        private static readonly Dictionary<Guid, Type> PanelTypes = new Dictionary<Guid, Type>();
        private static readonly Dictionary<Guid, object> OpenPanels = new Dictionary<Guid, object>();

        public static void RegisterPanel(PlugIns.PlugIn plugin, Type panelType, string caption, Icon icon)
        {
            PanelTypes[panelType.GUID] = panelType;
        }

        public static bool IsPanelVisible(Guid panelId) => OpenPanels.ContainsKey(panelId);

        /// <summary>
        /// Constructs the panel with the active document; a panel that fails to construct is
        /// reported on the command line.
        /// </summary>
        public static void OpenPanel(Guid panelId)
        {
            if (!PanelTypes.TryGetValue(panelId, out var panelType))
                return;
            try
            {
                OpenPanels[panelId] = Activator.CreateInstance(panelType, RhinoDoc.ActiveDoc);
            }
            catch (Exception e)
            {
                var cause = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                RhinoApp.WriteLine("Unable to create the panel " + panelType.Name + ": " + cause.GetType().Name + ": " + cause.Message);
            }
        }
    }

    public static class Dialogs
    {
        /// <summary>
        /// Shows the message on the command line: the title, then the message.
        /// </summary>
        public static void ShowMessage(string message, string title)
        {
            Console.WriteLine(title);
            Console.WriteLine(message);
        }
    }
}

namespace RhinoWindows.Controls
{
    /// <summary>
    /// Hosts a WPF element in a Rhino panel. There is no window here to show it in.
    /// </summary>
    public class WpfElementHost
    {
        public WpfElementHost(object wpfElement, object dataContext)
        {
        }
    }
}
