using System.Linq;
using ALRADOR.Rhinoceros;
using Rhino;
using Rhino.DocObjects;
using Rhino.PlugIns;

namespace RhinoHost
{
    /// <summary>
    /// Does Rhino's part, on the Rhino stand-in, to start the SIMO plug-in: an active model with a few
    /// objects, the plug-in loaded, and the SIMOLauncher command run, which opens the SIMO panel.
    /// </summary>
    public static class Program
    {
        static int Main()
        {
            var doc = RhinoDoc.Create("Site.3dm");
            AddObject(doc, "[('uuid', 'a1'), ('name', 'Block A'), ('alrador_type', 'building'), ('area', '1250.5')]");
            AddObject(doc, "[('uuid', 'b2'), ('name', 'Block B'), ('alrador_type', 'building'), ('area', '830.25')]");
            AddObject(doc, null);
            RhinoApp.WriteLine("Model " + doc.Name + " with " + doc.Objects.Count() + " objects");

            if (!PlugIn.LoadPlugIn(typeof(ALRADORRhinocerosPlugIn)))
                return 1;
            return RhinoApp.RunScript("SIMOLauncher", true) ? 0 : 1;
        }

        /// <summary>
        /// Adds an object, with ALRADOR standards in its user dictionary when they are given.
        /// </summary>
        static void AddObject(RhinoDoc doc, string standards)
        {
            var attributes = new ObjectAttributes();
            if (standards != null)
                attributes.UserDictionary.Set("alrador_standards", standards);
            doc.Objects.Add(attributes);
        }
    }
}
