/*
 * Bindable login state: Email and Senha raise PropertyChanged on every set, and GetUrlAuth inserts
 * a provider into the authentication URL. The three commands are supplied from outside through
 * setter methods rather than built here.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;

namespace garlaVia.ViewModel
{
    public class LoginViewModel : INotifyPropertyChanged
    {
        private readonly string authenticationUrl = "https://socialaccess.app-host.example/mobileAuth/com.example.storeapp/{0}";
        private string email;
        private string senha;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling property's name, so the setters pass no argument.
        /// The event fires even when the new value equals the old one.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public string Email
        {
            get { return this.email; }
            set
            {
                this.email = value;
                this.NotifyPropertyChanged();
            }
        }

        public string Senha
        {
            get { return this.senha; }
            set
            {
                this.senha = value;
                this.NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// The provider fills the {0} placeholder and becomes the final path segment of
        /// authenticationUrl.
        /// </summary>
        public string GetUrlAuth(string provider)
        {
            return string.Format(this.authenticationUrl, provider);
        }

        public LoginViewModel()
        {

        }

        /// <summary>
        /// Each command is null until its Set method runs. Assigning a command raises no
        /// PropertyChanged, so bindings that read it earlier are not refreshed.
        /// </summary>
        public ICommand LogginCommand { protected set; get; }
        public void SetLogin(Command command)
        {
            this.LogginCommand = command;
        }

        public ICommand LoginSocialCommand { protected set; get; }
        public void SetLoginSocial(Command command)
        {
            this.LoginSocialCommand = command;
        }

        public ICommand EsqueceuASenhaCommand { protected set; get; }
        public void SetEsqueceuASenha(Command command)
        {
            this.EsqueceuASenhaCommand = command;
        }
    }
}
