/*
 * Edits one auto-payment template that arrives as the page's BindingContext. The constructor fills
 * the three pickers, and a binding-context change copies the template's payment type, day, start
 * date and status into the controls. The edit, delete and unlock buttons each call
 * ApiClient.EditAutoPayment with their own operation number (1, 2 or 3) and show an alert. They
 * then pop the navigation stack to its root. Unfocus handlers run digit checks on the amount
 * fields and set their error labels.
 */
using System;
using Xamarin.Forms;
using Letai.Api;
using Letai.Helpers;
using Letai.PelvitixModels;
using System.Text.RegularExpressions;

namespace Letai.Pages
{
    public partial class AutoPaymentEditPage : ContentPage
    {
        #region ctor

        public AutoPaymentEditPage()
        {
            InitializeComponent();

            // Start dates from one day before page creation onward can be chosen.
            StartDatePicker.MinimumDate = DateTime.Now.AddDays(-1);

            // Item order is relied on elsewhere: index 0 to 2 becomes WhatPayForId "1" to "3" on
            // edit and selects the account label text.
            WhatPayForPicker.Items.Add(Messages.Account);
            WhatPayForPicker.Items.Add(Messages.Minutes);
            WhatPayForPicker.Items.Add(Messages.CityPhone);

            WhatPayForPicker.SelectedIndex = 0;

            // Index 0 to 2 must match the Messages constants switched on in the binding handler
            // and PaymentTypeId 1 to 3 on edit.
            PaymentTypePicker.Items.Add(Messages.AutoPaymentAccountType);
            PaymentTypePicker.Items.Add(Messages.AutoPaymentBalanceType);
            PaymentTypePicker.Items.Add(Messages.AutoPaymentUssdType);

            PaymentTypePicker.SelectedIndex = 0;

            // Adds the 15 strings "10" through "24". Index equals value minus 10, an offset the
            // binding handler relies on.
            for (int i = 10; i <= 24; i++)
            {
                ScheduleDatePicker.Items.Add(i.ToString());
            }
                
            ScheduleDatePicker.SelectedIndex = 0;
        }

        #endregion

        private void AutoPaymentEditPage_OnBindingContextChanged(object sender, EventArgs e)
        {
            var item = BindingContext as AutoPaymentTemplate;
            if (item == null) return;

            // A PaymentType that matches none of the three constants leaves the picker and layouts
            // as they were.
            switch (item.PaymentType)
            {
                case Messages.AutoPaymentAccountType:
                    PaymentTypePicker.SelectedIndex = 0;

                    SchedulePaymentLayout.IsVisible = true;
                    // For example, DayOfPayment "15" gives index 5, which is item "15". A value
                    // outside 10 to 24 falls outside the picker's items.
                    ScheduleDatePicker.SelectedIndex = Convert.ToInt32(item.DayOfPayment) - 10;

                    BalancePaymentLayout.IsVisible = false;
                    UssdPaymentLayout.IsVisible = false;
                    break;

                case Messages.AutoPaymentBalanceType:
                    PaymentTypePicker.SelectedIndex = 1;

                    BalancePaymentLayout.IsVisible = true;

                    SchedulePaymentLayout.IsVisible = false;
                    UssdPaymentLayout.IsVisible = false;
                    break;

                case Messages.AutoPaymentUssdType:
                    PaymentTypePicker.SelectedIndex = 2;

                    UssdPaymentLayout.IsVisible = true;

                    SchedulePaymentLayout.IsVisible = false;
                    BalancePaymentLayout.IsVisible = false;
                    break;
            }
            
            // Convert.ToDateTime parses the stored string with the current culture's date rules.
            StartDatePicker.Date = Convert.ToDateTime(item.DayOfPaymentBeginning);

            // The unlock section shows only when PaymentStatus is exactly the string "2".
            UnlockLayout.IsVisible = item.PaymentStatus == "2";
        }

        /// <summary>
        /// Writes control values straight into the bound template, then sends it. The button stays
        /// disabled while the request is awaited and is re-enabled on each path that returns
        /// afterwards.
        /// </summary>
        private async void EditButton_OnClicked(object sender, EventArgs e)
        {
            var item = BindingContext as AutoPaymentTemplate;
            if (item == null) return;

            EditButton.IsEnabled = false;

            item.NameOfPayment = PaymentNameEntry.Text.Trim();

            // Quoting the slashes keeps them literal instead of letting the culture's date
            // separator replace them.
            item.DayOfPaymentBeginning = StartDatePicker.Date.ToString("dd'/'MM'/'yyyy");

            item.AccountId = AccountNumberEntry.Text.Trim();

            item.Email = EmailEntry.Text.Trim();

            // Index i becomes id i + 1. An index of -1 leaves the previous id.
            switch (WhatPayForPicker.SelectedIndex)
            {
                case 0:
                    item.WhatPayForId = "1";
                    break;
                case 1:
                    item.WhatPayForId = "2";
                    break;
                case 2:
                    item.WhatPayForId = "3";
                    break;
            }

            // Fields assigned above stay changed on the bound template even when validation below
            // returns without sending.
            switch (PaymentTypePicker.SelectedIndex)
            {
                case 0:
                    item.PaymentTypeId = 1;

                    // Text that isn't a whole number shows the error label and sends nothing.
                    int scheduleSum;
                    if (!int.TryParse(ScheduleSumEntry.Text, out scheduleSum))
                    {
                        ScheduleIntErrorLabel.IsVisible = true;
                        EditButton.IsEnabled = true;
                        return;
                    }
                    item.PaymentSum = scheduleSum;

                    // SelectedItem is one of the strings "10" to "24" added in the constructor.
                    item.DayOfPayment = ScheduleDatePicker.SelectedItem.ToString();
                    break;

                case 1:
                    item.PaymentTypeId = 2;

                    int balanceSum;
                    if (!int.TryParse(BalanceSumEntry.Text, out balanceSum))
                    {
                        BalanceIntErrorLabel.IsVisible = true;
                        EditButton.IsEnabled = true;
                        return;
                    }
                    item.PaymentSum = balanceSum;

                    // The threshold is sent as raw text; only its unfocus check looks at its
                    // format.
                    item.Porog = BalanceLimitEntry.Text;
                    break;

                // The third type sets no sum or threshold, so the template's existing values are
                // sent.
                case 2:
                    item.PaymentTypeId = 3;
                    break;
            }

            // result.Status alone picks the success or failure alert.
            var result = await ApiClient.EditAutoPayment(1, item);

            if (result.Status)
                await Application.Current.MainPage.DisplayAlert("", "Автоплатёж отредактирован", Messages.Ok);
            else await Application.Current.MainPage.DisplayAlert("Ошибка", "Не удалось отредактировать автоплатёж, " +
                                                                            "пожалуйста, обратитесь в офис продаж", Messages.Ok);

            EditButton.IsEnabled = true;

            //обновление информации
            UpdateInfo();
        }

