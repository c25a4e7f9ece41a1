using Letai.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(Letai.Droid.Services.CloseApplication))]

namespace Letai.Droid.Services
{
    public class CloseApplication : ICloseApplication
    {
        // Finishes the app's activities, as leaving it from the home screen would.
        public void CloseApp()
        {
            MainActivity.Current?.FinishAffinity();
        }
    }
}
