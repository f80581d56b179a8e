using System;
namespace ALRADOR.Models
{
    /// <summary>
    /// Represents object containing all the useful attributes, location and name of a ALRADOR Schema, json extension
    /// </summary>
    public class SchemaModel
    {
        /// <summary>
        /// Gets or sets complete name of the alrador schema, without path and json extension
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets complete path of the alrador schema, with json extension
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// Gets or sets the Prefix of the schema (first 3 capital letters) 
        /// </summary>
        public string Prefix { get; set; }

        /// <summary>
        /// Represents an ALRADOR Schema
        /// </summary>
        /// <param name="path">Complete Schema's Path</param>
        public SchemaModel(string path)
        {
            Path = path;
            GetName();
            GetPrefix();
        }

        /// <summary>
        /// Gets the name of an ALRADOR Schema without the extension json and complete path
        /// </summary>
        private void GetName()
        {
            // Backslashes and forward slashes are both treated as separators.
            string[] splittedPath = Path.Split('\\', '/');
            string last = splittedPath[splittedPath.Length - 1];
            // Everything from the first dot is dropped, so "Urban.v2.json" gives "Urban", not
            // "Urban.v2".
            Name = last.Split('.')[0];
        }

        /// <summary>
        /// Gets the prefix as the first 3 letters of the ALRADOR Schema.
        /// Some schemas are exceptions to this rule and get a fixed prefix.
        /// </summary>
        private void GetPrefix()
        {
            // The fixed prefixes are checked in this order and the first match wins, so a name
            // holding two of these phrases takes the earlier one.
            if (Name.Contains("Netherlands Ruimtelijkplannen"))
            {
                Prefix = "NLRP";
                return;
            }
            if(Name.Contains("New York City ZOLA"))
            {
                Prefix = "NYC";
                return;
            }
            if(Name.Contains("Singapore"))
            {
                Prefix = "URA19";
                return;
            } 
            if(Name.Contains("ALRADOR-L3"))
            {
                Prefix = "ALRADOR3";
                return;
            } 
            if(Name.Contains("Urban footprint L1"))
            {
                Prefix = "UF1";
                return;
            }
            if (Name.Contains("Urban footprint L2"))
            {
                Prefix = "UF2";
                return;
            }

            // A name shorter than three characters is taken whole.
            Prefix = Name.Substring(0, Math.Min(3, Name.Length)).ToUpper();
        }

    }
}
