/*
 * Contract that passes account, balance, minutes, SMS and internet figures, login and password as
 * strings, plus two methods that each take one boolean.
 */
namespace Letai.Interfaces
{
    public interface IWidget
    {
        void ShareWidgetInfo(string account,
            string balance,
            string minutes,
            string sms,
            string internet,
            bool isAccountmobile,
            string login,
            string password);

        void IsWidgetEnabled(bool isWidgetEnabled);

        void IsAuthorizationImsi(bool isImsi);
    }
}
