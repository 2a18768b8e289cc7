/*
 * Runs the account-creation popup. Its entries fill a RegistrarViewModel, which is set as the
 * BindingContext. Text masks reformat the CPF, phone and date as the user types, and each field's
 * Completed event moves focus to the next field. The registration command is built in the
 * constructor. It validates the view model, sends the fields to AccessApiService.Registrar and, on
 * a logged-in result, stores the tokens, closes the popup and calls Site.Logar. Validation and API
 * errors show their own message; any other error shows a generic one.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using garlaVia.Servicos.AccessApi;
using garlaVia.Servicos.AccessApi.In;
using garlaVia.Servicos.AccessApi.Out;
using garlaVia.ViewModel;
using System;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace garlaVia.Janelas
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegistrarPopup : PopupPage
    {
        public RegistrarViewModel ViewModel;
        /// <summary>
        /// Chains to the parameterless constructor first, so ViewModel already exists when Email
        /// and Senha are assigned.
        /// </summary>
        public RegistrarPopup(string email, string senha) : this()
        {
            ViewModel.Email =  email;
            ViewModel.Senha =  senha;
        }
        public RegistrarPopup()
        {
            InitializeComponent();

            this.ViewModel = new RegistrarViewModel();

            // The handler uses the page's DisplayAlert and the popup stack, so it is handed to the
            // view model from here, before BindingContext is set below.
            ViewModel.SetRegistrar(new Command(async () =>
            {
                try
                {
                    // Validar throws on the first invalid field, so Registrar is only reached with
                    // every check passed, including a non-null DataNasc.
                    ViewModel.Validar();

                    LoginOut retorno = AccessApiService.Registrar(new RegistrarIn()
                    {
                        Email = ViewModel.Email,
                        Senha = ViewModel.Senha,
                        Nome = ViewModel.Nome,
                        DataNasc = ViewModel.DataNasc,
                        Tel = ViewModel.Telefone,
                        CpfCnpj = ViewModel.Cpf
                    });

                    // When Logado is false nothing happens: no alert is shown and the popup stays
                    // open.
                    if (retorno.Logado)
                    {
                        Sessao.LoginToken = retorno.Token;
                        garlaVia.Settings.EmailToken = retorno.EmailToken;
                        // Site.Logar runs only after the popup has been popped.
                        await PopupNavigation.Instance.PopAsync(true);
                        Site.Logar("");
                    }
                }
                catch (WebApiClientException e)
                {
                    await DisplayAlert("hey!", e.Message, "ok");
                }
                catch (ValidationException e)
                {
                    await DisplayAlert("hey!", e.Message, "ok");
                }
                catch (Exception ex)
                {
                    // Any other failure, including one thrown by Registrar outside
                    // WebApiClientException, gets this fixed message instead of its own text.
                    await DisplayAlert("hey!", "não foi possível realizar o cadastro", "ok");
                }
            }));

            BindingContext = ViewModel;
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
            TxtLogin.Focus();
        }

        private void TxtLogin_Completed(object sender, EventArgs e)
        {
            TxtSenha.Focus();
        }

        private void TxtSenha_Completed(object sender, EventArgs e)
        {
            // Pressing Done on the password field runs the same command the register button is
            // bound to.
            ViewModel.RegistrarCommand.Execute(null);
        }

        private void TxtDocumento_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Example: "12345678909" becomes "123.45678909", then "123.456.78909", then
            // "123.456.789-09". Assigning Text fires TextChanged again, but re-stripping gives the
            // same digits and the same result. Digits beyond eleven are not capped.
            String documento = StringTools.SomenteDigitos(TxtDocumento.Text);
            if (documento.Length > 3)
                documento = documento.Insert(3, ".");
            if (documento.Length > 7)
                documento = documento.Insert(7, ".");
            if (documento.Length > 11)
                documento = documento.Insert(11, "-");

            TxtDocumento.Text = documento;
        }

        private void TxtTelefone_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Example with eleven digits: "(11987654321" gets ")" at 3, giving "(11)987654321" (13
            // chars), then "-" at 9, giving "(11)98765-4321". With ten digits the result is 12
            // chars, so the dash goes at 8: "(11)3456-7890".
            String telefone = StringTools.SomenteDigitos(TxtTelefone.Text).Length > 0 ? "(" + StringTools.SomenteDigitos(TxtTelefone.Text) : "";

            if (telefone.Length > 3)
                telefone = telefone.Insert(3, ")");
            if (telefone.Length == 13)
                telefone = telefone.Insert(9, "-");
            else if (telefone.Length > 8)
                telefone = telefone.Insert(8, "-");

            // Caps the text at 14 characters, the length of the eleven-digit form, so extra digits
            // are cut off.
            TxtTelefone.Text = telefone.Substring(0, Math.Min(14, telefone.Length));
        }

        private void TxtDataNasci_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Example: "01021990" becomes "01/021990" and then "01/02/1990". Anything past 10
            // characters is cut off.
            String data = StringTools.SomenteDigitos(TxtDataNasci.Text);
            if (data.Length > 2)
                data = data.Insert(2, "/");
            if (data.Length > 5)
                data = data.Insert(5, "/");
            TxtDataNasci.Text = data.Substring(0, Math.Min(10, data.Length));
        }

        /// <summary>
        /// The date is parsed only when focus leaves the field, so DataNasc can lag behind the text
        /// until then. The text is read as the mask's dd/MM/yyyy, whatever the device's culture.
        /// </summary>
        private void TxtDataNasci_Unfocused(object sender, FocusEventArgs e)
        {
            // Empty or malformed text sets DataNasc to null, which Validar then rejects.
            if (!string.IsNullOrEmpty(TxtDataNasci.Text) &&
                DateTime.TryParseExact(TxtDataNasci.Text, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime _date))
                ViewModel.DataNasc = _date;
            else
                ViewModel.DataNasc = null;
        }

        private void btnCancelar_Clicked(object sender, EventArgs e)
        {
            // Closes the popup without registering. The returned task is not awaited, so the
            // handler returns at once.
            PopupNavigation.Instance.PopAsync().ConfigureAwait(true);
            //btn voltar
        }
    }
}
