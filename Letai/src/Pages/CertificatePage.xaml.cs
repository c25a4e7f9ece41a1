/*
 * Submits a certificate number entered by the user against their loyalty account. The click
 * handler disables the button and looks up the loyalty account first. Only with a usable account
 * id does it send the certificate. A loading view replaces the form while the calls run, and every
 * outcome ends in an alert.
 */
using System;
using Letai.Api;
using Xamarin.Forms;
namespace Letai.Pages
{
    public partial class CertificatePage : ContentPage
    {
        public CertificatePage()
        {
            InitializeComponent();
        }

        async private void CertificateButton_OnClicked(object sender, EventArgs e)
        {
            CertificateButton.IsEnabled = false;
            // Only a null entry is caught here; an empty or blank text still goes on to the API.
            if (CertificateEntry.Text == null)
            {
                await DisplayAlert("Введите номер сертификата", "", "Ок");
                CertificateButton.IsEnabled = true;
                return;
            }

            CertificateLayout.IsVisible = false;
            LoadingView.IsVisible = true;
            var account = await ApiClient.LoyalityGetAccount();
            // A missing response, a false status and an id of zero are all treated as not being
            // enrolled in the program.
            if (account == null || account.Status == false || account?.Id == 0)
            {
                CertificateLayout.IsVisible = true;
                LoadingView.IsVisible = false;
                await DisplayAlert("Вы не зарегистрированы в бонусной программе.", "Перейдите в раздел бонусной программы для регистрации", "Ок");
            }
            else
            {
                var response = await ApiClient.EnterCertificate(account.Id, CertificateEntry.Text);
                CertificateLayout.IsVisible = true;
                LoadingView.IsVisible = false;
                if (response == null)
                {
                    await DisplayAlert("Ошибка", "Произошла непридвиденная ошибка, пожалуйста, обратитесь в техническую поддержку", "Ок");
                }
                else if (response.Status)
                {
                    await DisplayAlert("", "Сертификат успешно принят!", "Ок");
                }
                else
                {
                    await DisplayAlert("Ошибка", response.Error, "Ок");
                }
            }
            CertificateButton.IsEnabled = true;
        }
    }
}
