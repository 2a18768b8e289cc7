using System;

namespace garlaVia.Uteis
{
    public static class Mascaras
    {
        /// <summary>
        /// "12345678909" gives "123.456.789-09"; anything but 11 digits is returned as it is.
        /// </summary>
        public static string FormataCPF(string cpf)
        {
            string digitos = cpf.SomenteDigitos();
            return digitos.Length == 11 ? Convert.ToUInt64(digitos).ToString(@"000\.000\.000\-00") : cpf;
        }
    }
}
