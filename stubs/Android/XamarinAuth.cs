// Stand-in for Xamarin.Auth: Account, AccountStore (kept in memory), Authenticator / WebAuthenticator /
// OAuth1Authenticator. GetUI gives an Intent for the device's sign-in screen (action UIAction, extra
// StateKeyExtra); the screen finishes the login with OnSucceeded, OnCancelled or OnError, which raise
// Completed / Error as the real library does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;

namespace Xamarin.Auth
{
    public class Account
    {
        public Account(string username, IDictionary<string, string> properties)
        {
            Username = username;
            Properties = properties != null ? new Dictionary<string, string>(properties) : new Dictionary<string, string>();
        }

        public string Username { get; set; }
        public Dictionary<string, string> Properties { get; }
    }

    public abstract class AccountStore
    {
        /// <summary>
        /// Both overloads return one in-memory store shared by all callers, so saved accounts last
        /// only as long as the process; Xamarin.Auth on Android keeps them in a file on the device.
        /// </summary>
        public static AccountStore Create() => MemoryAccountStore.Instance;
        public static AccountStore Create(Context context) => MemoryAccountStore.Instance;

        public abstract IEnumerable<Account> FindAccountsForService(string serviceId);
        public abstract void Save(Account account, string serviceId);

        sealed class MemoryAccountStore : AccountStore
        {
            internal static readonly MemoryAccountStore Instance = new MemoryAccountStore();
            readonly Dictionary<string, List<Account>> accounts = new Dictionary<string, List<Account>>();

            public override IEnumerable<Account> FindAccountsForService(string serviceId)
            {
                lock (accounts)
                    return accounts.TryGetValue(serviceId ?? "", out var list) ? list.ToList() : new List<Account>();
            }

            public override void Save(Account account, string serviceId)
            {
                lock (accounts)
                {
                    if (!accounts.TryGetValue(serviceId ?? "", out var list)) accounts[serviceId ?? ""] = list = new List<Account>();
                    list.RemoveAll(a => a.Username == account.Username);
                    list.Add(account);
                }
            }
        }
    }

    public class AuthenticatorCompletedEventArgs : EventArgs
    {
        public AuthenticatorCompletedEventArgs(Account account) { Account = account; }

        public Account Account { get; }
        public bool IsAuthenticated => Account != null;
    }

    public class AuthenticatorErrorEventArgs : EventArgs
    {
        public AuthenticatorErrorEventArgs(string message) { Message = message; }
        public AuthenticatorErrorEventArgs(Exception exception) { Exception = exception; Message = exception?.Message; }

        public string Message { get; }
        public Exception Exception { get; }
    }

    public delegate Task<string> GetUsernameAsyncFunc(IDictionary<string, string> accountProperties);

    public abstract class Authenticator
    {
        internal const string UIAction = "xamarin.auth.LOGIN";
        internal const string StateKeyExtra = "xamarin.auth.StateKey";

        static readonly Dictionary<string, Authenticator> waiting = new Dictionary<string, Authenticator>();

        public bool ClearCookiesBeforeLogin { get; set; }
        public bool HasCompleted { get; private set; }

        public event EventHandler<AuthenticatorCompletedEventArgs> Completed;
        public event EventHandler<AuthenticatorErrorEventArgs> Error;

        public Intent GetUI(Context context)
        {
            string key = Guid.NewGuid().ToString("N");
            lock (waiting) waiting[key] = this;
            var intent = new Intent(UIAction);
            intent.PutExtra(StateKeyExtra, key);
            return intent;
        }

        // The authenticator an Intent from GetUI stands for (the device's sign-in screen uses it).
        internal static Authenticator FromIntent(Intent intent)
        {
            string key = intent?.GetStringExtra(StateKeyExtra);
            if (key == null) return null;
            lock (waiting) return waiting.TryGetValue(key, out var a) ? a : null;
        }

        public void OnSucceeded(Account account)
        {
            if (HasCompleted) return;
            HasCompleted = true;
            Forget();
            Completed?.Invoke(this, new AuthenticatorCompletedEventArgs(account));
        }

        public void OnSucceeded(string username, IDictionary<string, string> accountProperties) =>
            OnSucceeded(new Account(username, accountProperties));

        public void OnCancelled()
        {
            if (HasCompleted) return;
            HasCompleted = true;
            Forget();
            Completed?.Invoke(this, new AuthenticatorCompletedEventArgs(null));
        }

        public void OnError(string message) => Error?.Invoke(this, new AuthenticatorErrorEventArgs(message));
        public void OnError(Exception ex) => Error?.Invoke(this, new AuthenticatorErrorEventArgs(ex));

        void Forget()
        {
            lock (waiting)
                foreach (var key in waiting.Where(p => p.Value == this).Select(p => p.Key).ToList()) waiting.Remove(key);
        }
    }

    public abstract class WebAuthenticator : Authenticator { }

    // No Twitter here: the keys and URLs are not used; GetUI opens the device's sign-in screen.
    public class OAuth1Authenticator : WebAuthenticator
    {
        /// <summary>
        /// getUsernameAsync is never called; Xamarin.Auth uses it to find the username after the
        /// token is granted, while here the sign-in screen passes the screen name to OnSucceeded.
        /// </summary>
        public OAuth1Authenticator(string consumerKey, string consumerSecret, Uri requestTokenUrl, Uri authorizeUrl,
            Uri accessTokenUrl, Uri callbackUrl, GetUsernameAsyncFunc getUsernameAsync = null, bool isUsingNativeUI = false) { }
    }
}
