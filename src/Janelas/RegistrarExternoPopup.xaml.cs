/*
 * Completes registration for a user who signed in through an external provider. The constructor
 * fills a view model from the login data; for Apple logins it first caches the name and email in
 * Preferences, or restores them from there when they are missing. The registration command
 * validates the form, calls AccessApiService.Registrar behind a loading dialog, then stores the
 * returned tokens, closes the popup and logs in. Completing each entry moves focus to the next
 * field, and the TextChanged handlers reapply input masks as the user types.
 */
using Acr.UserDialogs;
using garlaVia.Servicos.AccessApi;
using garlaVia.Servicos.AccessApi.In;
using garlaVia.ViewModel;
using Rg.Plugins.Popup.Services;
using System;
using System.Globalization;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace garlaVia.Janelas
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegistrarExternoPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        private RegistrarExtrernoViewModel ViewModel;
        public RegistrarExternoPopup(LoginExternoIn login)
        {
            InitializeComponent();
            if(login.Origem == TipoOrigem.apple)
            {
                if (!String.IsNullOrEmpty(login.Nome))
                {
                    // The name and email are written only when nothing is cached yet or the cached
                    // ProviderId belongs to another account, so a repeat login with the same id
                    // keeps the stored values.
                    if (!Preferences.ContainsKey("ProviderId") || login.ProviderId != Preferences.Get("ProviderId", ""))
                    {
                        Preferences.Set("Nome", login.Nome);
                        Preferences.Set("Email", login.Email);
                        Preferences.Set("ProviderId", login.ProviderId);
                    }
                } else if (login.ProviderId == Preferences.Get("ProviderId", ""))
                {
                    // Apple sent no name here, so cached values are restored, but only if they
                    // were saved for this same ProviderId.
                    login.Nome = Preferences.Get("Nome", "");
                    login.Email = Preferences.Get("Email", "");
                }
                // The alert is not awaited, so construction carries on while it shows.
                if(String.IsNullOrEmpty(login.Nome))
                    DisplayAlert("hey", "Não foi possível recuperar os seus dados Apple, favor preenchê-los!", "ok");
            }
            ViewModel = new RegistrarExtrernoViewModel(login.ProviderId, login.Origem)
            {
                Email = login.Email,
                Nome = login.Nome
            };
            // ValidationException from Validar stops the handler before any API call, and every
            // exception is turned into an alert instead of escaping the command.
            ViewModel.SetRegistrar(new Command(async () =>
            {
                try
                {
                    ViewModel.Validar();
                    using (UserDialogs.Instance.Loading("Registrando..."))
                    {
                        var loginOut = AccessApiService.Registrar(new RegistrarExternoIn()
                        {
                            Email = this.ViewModel.Email,
                            Nome = this.ViewModel.Nome,
                            DataNasc = this.ViewModel.DataNasc,
                            Tel = this.ViewModel.Telefone,
                            CpfCnpj = this.ViewModel.Cpf,
                            ProviderId = this.ViewModel.ProviderId,
                            Origem = ViewModel.Origem
                        });
                        // When Logado is false the popup stays open and no message is shown.
                        if (loginOut.Logado)
                        {
                            Sessao.LoginToken = loginOut.Token;
                            Settings.EmailToken = loginOut.EmailToken;
                            // The popup is closed before Site.Logar runs.
                            await PopupNavigation.Instance.PopAsync();
                            Site.Logar("");
                        }
                    }
                }
                catch (WebApiClientException wc)
                {
                    await DisplayAlert("hey!", wc.Message, "ok");
                }
                catch (ValidationException ve)
                {
                    await DisplayAlert("hey!", ve.Message, "ok");
                }
                catch (Exception)
                {
                    // Any other exception gets a generic message, and its details are not shown.
                    await DisplayAlert("hey!", "não foi possível realizar o cadastro", "ok");
                }
            }));
            TxtDocumento.Focus();
            BindingContext = this.ViewModel;
            // Makes the email entry editable when it is blank, so the user can type an address.
            if(string.IsNullOrWhiteSpace(TxtEmail.Text))
                TxtEmail.IsReadOnly = false;
        }

        private void TxtNome_Completed(object sender, EventArgs e)
        {
            TxtDocumento.Focus();
        }

        private void TxtDocumento_Completed(object sender, EventArgs e)
        {
            TxtTelefone.Focus();
        }

        private void TxtTelefone_Completed(object sender, EventArgs e)
        {
            TxtDataNasci.Focus();
        }

        private void TxtDataNasci_Completed(object sender, EventArgs e)
        {
            TxtEmail.Focus();
        }

        private void TxtEmail_Completed(object sender, EventArgs e)
        {
            // Completing the last field submits the form, just like the register button.
            ViewModel.RegistrarCommand.Execute(null);
        }

        private void TxtDocumento_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Masks the digits as a CPF, for example "12345678901" becomes "123.456.789-01". Each
            // insert moves the later offsets along by one. Setting Text raises this handler again,
            // but the same digits give the same text.
            String documento = StringTools.SomenteDigitos(TxtDocumento.Text);
            if (documento.Length > 3) documento = documento.Insert(3, ".");
            if (documento.Length > 7) documento = documento.Insert(7, ".");
            if (documento.Length > 11) documento = documento.Insert(11, "-");
            TxtDocumento.Text = documento;
        }

        private void TxtTelefone_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Ten digits such as "1133334444" become "(11)3333-4444", with the dash at 8. Eleven
            // digits give a 13-character string, so the dash goes at 9 instead: "11987654321"
            // becomes "(11)98765-4321".
            String telefone = StringTools.SomenteDigitos(TxtTelefone.Text).Length > 0 ? "(" + StringTools.SomenteDigitos(TxtTelefone.Text) : "";
            if (telefone.Length > 3) telefone = telefone.Insert(3, ")");
            if (telefone.Length == 13)telefone = telefone.Insert(9, "-");
            else if (telefone.Length > 8) telefone = telefone.Insert(8, "-");
            // The text is cut to 14 characters, so digits past the eleventh are dropped.
            TxtTelefone.Text = telefone.Substring(0, Math.Min(14, telefone.Length));
        }

        private void TxtDataNasci_TextChanged(object sender, TextChangedEventArgs e)
        {
            String data = StringTools.SomenteDigitos(TxtDataNasci.Text);
            // For example, "01021990" becomes "01/02/1990". Anything past 10 characters is cut
            // off.
            if (data.Length > 2) data = data.Insert(2, "/");
            if (data.Length > 5) data = data.Insert(5, "/");
            TxtDataNasci.Text = data.Substring(0, Math.Min(10, data.Length));
        }

        private void TxtDataNasci_Unfocused(object sender, FocusEventArgs e)
        {
            // The text is read as the mask's dd/MM/yyyy whatever the device's culture; unparseable
            // text clears the date.
            if (!String.IsNullOrEmpty(TxtDataNasci.Text) && DateTime.TryParseExact(TxtDataNasci.Text, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime data))
                ViewModel.DataNasc = data;
            else ViewModel.DataNasc = null;
        }

        private void btnCancelar_Clicked(object sender, EventArgs e)
        {
            // The close is started but not awaited.
            PopupNavigation.Instance.PopAsync().ConfigureAwait(true);
        }
    }
}
