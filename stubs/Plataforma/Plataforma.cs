// Stand-in for the Xamarin.Forms platform that the Android project provides on a phone. Nothing
// is drawn: pages that are shown are marked rendered, alerts and prompts are collected for
// whoever drives the app to answer, main-thread work runs at once, and a popped modal page
// disappears.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Plataforma
{
    public static class PlataformaForms
    {
        public static List<AlertArguments> Alertas { get; } = new List<AlertArguments>();
        public static List<PromptArguments> Prompts { get; } = new List<PromptArguments>();

        static readonly object assinante = new object();

        /// <summary>
        /// Does what LoadApplication does on a phone: sets the platform up, then creates the app
        /// and shows its pages.
        /// </summary>
        public static Application Carregar(Func<Application> criar)
        {
            Device.PlatformServices = new Servicos();
            DependencyService.Register<ISystemResourcesProvider, Recursos>();
            MessagingCenter.Unsubscribe<Page, AlertArguments>(assinante, Page.AlertSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(assinante, Page.AlertSignalName, (p, a) => { lock (Alertas) Alertas.Add(a); });
            MessagingCenter.Unsubscribe<Page, PromptArguments>(assinante, Page.PromptSignalName);
            MessagingCenter.Subscribe<Page, PromptArguments>(assinante, Page.PromptSignalName, (p, a) => { lock (Prompts) Prompts.Add(a); });

            var app = criar();
            foreach (var elemento in app.Descendants())
                Mostrar(elemento);
            app.DescendantAdded += (s, e) => Mostrar(e.Element);
            app.ModalPushed += (s, e) => e.Modal.SendAppearing();
            app.ModalPopped += (s, e) => e.Modal.SendDisappearing();
            return app;
        }

        static void Mostrar(Element elemento)
        {
            if (elemento is Page pagina)
                pagina.IsPlatformEnabled = true;
        }

        class Recursos : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        class Relogio : Ticker
        {
            /// <summary>
            /// The timer is never started, so ticks never arrive and animations driven by the
            /// ticker do not advance, unlike on Android.
            /// </summary>
            protected override void EnableTimer() { }
            protected override void DisableTimer() { }
        }

        class Servicos : IPlatformServices
        {
            public bool IsInvokeRequired => false;
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public string RuntimePlatform => Device.Android;

            /// <summary>
            /// Runs the action at once on the calling thread, whereas Android queues it to the main
            /// thread.
            /// </summary>
            public void BeginInvokeOnMainThread(Action action) => action();
            public Ticker CreateTicker() => new Relogio();
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => GetMD5Hash(input);
            public string GetMD5Hash(string input) => Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(input)));
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
            public Color GetNamedColor(string name) => Color.Default;
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Task.FromResult<Stream>(null);
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
            public void OpenUriAction(Uri uri) { }
            /// <summary>
            /// The callback is never called, unlike Device.StartTimer on Android, which repeats it
            /// while it returns true.
            /// </summary>
            public void StartTimer(TimeSpan interval, Func<bool> callback) { }
            public void QuitApplication() { }
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();
        }
    }
}
