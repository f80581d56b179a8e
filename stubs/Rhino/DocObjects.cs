// Stand-in for Rhino (a CAD program, not served here): objects, layers, materials and the document's
// tables, kept in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.Collections;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Render;

namespace Rhino.DocObjects
{
    /// <summary>
    /// An object of a document: its id, attributes, and selected and hidden state.
    /// </summary>
    public class RhinoObject
    {
        private bool _selected;

        public Guid Id { get; } = Guid.NewGuid();
        public ObjectAttributes Attributes { get; internal set; }
        public bool IsHidden { get; internal set; }

        internal RhinoObject(ObjectAttributes attributes)
        {
            Attributes = attributes;
            Attributes.ObjectId = Id;
        }

        /// <summary>
        /// Selects or unselects the object; returns 1 when it is selected afterwards, else 0.
        /// </summary>
        public int Select(bool on)
        {
            _selected = on && !IsHidden;
            return IsSelected(false);
        }

        public int IsSelected(bool checkSubObjects) => _selected ? 1 : 0;
    }

    /// <summary>
    /// The attributes of an object, with its user dictionary.
    /// </summary>
    public class ObjectAttributes
    {
        public Guid ObjectId { get; internal set; }
        public ArchivableDictionary UserDictionary { get; } = new ArchivableDictionary();
        public bool HasUserData => UserDictionary.Count > 0;
    }

    /// <summary>
    /// A reference to a picked object.
    /// </summary>
    public class ObjRef
    {
        private readonly RhinoObject _object;

        internal ObjRef(RhinoObject rhinoObject)
        {
            _object = rhinoObject;
        }

        public RhinoObject Object() => _object;
    }

    public class Layer
    {
        public string Name { get; set; }
        public int Index { get; internal set; }
        public Guid Id { get; } = Guid.NewGuid();
        public Guid ParentLayerId { get; set; }
        public Color Color { get; set; }
        public bool IsDeleted { get; internal set; }
        public RenderMaterial RenderMaterial { get; set; }
    }

    public class Material
    {
        public string Name { get; set; }
        public Color DiffuseColor { get; set; }
    }

    public class ObjectEnumeratorSettings
    {
        /// <summary>
        /// Hidden objects are listed too when this is set.
        /// </summary>
        public bool HiddenObjects { get; set; }
    }

    public class RhinoModifyObjectAttributesEventArgs : EventArgs
    {
    }
}

namespace Rhino.DocObjects.Tables
{
    /// <summary>
    /// The objects of a document. Enumerating it gives the visible objects only.
    /// </summary>
    public class ObjectTable : IEnumerable<RhinoObject>
    {
        private readonly RhinoDoc _doc;
        private readonly List<RhinoObject> _objects = new List<RhinoObject>();

        internal ObjectTable(RhinoDoc doc)
        {
            _doc = doc;
        }

        /// <summary>
        /// Adds an object with these attributes and returns its id.
        /// </summary>
        public Guid Add(ObjectAttributes attributes)
        {
            var rhinoObject = new RhinoObject(attributes ?? new ObjectAttributes());
            _objects.Add(rhinoObject);
            return rhinoObject.Id;
        }

        public bool Delete(Guid objectId, bool quiet) => _objects.RemoveAll(x => x.Id == objectId) > 0;

        /// <summary>
        /// Gives the object new attributes and raises RhinoDoc.ModifyObjectAttributes.
        /// </summary>
        public bool ModifyAttributes(RhinoObject rhinoObject, ObjectAttributes newAttributes, bool quiet)
        {
            newAttributes.ObjectId = rhinoObject.Id;
            rhinoObject.Attributes = newAttributes;
            _doc.OnModifyObjectAttributes();
            return true;
        }

        public RhinoObject FindId(Guid id) => _objects.FirstOrDefault(x => x.Id == id);

        public RhinoObject Find(Guid id) => FindId(id);

        public bool Show(Guid objectId, bool ignoreLayerMode) => SetHidden(objectId, false);

        public bool Hide(Guid objectId, bool ignoreLayerMode) => SetHidden(objectId, true);

