using System.Collections.Generic;

namespace Letai.PelvitixModels {
    /// <summary>
    /// Class with the structure of a loyality category
    /// </summary>
    public class LoyalityCategory {
        /// <summary>
        /// The product's loyalty category
        /// </summary>
        public string Category { get; set; }
        /// <summary>
        /// Contains a list of products according to the loyalty category
        /// </summary>
        public List<LoyalityProductItem> LoyalityList  { get; set; }
        /// <summary>
        /// The category's image
        /// </summary>
        public string Image { get; set; }
    }
}
