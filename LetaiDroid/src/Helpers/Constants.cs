/*
 * Holds fixed strings for the Android widget code: three system app-widget broadcast actions,
 * Russian status messages in long and short forms, and four widget names. Every member is a
 * read-only static property that returns a literal and keeps no state.
 */
namespace Letai.Droid.Helpers
{
    public class Constants
    {
        // Widget
        public static string AppDelete
        {
            get
            {
                // Android's broadcast action for a widget instance being removed from its host.
                return "android.appwidget.action.APPWIDGET_DELETED";
            }
        }

        public static string AppDisabled
        {
            get
            {
                // Android's broadcast action for the last instance of a widget provider being
                // removed.
                return "android.appwidget.action.APPWIDGET_DISABLED";
            }
        }

        public static string AppUpdate
        {
            get
            {
                // The configure activities send this action with a widget id extra so that only
                // that widget redraws.
                return "android.appwidget.action.APPWIDGET_UPDATE";
            }
        }

        public static string NoConnectionErrorBig
        {
            get
            {
                // Means "No internet connection"; the configure screens show it when ApiClient
                // reports no network.
                return "Отсутствует интернет соединение";
            }
        }

        public static string ServiceNotAvailableBig
        {
            get
            {
                // Means "Service temporarily unavailable"; shown after a failed request or an
                // exception.
                return "Сервис временно недоступен";
            }
        }

        public static string LogInErrorBig
        {
            get
            {
                // Means "Log in or re-enter the app"; shown when both login methods fail.
                return "Авторизуйтесь или перезайдите в приложение";
            }
        }

        public static string LogInErrorSmall
        {
            get
            {
                // Shorter form of LogInErrorBig, meaning "Log in to the app".
                return "Авторизуйтесь в приложении";
            }
        }

        public static string ServiceNotAvailableSmall
        {
            get
            {
                return "Сервис недоступен";
            }
        }

        public static string NoConnectionErrorSmall
        {
            get
            {
                return "Отсутствует интернет";
            }
        }

        public static string WidgetBig
        {
            get
            {
                // Identifiers for the four widget variants: big and small, each plain or
                // transparent.
                return "widgetBig";
            }
        }

        public static string WidgetBigTransparent
        {
            get
            {
                return "widgetBigTransparent";
            }
        }

        public static string WidgetSmall
        {
            get
            {
                return "widgetSmall";
            }
        }

        public static string WidgetSmallTransparent
        {
            get
            {
                return "widgetSmallTransparent";
            }
        }
    }
}
