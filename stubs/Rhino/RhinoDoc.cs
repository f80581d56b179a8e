// Stand-in for Rhino (a CAD program, not served here): the document, the application and their events,
// kept in memory so the plug-in's code does its real work.
using System;
using System.Linq;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;

namespace Rhino
{
    /// <summary>
    /// A model: its objects, layers, render materials and views.
    /// </summary>
    public class RhinoDoc
    {
        public static RhinoDoc ActiveDoc { get; set; }

        public static event EventHandler<RhinoModifyObjectAttributesEventArgs> ModifyObjectAttributes;
        public static event EventHandler<DocumentOpenEventArgs> EndOpenDocument;
        public static event EventHandler<DocumentSaveEventArgs> EndSaveDocument;

        /// <summary>
        /// The file name of the model, e.g. "Site.3dm"; null until it is saved.
        /// </summary>
        public string Name { get; private set; }
        public ObjectTable Objects { get; }
        public LayerTable Layers { get; }
        public RenderMaterialTable RenderMaterials { get; } = new RenderMaterialTable();
        public ViewTable Views { get; } = new ViewTable();

        RhinoDoc(string name)
        {
            Name = name;
            Objects = new ObjectTable(this);
            Layers = new LayerTable();
        }

        /// <summary>
        /// Makes a new document with that name and makes it the active one.
        /// </summary>
        public static RhinoDoc Create(string name)
        {
            ActiveDoc = new RhinoDoc(name);
            return ActiveDoc;
        }

        /// <summary>
        /// Opens a model as a new active document, then raises EndOpenDocument.
        /// </summary>
        public static RhinoDoc Open(string filePath)
        {
            var doc = Create(FileNameOf(filePath));
            EndOpenDocument?.Invoke(doc, new DocumentOpenEventArgs(filePath));
            return doc;
        }

        /// <summary>
        /// Saves the model under that path (in memory only), then raises EndSaveDocument.
        /// </summary>
        public bool SaveAs(string filePath)
        {
            Name = FileNameOf(filePath);
            EndSaveDocument?.Invoke(this, new DocumentSaveEventArgs());
            return true;
        }

        internal void OnModifyObjectAttributes()
        {
            ModifyObjectAttributes?.Invoke(this, new RhinoModifyObjectAttributesEventArgs());
        }

        static string FileNameOf(string filePath) => filePath.Split('\\', '/').Last();
    }

    /// <summary>
    /// The application: command line, commands and the idle loop.
    /// </summary>
    public static class RhinoApp
    {
        public static event EventHandler Idle;

        public static void WriteLine(string message)
        {
            Console.WriteLine(message);
        }

        /// <summary>
        /// Runs a command by its English name on the active document.
        /// </summary>
        public static bool RunScript(string script, bool echo)
        {
            var command = Command.Find(script.Trim().TrimStart('_', '!', ' '));
            if (command == null)
            {
                WriteLine("Unknown command: " + script);
                return false;
            }
            return command.Run(RhinoDoc.ActiveDoc, RunMode.Scripted) == Result.Success;
        }

        /// <summary>
        /// Lets the application catch up; here that is one idle turn.
        /// </summary>
        public static void Wait()
        {
            Idle?.Invoke(null, EventArgs.Empty);
        }
    }

    public class DocumentOpenEventArgs : EventArgs
    {
        public string FileName { get; }

        public DocumentOpenEventArgs(string fileName)
        {
            FileName = fileName;
        }
    }

    public class DocumentSaveEventArgs : EventArgs
    {
    }
}
