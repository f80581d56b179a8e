/*
 * Holds fixed branding values for the prompts: title texts, hex colour strings, a link, a layout
 * file name and an RGB triple for the parent layer.
 */
using ALRADOR.ViewModels.ViewModels;

namespace ALRADOR.ViewModels.Controls
{
    public class BrandingVM
    {
        public string Title { get; set; } = "SIMO";
        public string Subtitle { get; set; } = "Nortenex ALRADOR";

        public string BratetiaMainColor { get; set; } = "#FFFFFF";
        public string BratetiaDarkBlue { get;  set; } = "#1a5780";
        public string BratetiaMediumBlue { get;  set; } = "#6dbdf2";
        public string BratetiaLightGrey { get;  set; } = "#d0d0d0";
        public string BratetiaDarkGrey { get; set; } = "#555555";

        public string BratetiaBuyUrl { get; set; } = "https://www.vendor.example/";

        public string LayoutFileName { get; set; } = "7ad61810-b0cb-4aef-afc1-0125b7a9b7a9";

        /// <summary>
        /// Red, green and blue components in that order, each from 0 to 255.
        /// </summary>
        public int[] ALRADORParentLayerColor { get; set; } = new int[3] { 26, 87, 128 };
    } 
}