        /// <summary>
        /// Sends the template unchanged with operation 2, without reading any controls.
        /// </summary>
        private async void DeleteButton_OnClicked(object sender, EventArgs e)
        {
            var item = BindingContext as AutoPaymentTemplate;
            if (item == null) return;

            DeleteButton.IsEnabled = false;

            var result = await ApiClient.EditAutoPayment(2, item);
            if (result.Status)
                await Application.Current.MainPage.DisplayAlert("", "Автоплатёж удалён", Messages.Ok);
            else await Application.Current.MainPage.DisplayAlert("Ошибка", "Не удалось удалить автоплатёж, " +
                                                                            "пожалуйста, обратитесь в офис продаж", Messages.Ok);

            DeleteButton.IsEnabled = true;

            //обновление информации
            UpdateInfo();
        }

        /// <summary>
        /// Sends the template unchanged with operation 3.
        /// </summary>
        private async void UnlockButton_OnClickedButton_OnClicked(object sender, EventArgs e)
        {
            var item = BindingContext as AutoPaymentTemplate;
            if (item == null) return;

            UnlockButton.IsEnabled = false;

            var result = await ApiClient.EditAutoPayment(3, item);
            if (result.Status)
                await Application.Current.MainPage.DisplayAlert("", "Автоплатёж разблокирован", Messages.Ok);
            else await Application.Current.MainPage.DisplayAlert("Ошибка", "Не удалось разблокировать автоплатёж, " +
                                                                "пожалуйста, обратитесь в офис продаж", Messages.Ok);

            UnlockButton.IsEnabled = true;

            //обновление информации
            UpdateInfo();
        }

        /// <summary>
        /// Index -1 falls to default, like index 0, and shows the account number label.
        /// </summary>
        private void WhatPayForPicker_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            switch (WhatPayForPicker.SelectedIndex)
            {
                case 1:

                    AccountNumberLabel.Text = "Номер телефона, например 9003332211";
                    break;

                case 2:

                    AccountNumberLabel.Text = "Номер телефона с кодом города, например 8435223344";
                    break;

                default:

                    AccountNumberLabel.Text = "Номер лицевого счета";
                    break;
            }
        }

        /// <summary>
        /// Exactly one of the three layouts ends up visible. Default covers index 0 and -1.
        /// </summary>
        private void PaymentTypePicker_OnSelectedIndexChanged(object sender, EventArgs e)
        {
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

        /// <summary>
        /// Called without await after each operation. It returns to the root page, without
        /// animation, only while a template is bound.
        /// </summary>
        private async void UpdateInfo()
        {
            var item = BindingContext as AutoPaymentTemplate;
            
            if (item == null) return;

            await this.Navigation.PopToRootAsync(false);
        }

        /// <summary>
        /// Null text hides the error, but an empty string fails the pattern and shows it. Only
        /// digits pass after trimming. Submission uses int.TryParse, which also accepts a sign such
        /// as "-3" that this check flags.
        /// </summary>
        private void BalanceSumEntry_OnUnfocused(object sender, FocusEventArgs e)
        {
            if (BalanceSumEntry.Text == null)
            {
                BalanceIntErrorLabel.IsVisible = false;
                return;
            }

            var regex = new Regex(@"^[0-9]+$");
            BalanceIntErrorLabel.IsVisible = !regex.IsMatch(BalanceSumEntry.Text.Trim());
        }

        private void BalanceLimitEntry_OnUnfocused(object sender, FocusEventArgs e)
        {
            // A null limit hides the error; an empty string shows it.
            if (BalanceLimitEntry.Text == null)
            {
                LimitIntErrorLabel.IsVisible = false;
                return;
            }

            // Unlike the sum fields, the threshold accepts a leading minus sign, so a negative
            // balance limit passes the check. For example, "-100" matches.
            var regex = new Regex(@"^-?[0-9]+$");
            LimitIntErrorLabel.IsVisible = !regex.IsMatch(BalanceLimitEntry.Text.Trim());
        }

        /// <summary>
        /// Same rule as the balance sum. For example, " 500 " passes after trimming, while "5.5"
        /// shows the error.
        /// </summary>
        private void ScheduleSumEntry_OnUnfocused(object sender, FocusEventArgs e)
        {
            if (ScheduleSumEntry.Text == null)
            {
                ScheduleIntErrorLabel.IsVisible = false;
                return;
            }

            var regex = new Regex(@"^[0-9]+$");
            ScheduleIntErrorLabel.IsVisible = !regex.IsMatch(ScheduleSumEntry.Text.Trim());
        }
    }
}
