// The start: what the Android project does on a phone (LoadApplication(new App())), against the
// store API at the address given, then prints what the app shows once StartPage hands over.
using System;
using System.Threading.Tasks;
using garlaVia;
using garlaVia.Janelas;
using garlaVia.Servicos.AccessApi;
using Plataforma;
using Xamarin.Forms;

namespace Exemplo
{
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            AccessApiService.UrlBase = args.Length > 0 ? args[0] : "http://127.0.0.1:5080";
            var app = PlataformaForms.Carregar(() => new App());
            app.SendStart();
            app.MainPage.SendAppearing();

            var navegacao = (NavigationPage)app.MainPage;
            for (int i = 0; i < 100 && !(navegacao.CurrentPage is Site); i++)
                await Task.Delay(100);

            Console.WriteLine("página: " + navegacao.CurrentPage.GetType().Name);
            Console.WriteLine("endereço: " + (navegacao.CurrentPage.FindByName<HybridWebView>("webView1")?.Source as UrlWebViewSource)?.Url);
            foreach (var alerta in PlataformaForms.Alertas)
                Console.WriteLine($"alerta: {alerta.Title}: {alerta.Message}");
        }
    }
}
