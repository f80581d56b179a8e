namespace ALRADOR.ViewModels.Enums
{
    public static class Enums
    {
        /// <summary>
        /// Document-object visibility modes; ALRADOR names stay as written.
        /// </summary>
        public enum DocumentObjectsState
        {
            ShowAll,
            ShowALRADOR,
            HideALRADOR
        }

        /// <summary>
        /// Panel list either shows every object or only filter matches.
        /// </summary>
        public enum PanelObjectsState
        {
            ShowAll,
            Filtered
        }
    }
}
