/*
 * Wraps Xamarin.Essentials Preferences so that each property reads and writes one persisted string
 * under a fixed key. A key that was never set reads as an empty string.
 */
using Xamarin.Essentials;

namespace garlaVia
{
    public static class Settings
    {
        /// <summary>
        /// The key strings are the persisted identifiers, so renaming one makes previously stored
        /// values unreachable.
        /// </summary>
        private static readonly string EmailTokenKey = "EmailToken";
        public static string EmailToken
        {
            get { return Preferences.Get(EmailTokenKey, string.Empty); }
            set { Preferences.Set(EmailTokenKey, value); }
        }

        /// <summary>
        /// App.OnStart reads Arnsns together with ArnTokensns: registration runs only when
        /// ArnTokensns is set and Arnsns is empty.
        /// </summary>
        private static readonly string ARNKey = "ARN";
        public static string Arnsns
        {
            get { return Preferences.Get(ARNKey, string.Empty); }
            set { Preferences.Set(ARNKey, value); }
        }

        private static readonly string ARNTokenKey = "ARNToken";
        public static string ArnTokensns
        {
            get { return Preferences.Get(ARNTokenKey, string.Empty); }
            set { Preferences.Set(ARNTokenKey, value); }
        }

        private static readonly string memberUidKey = "Uid";
        public static string Uid
        {
            get { return Preferences.Get(memberUidKey, string.Empty); }
            set { Preferences.Set(memberUidKey, value); }
        }

        private static readonly string ARNIdKey = "ARNId";
        public static string ArnIdsns
        {
            get { return Preferences.Get(ARNIdKey, string.Empty); }
            set { Preferences.Set(ARNIdKey, value); }
        }
    }
}
