/*
 * Holds registration data for a user arriving from an external provider. The provider id and
 * origin are fixed at construction, and the editable fields notify bindings when set. Validar
 * checks the fields in a fixed order, throws ValidationException on the first problem, and
 * rewrites a valid CPF into its formatted form.
 */
using garlaVia.Servicos.AccessApi;
using garlaVia.Uteis;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;

namespace garlaVia.ViewModel
{
    public class RegistrarExtrernoViewModel : INotifyPropertyChanged
    {
        private string email;
        private string nome;
        private string telefone;
        private string cpf;
        private DateTime? dataNasc;
        private string providerId;
        private TipoOrigem origem;

        #region Propriedades

        public event PropertyChangedEventHandler PropertyChanged;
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

        public string Nome
        {
            get { return this.nome; }
            set
            {
                this.nome = value;
                this.NotifyPropertyChanged();
            }
        }

        public string Telefone
        {
            get { return this.telefone; }
            set
            {
                this.telefone = value;
                this.NotifyPropertyChanged();
            }
        }

        public string Cpf
        {
            get { return this.cpf; }
            set
            {
                this.cpf = value;
                this.NotifyPropertyChanged();
            }
        }

        public DateTime? DataNasc
        {
            get { return this.dataNasc; }
            set
            {
                this.dataNasc = value;
                this.NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// ProviderId and Origem have no setters and raise no notifications; only the constructor
        /// assigns them.
        /// </summary>
        public string ProviderId
        {
            get { return this.providerId; }
        }

        public TipoOrigem Origem
        {
            get { return this.origem; }
        }
        #endregion


        public RegistrarExtrernoViewModel(string providerId, TipoOrigem origem)
        {
            this.providerId = providerId;
            this.origem = origem;
        }

        public ICommand RegistrarCommand { protected set; get; }
        public void SetRegistrar(Command command)
        {
            this.RegistrarCommand = command;
        }

        /// <summary>
        /// Checks run in this order and stop at the first failure: name, optional CPF, phone, then
        /// e-mail. A caller sees one message per call, and none of these exceptions sets Campo.
        /// </summary>
        public void Validar()
        {
            if (string.IsNullOrWhiteSpace(this.Nome))
            {
                throw new ValidationException("preencha o nome!");
            }
            // CPF is optional: a blank value skips the check. A non-blank value must pass
            // Validacoes.Cpf and is then rebuilt by Mascaras.FormataCPF from its digits only.
            // Assigning Cpf raises PropertyChanged, so bound fields show the rewritten value.
            if (!string.IsNullOrWhiteSpace(this.Cpf))
            {
                if (!Validacoes.Cpf(this.Cpf))
                {
                    throw new ValidationException("preencha o cpf com um número válido!");
                }

                // The rewrite happens before the phone and e-mail checks, so Cpf keeps its new
                // form even if a later check throws.
                this.Cpf = Mascaras.FormataCPF(this.Cpf.SomenteDigitos());
            }
            // Unlike CPF, phone and e-mail are required, and blank and invalid values get
            // different messages.
            if (string.IsNullOrWhiteSpace(this.Telefone))
            {
                throw new ValidationException("preencha o telefone!");
            }
            if (!Validacoes.Telefone(this.Telefone))
            {
                throw new ValidationException("preencha um telefone válido!");
            }
            if (string.IsNullOrWhiteSpace(this.Email))
            {
                throw new ValidationException("preencha o e-mail!");
            }
            if (!Validacoes.Email(this.Email))
            {
                throw new ValidationException("preencha um e-mail válido!");
            }
        }
    }
}
