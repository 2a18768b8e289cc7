using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace garlaVia.Uteis
{
    public static class Validacoes
    {
        public static bool Email(string email)
        {
            return !string.IsNullOrWhiteSpace(email) && Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        /// <summary>
        /// 11 digits, masked (000.000.000-00) or not; all-equal digits are refused and both check
        /// digits must be right.
        /// </summary>
        public static bool Cpf(string cpf)
        {
            if (string.IsNullOrWhiteSpace(cpf) || !Regex.IsMatch(cpf, @"^\d{3}\.?\d{3}\.?\d{3}-?\d{2}$"))
                return false;

            int[] digitos = cpf.SomenteDigitos().Select(c => c - '0').ToArray();
            if (digitos.Distinct().Count() == 1)
                return false;

            for (int tamanho = 9; tamanho <= 10; tamanho++)
            {
                int soma = 0;
                for (int i = 0; i < tamanho; i++)
                    soma += digitos[i] * (tamanho + 1 - i);
                int resto = soma * 10 % 11;
                if (resto % 10 != digitos[tamanho])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// A Brazilian number with area code, 10 or 11 digits, bare or as the popups' mask writes
        /// it: (11)98765-4321, (11)3333-4444.
        /// </summary>
        public static bool Telefone(string telefone)
        {
            return !string.IsNullOrWhiteSpace(telefone) && Regex.IsMatch(telefone, @"^\(?\d{2}\)?\s?\d{4,5}-?\d{4}$");
        }
    }
}
