/*
 * Holds the registration form's state for data binding. Email, Senha, Telefone and Cpf raise
 * PropertyChanged; Telefone and Cpf do so only when the value actually changes. Nome and DataNasc
 * are plain properties with no notification. RegistrarCommand has no logic of its own: it is
 * whatever SetRegistrar stored, and null before that. Validar checks the fields in a fixed order
 * and throws a ValidationException tagged with the field type for the first one that fails.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace garlaVia.ViewModel
{
    public class RegistrarViewModel : BaseViewModel, INotifyPropertyChanged
    {
        #region const
        public RegistrarViewModel()
        {

        }
        #endregion

        #region propriedades
        public string Nome { get; set; }
        /// <summary>
        /// Without notification, setting Nome or DataNasc from code does not refresh a bound view.
        /// DataNasc is filled by the popup's Unfocused handler.
        /// </summary>
        public DateTime? DataNasc { get; set; }

        // Set by RegistrarPopup(email, senha) after the bindings are made, so both notify.
        string _Email;
        public string Email
        {
            get => _Email;
            set
            {
                _Email = value;
                OnPropertyChanged(nameof(Email));
            }
        }

        string _Senha;
        public string Senha
        {
            get => _Senha;
            set
            {
                _Senha = value;
                OnPropertyChanged(nameof(Senha));
            }
        }

        string _Telefone;
        public string Telefone
        {
            get => _Telefone;
            set
            {
                // Returns early when the value is unchanged, so no event is raised.
                if (_Telefone == value)
                    return;

                _Telefone = value;
                OnPropertyChanged(nameof(Telefone));
            }
        }

        string _Cpf;
        public string Cpf
        {
            get => _Cpf;
            set
            {
                if (_Cpf == value)
                    return;

                _Cpf = value;
                OnPropertyChanged(nameof(Cpf));
            }
        }
        #endregion

        #region comandos

        Command _RegistrarCommand;
        public Command RegistrarCommand
        {
            get => _RegistrarCommand;
        }

        /// <summary>
        /// There is no change notification for RegistrarCommand, so a binding only sees the command
        /// if this is called before BindingContext is set.
        /// </summary>
        public void SetRegistrar(Command command)
        {
            _RegistrarCommand = command;
        }

        #endregion

        public void Validar()
        {
            // The "+" requires at least one digit, so an empty string fails.
            string rexSomenteNumeros = @"^[0-9]+$";
            string rexEmail = @"^([\w\. ]+)@([\w\. ]+)(\.[\w]{2,3})$";
            // Only digits are rejected; punctuation and symbols pass. Emptiness is caught by
            // IsNullOrEmpty.
            string rexApenasLetras = @"^[^0-9]*$";
            // Allows only space, letters, digits and _ @ . / # & + -. A password containing "!"
            // fails.
            string rexSenha = @"^[ A-Za-z0-9_@./#&+-]*$";
            // The popup's masks write "(11)98765-4321" and "123.456.789-09"; their marks are
            // dropped before the digits-only check.
            Func<string, string> semMascara = valor => System.Text.RegularExpressions.Regex.Replace(valor, @"[().\- ]", "");
            // The checks run in the order Nome, Telefone, Email, Cpf, Senha, DataNasc, so only the
            // first failing field is reported.
            if (string.IsNullOrEmpty(Nome) || !System.Text.RegularExpressions.Regex.IsMatch(Nome, rexApenasLetras))
                throw new ValidationException("Por favor informe um nome válido", ValidationExceptionFieldType.Nome);
            if (string.IsNullOrEmpty(Telefone) || !System.Text.RegularExpressions.Regex.IsMatch(semMascara(Telefone), rexSomenteNumeros))
                throw new ValidationException("Por favor informe um telefone válido", ValidationExceptionFieldType.Telefone);
            if (string.IsNullOrEmpty(Email) || !System.Text.RegularExpressions.Regex.IsMatch(Email, rexEmail))
                throw new ValidationException("Por favor informe um email válido", ValidationExceptionFieldType.Email);
            if (string.IsNullOrEmpty(Cpf) || !System.Text.RegularExpressions.Regex.IsMatch(semMascara(Cpf), rexSomenteNumeros))
                throw new ValidationException("Por favor informe um CPF válido", ValidationExceptionFieldType.CpfCnpj);
            if (string.IsNullOrEmpty(Senha) || !System.Text.RegularExpressions.Regex.IsMatch(Senha, rexSenha))
                throw new ValidationException("Por favor informe uma senha válida", ValidationExceptionFieldType.Senha);
            // DataNasc is null when the date text was empty or not a valid dd/MM/yyyy date when
            // focus left it.
            if (DataNasc == null)
                throw new ValidationException("Por favor informe uma data de nascimento válida (dd/mm/aaaa)", ValidationExceptionFieldType.Data);
            
        }
    }
}
