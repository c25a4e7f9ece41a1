/*
 * Login form that swaps placeholder text in and out of its two entries on focus changes, enables
 * the sign-in button only when both hold real input, and raises events so the hosting page can
 * handle sign-in, recovery and registration. Sign-in passes the trimmed login and password as a
 * two-element string array in the sender argument, not in the event args. Only the conditions link
 * navigates by itself.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Letai.Helpers;
using Letai.Pages;

namespace Letai.Views
{
    public partial class AuthView : ContentView
    {
        /// <summary>
        /// Subscribers receive a string[] { login, password } as sender and must cast it to read
        /// the credentials.
        /// </summary>
        public EventHandler SignInEvent;
        public EventHandler RecoveryEvent;
        public EventHandler RegistrationEvent;
        
        public AuthView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clears the entry only while it still shows the Messages.Login placeholder, so refocusing
        /// after typing keeps the user's text; making LoginLabel visible marks the field as holding
        /// real input.
        /// </summary>
        private void LoginEntry_OnFocused(object sender, FocusEventArgs e)
        {
            var entry = sender as Entry;
            if (entry == null)
                return;
            if (entry.Text != Messages.Login)
                return;
            entry.Text = string.Empty;
            entry.TextColor = Colors.BlackColor;
            LoginLabel.IsVisible = true;
        }

        private void PasswordEntry_OnFocused(object sender, FocusEventArgs e)
        {
            var entry = sender as Entry;
            if (entry == null)
                return;
            if (entry.Text != Messages.Password)
                return;
            entry.Text = string.Empty;
            entry.TextColor = Colors.BlackColor;
            PasswordLabel.IsVisible = true;
        }

        /// <summary>
        /// Restores the gray placeholder only if the field was left empty; hiding LoginLabel tells
        /// SignInButtonIsEnabled that the text is a placeholder.
        /// </summary>
        private void LoginEntry_OnUnfocused(object sender, FocusEventArgs e)
        {
            var entry = sender as Entry;
            if (entry == null)
                return;
            if (entry.Text != string.Empty)
                return;
            entry.TextColor = Colors.GrayColor;
            LoginLabel.IsVisible = false;
            entry.Text = Messages.Login;
        }

        private void PasswordEntry_OnUnfocused(object sender, FocusEventArgs e)
        {
            var entry = sender as Entry;
            if (entry == null)
                return;
            if (entry.Text != string.Empty)
                return;
            entry.TextColor = Colors.GrayColor;
            PasswordLabel.IsVisible = false;
            entry.Text = Messages.Password;
        }

        private void Entry_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            SignInButton.IsEnabled = SignInButtonIsEnabled();
        }

        /// <summary>
        /// The label flags mean "not a placeholder", because the placeholder text itself is
        /// non-empty. For example, login "abc" with the password entry still showing its
        /// placeholder gives false.
        /// </summary>
        private bool SignInButtonIsEnabled()
        {
            return (LoginLabel.IsVisible && LoginEntry.Text != string.Empty &&
                    PasswordLabel.IsVisible && PasswordEntry.Text != string.Empty);
        }

        private void SignInButton_OnClicked(object sender, EventArgs e)
        {
            SignInEvent?.Invoke(new string[]{ LoginEntry.Text.Trim(), PasswordEntry.Text.Trim()}, new EventArgs());
        }

        private void RecoveryLabel_OnTapped(object sender, EventArgs e)
        {
            RecoveryEvent?.Invoke(sender, new EventArgs());
        }

        private void RegistrationLabel_OnTapped(object sender, EventArgs e)
        {
            RegistrationEvent?.Invoke(sender, new EventArgs());
        }

        private async void СonditionsLabel_OnTapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new ConditionsPage());
        }
    }
}
