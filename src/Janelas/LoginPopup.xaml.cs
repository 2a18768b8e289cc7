/*
 * Runs a sign-in popup whose actions live in a LoginViewModel but are built here as commands that
 * capture the page. The constructor hides the Apple button outside iOS and installs three
 * commands: email/password login, social login through Apple or a web authenticator, and a
 * forgotten-password request. Each command calls AccessApiService synchronously under a loading
 * dialog and turns failures into alerts. On a successful login it stores the returned tokens in
 * Sessao and Settings and then calls Site.Logar. The Completed handlers move from the email field
 * to the password field and then to login.
 */
using System;
using Acr.UserDialogs;
using garlaVia.PagesHelper;
using garlaVia.Servicos.AccessApi.In;
using garlaVia.Servicos.AccessApi.Out;
using garlaVia.Uteis;
using garlaVia.ViewModel;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using garlaVia.Servicos.AccessApi;
using System.Net;

namespace garlaVia.Janelas
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LoginPopup : PopupPage
	{
		LoginViewModel ViewModel;
		public LoginPopup()
		{
			InitializeComponent();

			// The view model is created first so the commands can be attached, and BindingContext
			// is set only after all three are in place.
			ViewModel = new LoginViewModel();
			if (DeviceInfo.Platform != DevicePlatform.iOS)
			{
                btnAppleLogin.IsVisible = false;
			}
			ViewModel.SetLogin(new Command(async () =>
			{
                try
                {
					using (UserDialogs.Instance.Loading("Entrando...", null, null, true))
					{

						// The checks run in order (empty email, email format, empty password), so
						// only the first failing rule is reported, through the ValidationException
						// catch below.
						if (string.IsNullOrWhiteSpace(ViewModel.Email))
							throw new ValidationException("preencha o e-mail!");

						if (!Validacoes.Email(ViewModel.Email))
							throw new ValidationException("preencha um e-mail válido!");

						if (string.IsNullOrWhiteSpace(ViewModel.Senha))
							throw new ValidationException("preencha a senha!");

						var result = AccessApiService.Logar(new LoginIn
						{
							Email = ViewModel.Email,
							Password = ViewModel.Senha
						});
						if (result.Logado)
						{
							Sessao.LoginToken = result.Token;
                            Settings.EmailToken = result.EmailToken;
							await PopupNavigation.Instance.PopAsync();
							Site.Logar("");
						}
						else
						{
							// A failed login is treated as an unknown email: after confirmation
							// this popup closes and the registration popup opens with the email
							// and password already typed.
							if (await DisplayAlert("registrar?", "não existe nenhum cadastro com o e-mail requisitado, deseja realizar o cadastro?", "sim", "cancelar"))
							{
								await PopupNavigation.Instance.PopAsync();
								await PopupNavigation.Instance.PushAsync(new RegistrarPopup(ViewModel.Email, ViewModel.Senha), true);
							}
						}
					}
                }
				catch (WebApiClientException ex)
				{
                    // WebApiClientException and ValidationException show their own message; any
                    // other exception falls through to a fixed generic text.
                    await DisplayAlert("hey!", ex?.Message ?? "Não foi possível realizar o login", "ok");
				}
                catch (ValidationException ex)
                {
                    await DisplayAlert("hey!", ex?.Message ?? "Não foi possível realizar o login", "ok");
                }
                catch (Exception)
                {
                    await DisplayAlert("hey!", "não foi possível realizar o login", "ok");
                }
			}));
            ViewModel.SetLoginSocial(new Command(async (param) => 
			{
                try
                {
					WebAuthenticatorResult result = null;
					// The native Apple flow is used only on iOS 13 or later; every other case,
					// including Apple on older iOS, uses the browser flow with a URL from
					// GetUrlAuth and a custom-scheme callback.
					if (param.ToString().Equals("Apple") && DeviceInfo.Platform == DevicePlatform.iOS && DeviceInfo.Version.Major >= 13)
					{
						result = await AppleSignInAuthenticator.AuthenticateAsync(new AppleSignInAuthenticator.Options
						{
							IncludeEmailScope = true,
							IncludeFullNameScope = true,
						});
					}
					else
					{
						var authUrl = new Uri(ViewModel.GetUrlAuth(param.ToString()));
						var callbackUrl = new Uri("br.com.meldavio.dratalix://");
						result = await WebAuthenticator.AuthenticateAsync(authUrl, callbackUrl);
					}

					// The access token is preferred and the id token is the fallback; if both are
					// blank, nothing else happens and the popup stays open without an alert.
					var token = (result?.AccessToken ?? result?.IdToken);

					if (!string.IsNullOrWhiteSpace(token))
					{
						LoginExternoIn loginExterno;
						LoginOut login;
						using (UserDialogs.Instance.Loading("Aguarde...", null, null, true))
						{

							// The email and name are URL-decoded from the authenticator result,
							// and the provider id falls back to user_id when provider_id is
							// absent.
							loginExterno = new LoginExternoIn
							{
								Email = WebUtility.UrlDecode(result.Get("email")),
								ProviderId = result.Get("provider_id") ?? result.Get("user_id"),
								Nome = WebUtility.UrlDecode(result.Get("name")),
							};
							// A parameter other than these three names leaves Origem unset.
							switch (param.ToString())
							{
								case "Apple":
									loginExterno.Origem = TipoOrigem.apple;
									break;
								case "Facebook":
									loginExterno.Origem = TipoOrigem.facebook;
									break;
								case "Google":
									loginExterno.Origem = TipoOrigem.google;
									break;
							}


							login = AccessApiService.Logar(loginExterno);
						}

						// The popup is closed whatever the outcome; an unknown social account
						// continues in RegistrarExternoPopup with the data gathered above.
						await PopupNavigation.Instance.PopAsync();
						if (login.Logado)
						{
							Sessao.LoginToken = login.Token;
                            Settings.EmailToken = login.EmailToken;
							Site.Logar("");
						}
						else
						{
							await PopupNavigation.Instance.PushAsync(new RegistrarExternoPopup(loginExterno), true);
						}
					}

				}
                catch (WebApiClientException ex)
                {
                    await DisplayAlert("hey!", ex?.Message ?? "Não foi possível realizar o login", "ok");
                }
                catch (ValidationException ex)
                {
                    await DisplayAlert("hey!", ex?.Message ?? "Não foi possível realizar o login", "ok");
                }
                catch (Exception)
                {
                    await DisplayAlert("hey!", "não foi possível realizar o login", "ok");
                }
			}));

            ViewModel.SetEsqueceuASenha(new Command(async () => 
			{
				// The prompt is prefilled with the login field's text, and an empty answer or
				// cancel sends no request.
				string username = await DisplayPromptAsync("Esqueceu a Senha?", "Digite seu e-mail", "OK", "Cancel", null, -1, Keyboard.Email, TxtLogin.Text);

				if (!string.IsNullOrEmpty(username))
				{
                    try
                    {
						using (UserDialogs.Instance.Loading("Aguarde...", null, null, true))
						{
							var result = AccessApiService.RecuperarSenha(new RecuperarSenhaIn { Email = username });
							if (result.Enviado)
								await DisplayAlert("hey!", "Redefinição de senha enviada para o e-mail com sucesso!", "ok");
							else
								await DisplayAlert("hey!", "Falha no envio da redefinição de senha, tente novamente.", "ok");
						}
                    }
                    catch (WebApiClientException ex)
                    {
                        await DisplayAlert("hey!", ex?.Message ?? "Não foi possível requisitar a recuperação de senha", "ok");
                    }
                    catch (ValidationException ex)
                    {
                        await DisplayAlert("hey!", ex?.Message ?? "Não foi possível requisitar a recuperação de senha", "ok");
                    }
                    catch (Exception)
                    {
                        await DisplayAlert("hey!", "não foi possível realizar a recuperacao de senha", "ok");
                    }
				}
			}));



			BindingContext = ViewModel;
		}

		void TxtLogin_Completed(object sender, EventArgs e)
		{
			TxtSenha.Focus();
		}

		void TxtSenha_Completed(object sender, EventArgs e)
		{
			// Pressing return in the password field runs LogginCommand with no parameter.
			ViewModel.LogginCommand.Execute(null);
		}
    }
}
