// Stand-in for the Acr.UserDialogs library (not served by NuGet here): the loading dialog only.
// It is shown while the caller's using block runs and hidden when disposed.
using System;

namespace Acr.UserDialogs
{
    public class UserDialogs
    {
        public static UserDialogs Instance { get; } = new UserDialogs();

        public LoadingDialog Loading(string title, Action onCancel = null, string cancelText = null, bool show = true)
        {
            return new LoadingDialog { IsShowing = show };
        }
    }

    public class LoadingDialog : IDisposable
    {
        public bool IsShowing { get; set; }

        public void Dispose()
        {
            IsShowing = false;
        }
    }
}
