/*
 * Requests a detalization report for the bound contract to be sent by e-mail, and lists earlier
 * requests. Binding the contract fills the month, year and format pickers, works out whether the
 * contract is mobile, and loads the history. The request button checks the e-mail before calling
 * the API. For mobile contracts it also checks for an SMS code, which the user gets through the
 * send-code button. DetalizationType and Period turn the contract and the picker choices into the
 * numeric type and the year-month period string that every API call here takes.
 */
using Letai.Api;
using Letai.Helpers;
using Letai.PelvitixModels;
using Letai.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
namespace Letai.Pages
{
    public partial class DetalizationPage : ContentPage
    {
        public DetalizationPage()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Set by SetMobileDetalization. When true, the request must carry the contract phone and
        /// an SMS code.
        /// </summary>
        private bool IsMobile { get; set; }
        async void GetDetalizationButton_OnClicked(object sender, EventArgs e)
        {
            var item = BindingContext as ContractCommon;
            if (item == null)
            {
                return;
            }

            GetDetalizationButton.IsEnabled = false;
            if (EmailEntry.Text == null)
            {
                await DisplayAlert("", "Введите e-mail", Messages.Ok);
                GetDetalizationButton.IsEnabled = true;
                return;
            }

            // The only check is that an @ is present; the text is trimmed only when it is sent.
            if (!EmailEntry.Text.Contains("@"))
            {
                await DisplayAlert("", "Некорректный e-mail", Messages.Ok);
                GetDetalizationButton.IsEnabled = true;
                return;
            }

            if (IsMobile && string.IsNullOrEmpty(CodeEntry.Text))
            {
                await DisplayAlert("", "Введите смс-код", Messages.Ok);
                GetDetalizationButton.IsEnabled = true;
                return;
            }

            ApiResponse response;
            if (!IsMobile)
            {
                // The format code is 1 for pdf and 2 for excel, the two items added to the picker
                // in the binding handler.
                response = await ApiClient.GetDetalization(item.Id, DetalizationType(),
                    EmailEntry.Text.Trim(), Period(), FormatPicker.Items[FormatPicker.SelectedIndex] == "pdf" ? 1 : 2, false, null, null);
            }
            else
            {
                response = await ApiClient.GetDetalization(item.Id, DetalizationType(),
                    EmailEntry.Text.Trim(), Period(), FormatPicker.Items[FormatPicker.SelectedIndex] == "pdf" ? 1 : 2, true, item.Phone, CodeEntry.Text);
            }
            GetDetalizationButton.IsEnabled = true;
            // A null response re-enables the button without showing any alert.
            if (response == null)
            {
                return;
            }
            if (response.Status)
            {
                // UpdateHistory is async void and is not awaited, so the history may refresh after
                // the success alert appears.
                UpdateHistory();
                await DisplayAlert("", "Заявка на получение детализации успешно создана!", Messages.Ok);
            }
            else
            {
                await DisplayAlert("", response.ErrorText, Messages.Ok);
            }
        }

        void DetalizationPage_OnBindingContextChanged(object sender, EventArgs e)
        {
            // MonthNames has 13 entries, and the last is empty for twelve-month calendars, hence
            // Take(12). Picker indexes then match month numbers minus one, which is how the
            // current month is selected below.
            foreach (var month in DateTimeFormatInfo.CurrentInfo.MonthNames.Take(12).ToList())
            {
                MonthPicker.Items.Add(month);
            }

            // Only the current and the previous year are offered, with the current year at index
            // 0.
            YearPicker.Items.Add(DateTime.Today.Year.ToString());
            YearPicker.Items.Add((DateTime.Today.Year - 1).ToString());

            YearPicker.SelectedIndex = 0;
            MonthPicker.SelectedIndex = DateTime.Now.Month - 1;

            FormatPicker.Items.Add("pdf");
            FormatPicker.Items.Add("excel");
            FormatPicker.SelectedIndex = 0;

            // SetMobileDetalization runs before the history load and any request, so IsMobile
            // matches the newly bound contract.
            SetMobileDetalization();
            UpdateHistory();
        }

        void SetMobileDetalization()
        {
            var item = BindingContext as ContractCommon;
            if (item == null)
            {
                return;
            }

            IsMobile = item.Type == Messages.Mobile;
            CodeLayout.IsVisible = IsMobile;
        }

        async void UpdateHistory()
        {
            var item = BindingContext as ContractCommon;
            if (item == null)
            {
                return;
            }

            // History is queried with the current type, the e-mail text as typed and the selected
            // period.
            var response =
                await ApiClient.GetDetalizationHistory(item.Id, DetalizationType(), EmailEntry.Text, Period());

            if (response != null && response.Status)
            {
                var items = new List<DetalizationItem>();
                foreach (var reportItem in response.DetalizationList)
                {
                    items.Add(new DetalizationItem
                    {
                        Date = reportItem.Date,
                        Period = reportItem.Period,
                    });
                }
                // The history view is made visible only when at least one entry came back.
                if (items.Count > 0)
                {
                    HistoryListView.IsVisible = true;
                    HistoryListView.ItemsSource = items;
                }
            }
        }

        /// <summary>
        /// Returns 2 for a mobile contract, 1 for Messages.PhoneType, and 0 for any other type or
        /// when no contract is bound.
        /// </summary>
        int DetalizationType()
        {
            var item = BindingContext as ContractCommon;
            if (item == null)
            {
                return 0;
            }

            var type = 0;
            if (item.Type == Messages.Mobile)
            {
                type = 2;
            }

            if (item.Type == Messages.PhoneType)
            {
                type = 1;
            }
            return type;
        }

        string Period()
        {
            // The month name is parsed back with the current culture, the same culture that filled
            // the picker. The month is then zero-padded: year item Y with month 3 gives Y followed
            // by 03, and month 11 gives Y followed by 11.
            int month = DateTime.ParseExact(MonthPicker.Items[MonthPicker.SelectedIndex], "MMMM", CultureInfo.CurrentCulture).Month;
            if (month < 10)
            {
                return YearPicker.Items[YearPicker.SelectedIndex] + "0" + month;
            }
            return YearPicker.Items[YearPicker.SelectedIndex] + month;
        }

        async void GetCodeDetalizationButton_OnClicked(object sender, EventArgs e)
        {
            var item = BindingContext as ContractCommon;
            if (item == null)
            {
                return;
            }

            // The code goes to the contract's phone. The user then types it into CodeEntry, which
            // the request handler requires for mobile contracts.
            var response = await ApiClient.SendDetalizationCode(item.Phone);

            if (response != null && response.Status)
            {
                await DisplayAlert("", "На ваш номер было направлено СМС с кодом. Пожалуйста, введите его в поле ниже.", Messages.Ok);
                return;
            }
            await DisplayAlert("", "Произошла ошибка при отправке СМС. Пожалуйста, обратитесь в службу технической поддержки.", Messages.Ok);
        }
    }
}
