namespace ALRADOR.Models.Interfaces

{
    /// <summary>
    /// represents a closeable window from a view model
    /// </summary>
    public interface ICloseable
    {
        /// <summary>
        /// Closes the window
        /// </summary>
        void Close();
    }
}
