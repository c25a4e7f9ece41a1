/*
 * Describes one loyalty catalogue product read from JSON. It also has plain properties for
 * contracts, an account id and a debtor flag, which have no JsonProperty attribute. Setting Cost
 * also writes a display price sentence into Price, and service_id brings a list of service id
 * wrappers.
 */
using System.ComponentModel;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Letai.PelvitixModels
{
    public class LoyalityProductItem : INotifyPropertyChanged 
    {
        string _name;
        string _category;
        string _productId;
        string _description;
        string _imageUrl;
        string _categoryId;
        int _cost;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// ContractList, LoyalityAccountId and IsDebitor are plain auto-properties with no JSON key
        /// attribute and no change notification, and nothing in this class reads them.
        /// </summary>
        public List<ContractCommon> ContractList { set; get; }
        public int LoyalityAccountId { set; get; }
        public bool IsDebitor { set; get; }
        [JsonProperty("title")]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Name"));
            }
        }
        [JsonProperty("category_name")]
        public string Category {
            get
            {
                return _category;
            }
            set
            {
                _category = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Category"));
            }
        }
        [JsonProperty("product_id")]
        public string ProductId
        {
            get
            {
                return _productId;
            }
            set
            {
                _productId = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ProductId"));
            }
        }
        [JsonProperty("description")]
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Description"));
            }
        }
        [JsonProperty("image")]
        public string ImageUrl
        {
            get
            {
                return _imageUrl;
            }
            set
            {
                _imageUrl = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ImageUrl"));
            }
        }
        [JsonProperty("category_id")]
        public string CategoryId
        {
            get
            {
                return _categoryId;
            }
            set
            {
                _categoryId = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CategoryId"));
            }
        }
        [JsonProperty("cost")]
        public int Cost
        {
            get
            {
                return _cost;
            }
            set
            {
                // The setter rebuilds Price from the new cost, so Cost 500 gives 'Стоимость: 500
                // баллов'. Price raises no change event of its own, so views learn of the new text
                // only through the Cost notification or a later read.
                _cost = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Cost"));
                Price = "Стоимость: " + Cost + " баллов";
            }
        }
        /// <summary>
        /// Price is derived text; a direct assignment is kept only until Cost is set again.
        /// </summary>
        public string Price { set; get; }

        /// <summary>
        /// The JSON key service_id carries a list of objects, each with its own id field, not a
        /// single id.
        /// </summary>
        [JsonProperty("service_id")]
        public List<LoyalityAvailableServiceList> ServiceList { set; get; }
    }
}
