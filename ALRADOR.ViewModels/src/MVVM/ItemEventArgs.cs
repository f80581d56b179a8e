using System;
using System.Collections.Generic;

namespace ALRADOR.MVVM
{
    /// <summary>
    /// Carries the ids of the objects an event is about.
    /// </summary>
    public class ItemEventArgs : EventArgs
    {
        public List<Guid> Ids { get; }

        /// <summary>
        /// Represents the ids of the objects an event is about.
        /// </summary>
        /// <param name="ids">the object ids</param>
        public ItemEventArgs(List<Guid> ids)
        {
            Ids = ids;
        }
    }
}
