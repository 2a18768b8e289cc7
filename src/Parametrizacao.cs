/*
 * Fixed app settings as constants: backend address, display names, login values, package
 * identifier, an iOS value and two hex theme colors.
 */
namespace garlaVia
{
    public static class Parametrizacao
    {
        public const string url = "https://sampleshop.delivery.example"; 
        public const string appName = "Sample Shop";
        public const string clienteNome = "sample shop";
        public const string username = "YOUR_USERNAME";
        public const string password = "YOUR_PASSWORD";
        public const string packageName = "com.example.sampleshop";
        public const string versaoIos = "dklPczo5MQ==";
        public const string corPrincipal = "#0a0909";
        public const string corSecundaria = "#F3CF1E";
    }
}
