/*
 * Builds the root navigation stack around StartPage and, when the app starts, calls
 * SNSUtils.RegisterDevice with the stored ArnTokensns if that value is set but Arnsns is still
 * empty.
 */
using garlaVia.Helpers;
using garlaVia.Janelas;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace garlaVia
{
    public partial class App : Application
    {

        public App()
        {
            InitializeComponent();

            // Sessao.NavigationPage and MainPage refer to the same NavigationPage instance.
            Sessao.NavigationPage = new NavigationPage(new StartPage());
            MainPage = Sessao.NavigationPage;
        }

        protected override void OnStart()
        {
            if (!string.IsNullOrEmpty(Settings.ArnTokensns) && string.IsNullOrEmpty(Settings.Arnsns))
            {
                SNSUtils.RegisterDevice(Settings.ArnTokensns);
            }           
        }

        protected override void OnSleep()
        {

        }

        protected override void OnResume()
        {

        }
    }
}
