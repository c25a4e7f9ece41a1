/*
 * Offers two ways to reset a password: dialing a fixed USSD code through the device dialer, or
 * sending an email address to the server and showing its answer or error. The email entry fakes a
 * placeholder by holding Messages.EmailIn as gray text. Focus clears that text and unfocus
 * restores it when the field is empty. The restore button treats that text as no input.
 */
using System;
using System.Net;

using Letai.Api;
using Letai.Helpers;
using Letai.PelvitixModels;

using Plugin.Messaging;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Letai.Pages {
	public partial class PasswordResetPage : ContentPage {
		public PasswordResetPage() {
			InitializeComponent();
		}
		
		//Набор USSD-команды для восстановления пароля
		private void SendSmsButton_OnClicked(object sender, EventArgs e) {
			IPhoneCallTask phoneDialer = CrossMessaging.Current.PhoneDialer;
			if (phoneDialer.CanMakePhoneCall) {
				// URL encoding turns "#" into "%23", since a raw "#" would start a URI fragment
				// and cut off the code.
				phoneDialer.MakePhoneCall(WebUtility.UrlEncode("*100*3#"), null);
			}
		}
		
		//Поле ввода "Email"
		private void EmailEntry_OnFocused(object sender, FocusEventArgs e) {
			if (!(sender is Entry entry)){
				return;
			}
			// Clears only the placeholder text, so an address already typed survives refocus.
			if (entry.Text != Messages.EmailIn) {
				return;
			}
			EmailLabel.IsVisible = true;
			entry.Text = string.Empty;
			entry.TextColor = Colors.BlackColor;
		}
		private void EmailEntry_OnUnfocused(object sender, FocusEventArgs e) {
			if (!(sender is Entry entry)) {
				return;
			}
			// Only an exactly empty field gets the placeholder back; whitespace stays as typed.
			if (entry.Text != string.Empty) {
				return;
			}
			EmailLabel.IsVisible = false;
			entry.Text = Messages.EmailIn;
			entry.TextColor = Colors.GrayColor;
		}
		
		//Отправка восстановления через e-mail
		private async void RestoreButton_OnClicked(object sender, EventArgs e) {
			if (string.IsNullOrEmpty(EmailEntry.Text) || EmailEntry.Text == Messages.EmailIn) {
				await DisplayAlert("", "Введите email", Messages.Ok);
				return;
			}
			// The address is trimmed before sending; a failed result shows Error, otherwise the
			// server's Answer is shown.
			var result = await ApiClient.RestorePasswordByEmail(EmailEntry.Text.Trim());
			if (!result.Success) {
				await DisplayAlert("", result.Error, Messages.Ok);
				return;
			}
			await DisplayAlert("", result.Answer, Messages.Ok);
		}
	}
}
