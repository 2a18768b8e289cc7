// Stand-in for the Rg.Plugins.Popup library (not served by NuGet here): only the members that
// garlaVia calls. Popups are shown and hidden as the popup platform would, without drawing.
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Enums
{
    public enum AnimationPosition { Center, Left, Top, Right, Bottom }
}

namespace Rg.Plugins.Popup.Animations
{
    public class ScaleAnimation
    {
        public AnimationPosition PositionIn { get; set; }
        public AnimationPosition PositionOut { get; set; }
        public double ScaleIn { get; set; }
        public double ScaleOut { get; set; }
        public uint DurationIn { get; set; }
        public uint DurationOut { get; set; }
        public Easing EasingIn { get; set; }
        public Easing EasingOut { get; set; }
        public bool HasBackgroundAnimation { get; set; }
    }
}

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public bool CloseWhenBackgroundIsClicked { get; set; }
        public ScaleAnimation Animation { get; set; }
    }
}

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigation
    {
        public static PopupNavigation Instance { get; } = new PopupNavigation();

        readonly List<PopupPage> pilha = new List<PopupPage>();
        public IReadOnlyList<PopupPage> PopupStack => pilha.ToArray();

        /// <summary>
        /// animate is ignored and the page appears at once, where the library plays its animation.
        /// </summary>
        public Task PushAsync(PopupPage page, bool animate = true)
        {
            pilha.Add(page);
            page.IsPlatformEnabled = true;
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            // An empty stack is ignored here; the library throws instead.
            if (pilha.Count > 0)
            {
                var page = pilha[pilha.Count - 1];
                pilha.RemoveAt(pilha.Count - 1);
                page.SendDisappearing();
            }
            return Task.CompletedTask;
        }
    }
}
