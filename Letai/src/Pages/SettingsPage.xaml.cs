/*
 * Shows three switches for the stored SavePassword, SignInLte and SpeedTest flags and writes each
 * toggle straight back to Settings. Update colors each label blue when its flag is on and gray
 * when it is off.
 */
using Letai.Helpers;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Letai.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage
    {
        public SettingsPage()
        {
            InitializeComponent();
            // The labels are colored from the stored values before the switches are wired.
            Update();
            InitEvents();
        }

        private void Update()
        {
            SavePasswordLabel.TextColor = Settings.SavePassword ? Colors.BlueColor : Colors.GrayColor;
            SignInLteLabel.TextColor = Settings.SignInLte ? Colors.BlueColor : Colors.GrayColor;
            SpeedTestLabel.TextColor = Settings.SpeedTest ? Colors.BlueColor : Colors.GrayColor;
        }
        private void InitEvents()
        {
            // Each switch gets its stored value before its handler is attached, so this first
            // assignment does not write back to Settings.
            SavePasswordSwitch.IsToggled = Settings.SavePassword;
            SavePasswordSwitch.Toggled += (sender, args) =>
            {
                Settings.SavePassword = args.Value;
                // Turning password saving off also erases the stored login and password.
                if (!args.Value)
                {
                    Settings.Password = string.Empty;
                    Settings.Login = string.Empty;
                }
                Update();
                
            };
            
            SignInLteSwitch.IsToggled = Settings.SignInLte;
            SignInLteSwitch.Toggled += (sender, args) =>
            {
                Settings.SignInLte = args.Value;
                Update();
               
            };
            
            SpeedTestSwitch.IsToggled = Settings.SpeedTest;
            SpeedTestSwitch.Toggled += (sender, args) =>
            {
                Settings.SpeedTest = args.Value;
                Update();
              
            };


        }
    }
}
