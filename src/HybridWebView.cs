/*
 * Extends WebView with a bindable Uri string and a single replaceable string callback.
 * RegisterAction stores the callback, Cleanup drops it, and InvokeAction forwards data to it.
 */
using System;
using Xamarin.Forms;

namespace garlaVia
{
    public class HybridWebView : WebView
    {
        Action<string> action;

        public static readonly BindableProperty UriProperty = BindableProperty.Create(
               propertyName: "Uri",
               returnType: typeof(string),
               declaringType: typeof(HybridWebView),
               defaultValue: default(string));

        public string Uri
        {
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }

        /// <summary>
        /// Registering a callback replaces any previous one, so only one is held at a time.
        /// </summary>
        public void RegisterAction(Action<string> callback)
        {
            action = callback;
        }

        public void Cleanup()
        {
            action = null;
        }

        public void InvokeAction(string data)
        {
            // Calls made before RegisterAction, after Cleanup, or with null data are ignored
            // without error.
            if (action == null || data == null)
            {
                return;
            }
            action.Invoke(data);
        }
    }
}
