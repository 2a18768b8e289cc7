/*
 * Splash page that waits half a second after it appears, then loads the app configuration. It next
 * tries to exchange the saved email token for a session login token, pushes the Site page, and
 * finally requests location permission and, except on iOS, camera permission. Configuration and
 * permission errors are ignored. A rejected or failed login clears the saved email token, so Site
 * opens the home page instead of the login handoff.
 */
using garlaVia.Servicos.AccessApi;
using garlaVia.Servicos.AccessApi.Out;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace garlaVia.Janelas
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StartPage : ContentPage
    {
        public StartPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Declared async void, so callers cannot await it, and an exception thrown outside its try
        /// blocks escapes to the synchronization context.
        /// </summary>
        internal async void CarregarAppAsync()
        {
            #region Obter configurações do App
            try
            {
                // If this throws, the previous AppConfig stays in place.
                Sessao.AppConfig = AccessApiService.AppConfigs();
            }
            catch { }
            #endregion

            #region Logar
            try
            {
                if (!string.IsNullOrWhiteSpace(Settings.EmailToken))
                {
                    LoginOut retorno = AccessApiService.Logar(Settings.EmailToken);
                    if (retorno.Logado)
                    {
                        // Left in the session for Site's constructor, which puts it in the login
                        // URL and then clears it.
                        Sessao.LoginToken = retorno.Token;
                    }
                    else
                    {
                        Settings.EmailToken = string.Empty;
                    }
                }
                else
                {
                    Sessao.LoginToken = string.Empty;
                }
            }
            catch
            {
                Settings.EmailToken = string.Empty;
            }
            #endregion

            // Site is constructed only after the login step, because its constructor reads the
            // token set above.
            await Sessao.NavigationPage.PushAsync(new Site());

            try
            {
                var statusLocalizacao = await CrossPermissions.Current.CheckPermissionStatusAsync<LocationPermission>();
                if (statusLocalizacao != PermissionStatus.Granted)
                {
                    // The rationale result is not used; the permission request follows either way.
                    await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Location);
                    await CrossPermissions.Current.RequestPermissionAsync<LocationPermission>();
                }

                if (DeviceInfo.Platform != DevicePlatform.iOS)
                {
                    var statusCamera = await CrossPermissions.Current.CheckPermissionStatusAsync<CameraPermission>();
                    if (statusCamera != PermissionStatus.Granted)
                    {
                        await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Camera);
                        await CrossPermissions.Current.RequestPermissionAsync<CameraPermission>();
                    }
                }
            }
            catch { }
        }

        private async void ContentPage_Appearing(object sender, EventArgs e)
        {
            await WaitAndExecute(500, CarregarAppAsync);
        }
        /// <summary>
        /// Waits the given milliseconds, then invokes the action synchronously; with
        /// CarregarAppAsync being async void, the returned task completes once that method reaches
        /// its first incomplete await, not when loading ends.
        /// </summary>
        protected async Task WaitAndExecute(int milisec, Action actionToExecute)
        {
            await Task.Delay(milisec);
            actionToExecute.Invoke();
        }
    }
}
