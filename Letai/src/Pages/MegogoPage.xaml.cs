/*
 * Lets the user register a subscription by email, change its password or cancel it, for the
 * contract in ContractId and a Service object expected as the BindingContext. The add,
 * change-password and close handlers each call ApiClient and show ErrorText when Status is false.
 * On success they hide the related layout. Registration, cancellation and every BindingContext
 * change raise Update so a subscriber can refresh. The add button's enabled state is recomputed
 * from the agreement switch and an "@" check on the email, both when the switch toggles and when
 * the email field loses focus.
 */
using System;

using Letai.Api;
using Letai.Helpers;
using Letai.PelvitixModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Letai.Pages {
	public partial class MegogoPage : ContentPage {
		/// <summary>
		/// Carries no data beyond the sender, so listeners must reload whatever they show
		/// themselves.
		/// </summary>
		public event EventHandler Update;
		/// <summary>
		/// Passed unchanged to each ApiClient call on this page.
		/// </summary>
		public string ContractId { get; set; }
		public MegogoPage() {
			InitializeComponent();
		}
		private void AgreementSwitch_OnToggled(object sender, ToggledEventArgs e) {
			// Needs the switch on and a non-null email containing "@": with the switch on, "a@b"
			// enables the button, while a null field disables it.
			AddButton.IsEnabled = AgreementSwitch.IsToggled && EmailEntry.Text != null && EmailEntry.Text.Contains("@");
		}

		private async void СonditionsLabel_OnTapped(object sender, EventArgs e) {
			await Navigation.PushAsync(new MegogoConditions());
		}

		private async void AddButton_OnClicked(object sender, EventArgs e) {
			// Does nothing unless the page is bound to a Service, whose MegogoDiscount is sent
			// with the registration.
			if (!(BindingContext is Service service)) {
				return;
			}
			// Checks the email and the agreement again, because the button state only follows
			// toggle and unfocus events.
			if (!EmailEntry.Text.Contains("@")) {
				await DisplayAlert("", "Некорректный e-mail", Messages.Ok);
				return;
			}
			if (!AgreementSwitch.IsToggled) {
				await DisplayAlert("", "Подтвердите согласие с условиями пользования услугой", Messages.Ok);
				return;
			}
			// Sends the "regon" action with the typed email and the bound service's discount.
			var result = await ApiClient.MegogoRegister(ContractId, "regon", EmailEntry.Text, service.MegogoDiscount);
			if (!result.Status) {
				await DisplayAlert("Ошибка", result.ErrorText, Messages.Ok);
			} else {
				await DisplayAlert("", "Регистрация прошла успешно! Проверьте свой e-mail", Messages.Ok);
				RegistrationLayout.IsVisible = false;
				RegisterLabel.IsVisible = false;
				Update?.Invoke(this, new EventArgs());
			}
		}
		private async void ChangePasswordButton_OnClicked(object sender, EventArgs e) {
			// Treats a null field, or text equal to the placeholder, as no password.
			if (PasswordChangeEntry.Text == PasswordChangeEntry.Placeholder ||
			    PasswordChangeEntry.Text == null) {
				await DisplayAlert("", "Поле пароль не может быть пустым", Messages.Ok);
				return;
			}
			// The Service binding is only checked here, since the request needs just ContractId
			// and the new password.
			if (!(BindingContext is Service)) {
				return;
			}
			var result = await ApiClient.MegogoChangePass(ContractId, PasswordChangeEntry.Text);
			if (!result.Status) {
				await DisplayAlert("Ошибка", result.ErrorText, Messages.Ok);
			} else {
				await DisplayAlert("", "Пароль был изменён!", Messages.Ok);
				ChangePassLayout.IsVisible = false;
			}
		}
		private void ChangePassword_OnTapped(object sender, EventArgs e) {
			ChangePassLayout.IsVisible = !ChangePassLayout.IsVisible;
		}

		private void RegistrationLabel_OnTapped(object sender, EventArgs e) {
			RegistrationLayout.IsVisible = !RegistrationLayout.IsVisible;
		}
		private async void EmailEntry_OnUnfocused(object sender, FocusEventArgs e) {
			if (EmailEntry.Text == EmailEntry.Placeholder || string.IsNullOrWhiteSpace(EmailEntry.Text)) {
				return;
			}
			if (!EmailEntry.Text.Contains("@")) {
				await DisplayAlert("", "Некорректный e-mail", Messages.Ok);
				return;
			}
			// Text that reaches this line is non-blank and contains "@", so only the switch
			// decides whether the button is enabled.
			AddButton.IsEnabled = AgreementSwitch.IsToggled;
		}

		private async void CloseButton_OnClicked(object sender, EventArgs e) {
			if (!(BindingContext is Service)) {
				return;
			}
			// The two-button DisplayAlert returns true only for the accept button, so choosing
			// "Нет" leaves the subscription active.
			if (!await DisplayAlert("", "Вы уверены, что хотите отказать от подписки?", Messages.Yes, "Нет")) {
				return;
			}
			// Cancellation reuses the registration call with the "regoff" action, no email and a
			// zero discount.
			var result = await ApiClient.MegogoRegister(ContractId, "regoff", null, 0);
			if (!result.Status) {
				await DisplayAlert("Ошибка", result.ErrorText, Messages.Ok);
			} else {
				await DisplayAlert("", "Услуга отключена", Messages.Ok);
				SubscriptionInfo.IsVisible = false;
				Update?.Invoke(this, new EventArgs());
			}
		}

		private void MegogoPage_OnBindingContextChanged(object sender, EventArgs e) {
			// Any new BindingContext raises Update, even one that is not a Service.
			Update?.Invoke(this, new EventArgs());
		}
	}
}
