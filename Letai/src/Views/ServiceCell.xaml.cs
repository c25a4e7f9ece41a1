/*
 * Lets the user connect or disconnect one bound Service with a switch, and shows its short
 * description from a button. Each change is confirmed in an alert and then sent to ApiClient,
 * using the static ContractId that all cells share, so it must be set before any toggle. On
 * success the handler updates the Service's OrderId or EndDate and raises an event so the owner
 * can refresh. On cancel, a null result or an error, it flips the switch back to its previous
 * position.
 */
using System;
using System.Diagnostics;
using Letai.Api;
using Letai.Helpers;
using Letai.PelvitixModels;
using Letai.Pages;
using Xamarin.Forms;
using Switch = Xamarin.Forms.Switch;

namespace Letai.Views
{
    /// <summary>
    /// Представление для сервиса в списке доп услуг
    /// </summary>
    public partial class ServiceCell : ViewCell
    {
        /// <summary>
        /// Raised after a successful connect of any type other than "2", and after every successful
        /// disconnect.
        /// </summary>
        public event EventHandler Update;
        /// <summary>
        /// Raised only after a successful connect of a service whose Type is "2".
        /// </summary>
        public event EventHandler UpdateService;

        /// <summary>
        /// Номер договора аккаунта
        /// </summary>
        public static String ContractId { get; set; }

        public ServiceCell()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Событие: переключатель включен/выключен
        /// </summary>
        private async void Switch_OnToggled(object sender, ToggledEventArgs e)
        {
            var service = BindingContext as Service;

            if (service == null)
                return;

            // When the new switch value already equals service.IsToggled, for example after the
            // revert at the end sets it back, the handler exits without another dialog or API
            // call.
            if (service.IsToggled == e.Value)
                return;

            if (e.Value)
            {
                var answer = await Application.Current.MainPage.DisplayAlert(service.Name, Messages.AddService, Messages.Yes, Messages.Cancel);

                if (answer)
                {
                    bool isSuccessAccept = true;

                    // Type "2" services need an extra confirmation of the usage terms, and on
                    // success they get their own message and raise UpdateService instead of
                    // Update.
                    if (service.Type == "2")
                    {
                        isSuccessAccept = await Application.Current.MainPage.DisplayAlert(null, "Я принимаю условия пользования услугой, размещенной на letai.ru", Messages.Yes, Messages.Cancel);
                    }

                    if (isSuccessAccept)
                    {
                        // The current OrderId is sent along with the request; a null result skips
                        // every message and falls through to the revert below.
                        var result = await ApiClient.AddService(ContractId, service.Id, service.OrderId, service.Type);

                        if (result != null)
                        {
                            if (result.Status)
                            {
                                // Keeps the returned order so that a later CloseService call can
                                // pass it.
                                service.OrderId = result.OrderId;

                                if (service.Type != "2")
                                {
                                    await Application.Current.MainPage.DisplayAlert(service.Name, "Заявка на подключение услуги успешно создана.", Messages.Ok);
                                    Update?.Invoke(this, new EventArgs());
                                }
                                else
                                {
                                    await Application.Current.MainPage.DisplayAlert(service.Name, "Услуга успешно подключена. Код активации придет в течение минуты. Посмотреть его можно на вкладке Управление Услугами", Messages.Ok);
                                    UpdateService?.Invoke(this, new EventArgs());
                                }

                                // Returning here skips the final revert, so the switch stays on.
                                return;
                            }
                            else
                                await Application.Current.MainPage.DisplayAlert("Ошибка при подключении!", result.ErrorText, Messages.Ok);
                        }
                    }
                }
            }
            else
            {
                var answer = await Application.Current.MainPage.DisplayAlert(service.Name, Messages.CloseService, Messages.Yes, Messages.Cancel);

                if (answer)
                {
                    var result = await ApiClient.CloseService(service.OrderId, service.Id, ContractId, service.Type);

                    if (result != null)
                    {
                        if (result.Status)
                        {
                            // A returned EndDate means the service remains until that date, so the
                            // switch is flipped back on while the EndText message is shown.
                            if (result.EndDate != null)
                            {
                                service.EndDate = result.EndDate;
                                await Application.Current.MainPage.DisplayAlert(service.Name, service.EndText, Messages.Ok);

                                ((Switch)sender).IsToggled = !((Switch)sender).IsToggled;
                            }
                            else
                            {
                                // Without an end date the service is closed at once, so its order
                                // reference is cleared.
                                service.OrderId = null;
                                await Application.Current.MainPage.DisplayAlert(service.Name, "Услуга успешно отключена", Messages.Ok);
                                
                            }

                            Update?.Invoke(this, new EventArgs());
                            return;
                        }
                        else
                            await Application.Current.MainPage.DisplayAlert("Ошибка при подключении!", result.ErrorText, Messages.Ok);
                    }
                }
            }
            ((Switch)sender).IsToggled = !((Switch)sender).IsToggled;
        }

        /// <summary>
        /// Shows the bound service's ShortDescription in an alert, and does nothing when the cell
        /// has no Service bound.
        /// </summary>
        private async void MoreInfoButton_OnClicked(object sender, EventArgs e)
        {
            var contextservice = BindingContext as Service;

            if (contextservice == null)
                return;

            await Application.Current.MainPage.DisplayAlert(contextservice.Name, contextservice.ShortDescription, Messages.Ok);
        }
    }
}
