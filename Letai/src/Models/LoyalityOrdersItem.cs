using Letai.Api;
using Letai.Helpers;
using Letai.PelvitixModels;
using Xamarin.Forms;

namespace Letai.Models
{
    /// <summary>
    /// Елемент списка бонусов
    /// </summary>
    public class LoyalityOrdersItem
    {
        /// <summary>
        /// Id подарка
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Название подарка
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Стоимость в бонусах
        /// </summary>
        public string Quantity { get; set; }
        
        /// <summary>
        /// Дата получения
        /// </summary>
        public string Date { get; set; }
        
        /// <summary>
        /// Статус обработки
        /// </summary>
        public string Status { get; set; }
    }
}
