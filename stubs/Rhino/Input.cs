// Stand-in for Rhino (a CAD program, not served here): object picking. There is no user to pick here,
// so only the objects selected in the document beforehand are taken.
using System.Collections.Generic;
using System.Linq;
using Rhino.DocObjects;

namespace Rhino.Input
{
    public enum GetResult
    {
        Nothing,
        Cancel,
        Object
    }
}

namespace Rhino.Input.Custom
{
    /// <summary>
    /// Asks for objects: takes the active document's selected objects as preselected while
    /// preselection is on; otherwise it accepts the objects it already holds, as Enter would, or
    /// cancels when it holds none.
    /// </summary>
    public class GetObject
    {
        private readonly List<ObjRef> _objects = new List<ObjRef>();
        private bool _preSelect = true;

        public bool GroupSelect { get; set; }
        public bool SubObjectSelect { get; set; }
        public bool DeselectAllBeforePostSelect { get; set; }
        public bool ObjectsWerePreselected { get; private set; }
        public int ObjectCount => _objects.Count;

        /// <summary>
        /// Matters only to a user's pick, which the stand-in has not.
        /// </summary>
        public void EnableClearObjectsOnEntry(bool enable)
        {
        }

        /// <summary>
        /// Matters only to a user's pick, which the stand-in has not.
        /// </summary>
        public void EnableUnselectObjectsOnExit(bool enable)
        {
        }

        public void EnablePreSelect(bool enable, bool ignoreUnacceptablePreselectedObjects)
        {
            _preSelect = enable;
        }

        public GetResult GetMultiple(int minimumNumber, int maximumNumber)
        {
            ObjectsWerePreselected = false;
            if (_preSelect)
            {
                var selected = RhinoDoc.ActiveDoc.Objects.Where(x => x.IsSelected(false) > 0).ToList();
                if (selected.Count > 0 && selected.Count >= minimumNumber && (maximumNumber <= 0 || selected.Count <= maximumNumber))
                {
                    _objects.Clear();
                    _objects.AddRange(selected.Select(x => new ObjRef(x)));
                    ObjectsWerePreselected = true;
                    return GetResult.Object;
                }
            }
            return _objects.Count > 0 ? GetResult.Object : GetResult.Cancel;
        }

        public ObjRef Object(int index) => _objects[index];
    }
}
