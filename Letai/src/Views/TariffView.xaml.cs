using System;
using Letai.PelvitixModels;
using Letai.Pages;
using Xamarin.Forms;

namespace Letai.Views
{
    /// <summary>
    /// Представление для тарифа в списке тарифов
    /// </summary>
    public partial class TariffView : ViewCell
    {
        /// <summary>
        /// The sender passed to handlers is the bound Tariff, not this cell.
        /// </summary>
        public event EventHandler ChangeTariffEvent;
        
        /// <summary>
        /// Номер договора аккаунта
        /// </summary>
        public static String ContractId { get; set; }
        
        /// <summary>
        /// Тип модели тарифа
        /// </summary>
        public static String ContractType { get; set; }
        
        /// <summary>
        /// Отключаемые сервисы в тарифе
        /// </summary>
        public static String ServicesList { get; set; }

        /// <summary>
        /// Список отключаемых сервисов
        /// </summary>
        public static String ServicesNameList { get; set; }
        
        /// <summary>
        /// Стоимость смены тарифа
        /// </summary>
        public static String Cost { get; set; }

        public TariffView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Событие: смена тарифа
        /// </summary>
        private void ChangeTariffButton_OnClicked(object sender, EventArgs e)
        {
            // Clicks on a cell with no Tariff bound raise no event.
            var contexttariff = BindingContext as Tariff;

            if (contexttariff == null)
                return;
            ChangeTariffEvent?.Invoke(contexttariff,new EventArgs());

        }

        /// <summary>
        /// Событие: перейти на сайт с условиями смены тарифа
        /// </summary>
        private void FullConditionButton_OnClicked(object sender, EventArgs e)
        {
            var contexttariff = BindingContext as Tariff;

            if (contexttariff == null)
                return;

            // The link opens only when the main page is a MainPage; otherwise the click does
            // nothing.
            var mainPage = Application.Current.MainPage as MainPage;

            if (mainPage == null)
                return;

            // Used when the tariff has no Uri of its own.
            var uri = new Uri(@"http://letai.ru/");

            // A non-null Uri that is not an absolute URI string makes the Uri constructor throw.
            if (contexttariff.Uri != null)
                uri = new Uri(contexttariff.Uri);

            Device.OpenUri(uri);
        }
    }
}