        public int UnselectAll()
        {
            var selected = _objects.Where(x => x.IsSelected(false) > 0).ToList();
            foreach (var rhinoObject in selected)
                rhinoObject.Select(false);
            return selected.Count;
        }

        public IEnumerable<RhinoObject> GetObjectList(ObjectEnumeratorSettings settings)
        {
            return _objects.Where(x => settings.HiddenObjects || !x.IsHidden).ToList();
        }

        public IEnumerator<RhinoObject> GetEnumerator() => GetObjectList(new ObjectEnumeratorSettings()).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        bool SetHidden(Guid objectId, bool hidden)
        {
            var rhinoObject = FindId(objectId);
            if (rhinoObject == null)
                return false;
            // A hidden object can't stay selected.
            if (hidden)
                rhinoObject.Select(false);
            rhinoObject.IsHidden = hidden;
            return true;
        }
    }

    /// <summary>
    /// The layers of a document; a new document has one, "Default", which is current.
    /// </summary>
    public class LayerTable : IEnumerable<Layer>
    {
        private readonly List<Layer> _layers = new List<Layer>();

        public int CurrentLayerIndex { get; private set; }

        internal LayerTable()
        {
            Add("Default", Color.Black);
        }

        /// <summary>
        /// Adds a top-level layer and returns its index.
        /// </summary>
        public int Add(string layerName, Color layerColor)
        {
            _layers.Add(new Layer { Name = layerName, Color = layerColor, Index = _layers.Count });
            return _layers.Count - 1;
        }

        /// <summary>
        /// The first layer with that name, not deleted, at startIndex or after.
        /// </summary>
        public Layer FindName(string layerName, int startIndex)
        {
            return _layers.FirstOrDefault(x => x.Index >= startIndex && !x.IsDeleted && x.Name == layerName);
        }

        public Layer FindName(string layerName) => FindName(layerName, 0);

        public Layer FindIndex(int index) => index >= 0 && index < _layers.Count ? _layers[index] : null;

        public bool SetCurrentLayerIndex(int layerIndex, bool quiet)
        {
            if (FindIndex(layerIndex) == null)
                return false;
            CurrentLayerIndex = layerIndex;
            return true;
        }

        public IEnumerator<Layer> GetEnumerator() => _layers.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// The render materials of a document.
    /// </summary>
    public class RenderMaterialTable : IEnumerable<RenderMaterial>
    {
        private readonly List<RenderMaterial> _materials = new List<RenderMaterial>();

        public bool Add(RenderMaterial material)
        {
            _materials.Add(material);
            return true;
        }

        public bool Remove(RenderMaterial material) => _materials.Remove(material);

        public IEnumerator<RenderMaterial> GetEnumerator() => _materials.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// The views of a document; the stand-in has one, and nothing to draw on.
    /// </summary>
    public class ViewTable : IEnumerable<RhinoView>
    {
        private readonly List<RhinoView> _views = new List<RhinoView> { new RhinoView() };

        public void Redraw()
        {
            foreach (var view in _views)
                view.Redraw();
        }

        public IEnumerator<RhinoView> GetEnumerator() => _views.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace Rhino.Collections
{
    /// <summary>
    /// A user dictionary: keys and values in the order they were set.
    /// </summary>
    public class ArchivableDictionary
    {
        private readonly List<string> _keys = new List<string>();
        private readonly List<object> _values = new List<object>();

        public int Count => _keys.Count;
        public string[] Keys => _keys.ToArray();
        public object[] Values => _values.ToArray();

        public bool Set(string key, string value)
        {
            int index = _keys.IndexOf(key);
            if (index >= 0)
                _values[index] = value;
            else
            {
                _keys.Add(key);
                _values.Add(value);
            }
            return true;
        }
    }
}

namespace Rhino.Display
{
    /// <summary>
    /// A view of the model. There is no screen here, so a redraw draws nothing.
    /// </summary>
    public class RhinoView
    {
        public void Redraw()
        {
        }
    }
}

namespace Rhino.Render
{
    public class RenderMaterial
    {
        public string Name { get; set; }

        public static RenderMaterial CreateBasicMaterial(Material material, RhinoDoc doc)
        {
            return new RenderMaterial { Name = material.Name };
        }
    }
}
