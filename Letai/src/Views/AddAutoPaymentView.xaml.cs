/*
 * Builds an automatic payment request from a form. Pickers choose what is paid for and the payment
 * type, and entries collect the name, email, account and sums. Each sum or limit entry checks its
 * digits when it loses focus and shows an error label. The text, switch and unfocus handlers all
 * call IsButtonEnabled, which gates the submit button on those labels and the required fields. On
 * click, picker indices become numeric ids, an AutoPaymentTemplate is filled, and MakeUri turns it
 * into a URL for the cart page, using the token read when the view is built.
 */
using System;
using System.Text.RegularExpressions;
using Letai.Api;
using Letai.Helpers;
using Letai.PelvitixModels;
using Letai.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Letai.Views
{
    public partial class AddAutoPaymentView : StackLayout
    {
        /// <summary>
        /// Sent unchanged as senderId; nothing in this view sets it, so it must be assigned before
        /// the button is clicked.
        /// </summary>
        public string AccountId;
        /// <summary>
        /// Read once at construction, so every URL this view builds carries the token as it was
        /// then.
        /// </summary>
        public string AccessToken = ApiClient.GetToken();

        public AddAutoPaymentView()
        {
            InitializeComponent();
            // The earliest start date that can be picked is one day before the moment the view is
            // created.
            StartDatePicker.MinimumDate = DateTime.Now.AddDays(-1);
            WhatPayForPicker.Items.Add(Messages.Account);
            WhatPayForPicker.Items.Add(Messages.Minutes);
            WhatPayForPicker.Items.Add(Messages.CityPhone);
            WhatPayForPicker.SelectedIndex = 0;
            PaymentTypePicker.Items.Add(Messages.AutoPaymentAccountType);
            PaymentTypePicker.Items.Add(Messages.AutoPaymentBalanceType);
            PaymentTypePicker.Items.Add(Messages.AutoPaymentUssdType);
            PaymentTypePicker.SelectedIndex = 0;
            // Fills 15 choices, "10" through "24", with "10" selected; the chosen text is sent as
            // day_pay for the scheduled type.
            for (var i = 10; i <= 24; i++)
            {
                ScheduleDatePicker.Items.Add(i.ToString());
            }
            ScheduleDatePicker.SelectedIndex = 0;
        }

        private void WhatPayForPicker_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 is Account, 1 Minutes and 2 CityPhone, in the order the constructor adds
            // them; only the hint text changes.
            switch (WhatPayForPicker.SelectedIndex)
            {
                case 1:
                    AccountNumberLabel.Text = "Укажите номер телефона, например 9003332211";
                    break;
                case 2:
                    AccountNumberLabel.Text = "Укажите номер телефона с кодом города, например 8435223344";
                    break;
                default:
                    AccountNumberLabel.Text = Messages.AccountNumIn;
                    break;
            }
        }

        private void PaymentTypePicker_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // Exactly one of the three input layouts shows for each type; hiding a layout keeps
            // its entered text and any visible error label.
            switch (PaymentTypePicker.SelectedIndex)
            {
                case 1:
                    SchedulePaymentLayout.IsVisible = false;
                    BalancePaymentLayout.IsVisible = true;
                    UssdPaymentLayout.IsVisible = false;
                    break;
                case 2:
                    SchedulePaymentLayout.IsVisible = false;
                    BalancePaymentLayout.IsVisible = false;
                    UssdPaymentLayout.IsVisible = true;
                    break;
                default:
                    SchedulePaymentLayout.IsVisible = true;
                    BalancePaymentLayout.IsVisible = false;
                    UssdPaymentLayout.IsVisible = false;
                    break;
            }
        }

        private async void СonditionsLabel_OnTapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new AutoPaymentConditionsPage());
        }

        private async void AddAutoPaymentButton_OnClicked(object sender, EventArgs e)
        {
            // Disabled for the duration of the handler; only the path that reaches navigation
            // turns it back on.
            AddAutoPaymentButton.IsEnabled = false;
            // Index 0 maps to prv 1, and both phone choices (index 1 and 2) map to prv 2.
            var prv = 1;
            if (WhatPayForPicker.SelectedIndex != 0)
            {
                prv = 2;
            }
            // Picker index 0, 1 and 2 map to type id 1, 2 and 3, which MakeUri uses to choose the
            // extra parameters.
            var typeId = 1;
            if (PaymentTypePicker.SelectedIndex == 1)
            {
                typeId = 2;
            }
            if (PaymentTypePicker.SelectedIndex == 2)
            {
                typeId = 3;
            }
            // Trim runs without a guard. IsButtonEnabled keeps the button disabled until the three
            // fields hold more than blanks.
            var payment = new AutoPaymentTemplate
            {
                AccountId = AccountNumberEntry.Text.Trim(),
                DayOfPaymentBeginning = StartDatePicker.Date.ToString("dd'/'MM'/'yyyy"),
                Email = EmailEntry.Text.Trim(),
                PaymentTypeId = typeId,
                WhatPayForId = prv.ToString(),
                NameOfPayment = PaymentNameEntry.Text.Trim(),
                SenderAccountId = AccountId
            };
            // DayOfPayment and PaymentSum are filled only for the scheduled and balance types; the
            // USSD type leaves both unset.
            if (PaymentTypePicker.SelectedIndex == 0)
            {
                payment.DayOfPayment = ScheduleDatePicker.SelectedItem.ToString();
                // An empty sum or one that isn't a whole number shows the error and keeps the
                // button off until it is corrected.
                int scheduleSum;
                // A value such as "99999999999" passes the digits-only check on unfocus but
                // overflows int here, so its error label first appears on click.
                if (!int.TryParse(ScheduleSumEntry.Text, out scheduleSum))
                {
                    ScheduleIntErrorLabel.IsVisible = true;
                    return;
                }
                payment.PaymentSum = scheduleSum;
            }
            if (PaymentTypePicker.SelectedIndex == 1)
            {
                // The limit text goes into the template untrimmed; whether it is valid depends
                // only on LimitIntErrorLabel, which IsButtonEnabled checks.
                payment.Porog = BalanceLimitEntry.Text;
                int balanceSum;
                // Same rule as the scheduled sum: a failed parse shows the balance error label and
                // leaves the button disabled.
                if (!int.TryParse(BalanceSumEntry.Text, out balanceSum))
                {
                    BalanceIntErrorLabel.IsVisible = true;
                    return;
                }
                payment.PaymentSum = balanceSum;
            }
            AddAutoPaymentButton.IsEnabled = true;
            // The cart page receives only the finished URL string built by MakeUri.
            await Navigation.PushAsync(new AutoPaymentCartPage(MakeUri(payment)));
        }

        public string MakeUri(AutoPaymentTemplate pay)
        {
            // The host comes from the environment variable when it is set, and otherwise from the
            // built-in default.
            var uri = Environment.GetEnvironmentVariable("LETAI_AUTOPAYMENT_HOST") ?? "https://account.example/portal/mobile";
            string parameters = null;
            // For type 1, day "10" and sum 500 give "&day_pay=10&summa_order=500"; for type 3 the
            // parameters stay null, and appending null adds nothing to the URL.
            switch (pay.PaymentTypeId)
            {
                case 1:
                    parameters = string.Format("&day_pay={0}&summa_order={1}", pay.DayOfPayment, pay.PaymentSum);
                    break;
                case 2:
                    parameters = string.Format("&porog={0}&summa_order={1}", pay.Porog, pay.PaymentSum);
                    break;
            }
            // The typed values are URL-encoded.
            return String.Format("{0}/createAutopayment?token={1}&accountId={2}&name={3}&senderId={4}&prv={5}&type_id={6}&email={7}&summa=10&date_on={8}", uri, AccessToken, Uri.EscapeDataString(pay.AccountId), Uri.EscapeDataString(pay.NameOfPayment), pay.SenderAccountId, pay.WhatPayForId, pay.PaymentTypeId, Uri.EscapeDataString(pay.Email), pay.DayOfPaymentBeginning) + parameters;
        }

        private void IsButtonEnabled()
        {
            // All three text fields must hold non-blank text, the agreement switch must be on, and
            // no error label may be showing, including one inside a layout hidden by the current
            // type. It runs only from the text, toggle and unfocus handlers, so changing the
            // payment type alone does not recompute it.
            AddAutoPaymentButton.IsEnabled = !string.IsNullOrWhiteSpace(PaymentNameEntry.Text) && !string.IsNullOrWhiteSpace(EmailEntry.Text) && !string.IsNullOrWhiteSpace(AccountNumberEntry.Text) && AgreementSwitch.IsToggled && !ScheduleIntErrorLabel.IsVisible && !BalanceIntErrorLabel.IsVisible && !LimitIntErrorLabel.IsVisible;
        }

        private void AgreementSwitch_OnToggled(object sender, ToggledEventArgs e)
        {
            IsButtonEnabled();
        }

        private void PaymentNameEntry_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            IsButtonEnabled();
        }

        private void EmailEntry_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            IsButtonEnabled();
        }

        private void AccountNumberEntry_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            IsButtonEnabled();
        }

        private void ScheduleSumEntry_OnFocused(object sender, FocusEventArgs e)
        {
            ScheduleSumEntry.PlaceholderColor = Colors.BluepaleColor;
        }

        private void ScheduleSumEntry_OnUnfocused(object sender, FocusEventArgs e)
        {
            ScheduleSumEntry.PlaceholderColor = Colors.GrayColor;
            // Null text, as in a field never typed into, clears the error; a field that was
            // emptied holds "", which fails the pattern and shows the error.
            if (ScheduleSumEntry.Text == null)
            {
                ScheduleIntErrorLabel.IsVisible = false;
            }
            else
            {
                // The text is trimmed before matching, so " 250 " passes.
                var regex = new Regex("^[0-9]+$");
                ScheduleIntErrorLabel.IsVisible = !regex.IsMatch(ScheduleSumEntry.Text.Trim());
            }
            IsButtonEnabled();
        }

        private void BalanceSumEntry_OnFocused(object sender, FocusEventArgs e)
        {
            BalanceSumEntry.PlaceholderColor = Colors.BluepaleColor;
        }

        private void BalanceSumEntry_OnUnfocused(object sender, FocusEventArgs e)
        {
            BalanceSumEntry.PlaceholderColor = Colors.GrayColor;
            // Same rule as the scheduled sum: null clears the error, and otherwise the trimmed
            // text must be digits only.
            if (BalanceSumEntry.Text == null)
            {
                BalanceIntErrorLabel.IsVisible = false;
            }
            else
            {
                var regex = new Regex("^[0-9]+$");
                BalanceIntErrorLabel.IsVisible = !regex.IsMatch(BalanceSumEntry.Text.Trim());
            }
            IsButtonEnabled();
        }

        private void BalanceLimitEntry_OnFocused(object sender, FocusEventArgs e)
        {
            BalanceLimitEntry.PlaceholderColor = Colors.BluepaleColor;
        }

        private void BalanceLimitEntry_OnUnfocused(object sender, FocusEventArgs e)
        {
            BalanceLimitEntry.PlaceholderColor = Colors.GrayColor;
            if (BalanceLimitEntry.Text == null)
            {
                LimitIntErrorLabel.IsVisible = false;
            }
            else
            {
                // One leading minus sign passes, so "-100" validates and "--100" does not.
                // The limit is sent as text and is never converted to an integer.
                var regex = new Regex("^-?[0-9]+$");
                LimitIntErrorLabel.IsVisible = !regex.IsMatch(BalanceLimitEntry.Text.Trim());
            }
            IsButtonEnabled();
        }

        private void PaymentNameEntry_OnFocused(object sender, FocusEventArgs e)
        {
            // The name, email and account focus handlers only recolour the placeholder; only the
            // sum and limit unfocus handlers validate their input.
            PaymentNameEntry.PlaceholderColor = Colors.BluepaleColor;
        }

        private void PaymentNameEntry_OnUnfocused(object sender, FocusEventArgs e)
        {
            PaymentNameEntry.PlaceholderColor = Colors.GrayColor;
        }

        private void EmailEntry_OnFocused(object sender, FocusEventArgs e)
        {
            EmailEntry.PlaceholderColor = Colors.BluepaleColor;
        }

        private void EmailEntry_OnUnfocused(object sender, FocusEventArgs e)
        {
            EmailEntry.PlaceholderColor = Colors.GrayColor;
        }

        private void AccountNumberEntry_OnFocused(object sender, FocusEventArgs e)
        {
            AccountNumberEntry.PlaceholderColor = Colors.BluepaleColor;
        }

        private void AccountNumberEntry_OnUnfocused(object sender, FocusEventArgs e)
        {
            AccountNumberEntry.PlaceholderColor = Colors.GrayColor;
        }
    }
}
