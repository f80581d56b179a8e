namespace ALRADOR.Models
{
    /// <summary>
    /// Represents a ALRADOR License
    /// </summary>
    public class LicenseModel
    {
        /// <summary>
        /// Request returns information about the license that is returned
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Gets and sets ALRADOR License ID
        /// </summary>
        public string License_id { get; set; }

        /// <summary>
        /// Gets and sets Valid license or not
        /// </summary>
        public bool Valid { get; set; }

        /// <summary>
        /// Gets and sets License Valid To
        /// </summary>
        public string Valid_to { get; set; }

        /// <summary>
        /// Gets and sets ALRADOR License Request date
        /// </summary>
        public string RequestedOn { get; set; }
    }


}
