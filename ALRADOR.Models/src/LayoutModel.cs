namespace ALRADOR.Models
{
    /// <summary>
    /// Represents object containing the properties of an ALRADOR Schema
    /// </summary>
    public class LayoutModel
    {
        /// <summary>
        /// Gets or sets the ALRADOR Schema's technical name of a dataset
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets the ALRADOR Schema's Name of a dataset
        /// </summary>
        public string LayoutName { get; set; }

        /// <summary>
        /// Represents a ALRADOR Schema
        /// </summary>
        /// <param name="name">ALRADOR Schema's Technical name of a dataset</param>
        /// <param name="layout">ALRADOR Schema's Name of a dataset</param>
        public LayoutModel(string name, string layout)
        {
            // The technical name and the display name are kept apart, so either can change without
            // the other.
            FileName = name;
            LayoutName = layout;
        }
    }
}
