// Stand-in for the Firebase app and sign-in (Firebase, Firebase.Unity.Editor, Firebase.Auth,
// Firebase.Extensions): dependencies are always available, every database URL reaches the one local
// database, accounts come from accounts.json beside the program (e-mail and password), and
// ContinueWithOnMainThread runs its continuation on the frame loop's thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableOther }

    public class FirebaseException : Exception
    {
        public int ErrorCode { get; }
        public FirebaseException(int errorCode, string message) : base(message) { ErrorCode = errorCode; }
    }

    public class AppOptions
    {
        public string DatabaseUrl { get; }
    }

    public class FirebaseApp
    {
        public static FirebaseApp DefaultInstance { get; } = new FirebaseApp();
        public AppOptions Options { get; } = new AppOptions();

        /// <summary>
        /// Dependencies always report Available, and fixing them does nothing.
        /// </summary>
        public static DependencyStatus CheckDependencies() { return DependencyStatus.Available; }
        public static Task FixDependenciesAsync() { return Task.CompletedTask; }
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() { return Task.FromResult(DependencyStatus.Available); }
    }

    /// <summary>Where the local database file and the storage folder live (BUSAR_DATA, default the temp folder).</summary>
    static class LocalData
    {
        public static string Folder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("BUSAR_DATA");
                return string.IsNullOrEmpty(folder) ? Path.Combine(Path.GetTempPath(), "busar") : folder;
            }
        }

        public static string Shipped(string file) { return Path.Combine(AppContext.BaseDirectory, file); }
    }
}

namespace Firebase.Unity.Editor
{
    public static class FirebaseEditorExtensions
    {
        /// <summary>Every URL names the same local database.</summary>
        public static void SetEditorDatabaseUrl(this FirebaseApp app, string url) { }
    }
}

namespace Firebase.Extensions
{
    public static class TaskExtension
    {
        public static Task ContinueWithOnMainThread(this Task task, Action<Task> continuation)
        {
            return task.ContinueWith(continuation, UnityEngine.Engine.scheduler);
        }

        public static Task ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation)
        {
            return task.ContinueWith(continuation, UnityEngine.Engine.scheduler);
        }
    }
}

namespace Firebase.Auth
{
    public enum AuthError { WrongPassword = 1, UserNotFound }

    public interface IUserInfo
    {
        string DisplayName { get; }
        string Email { get; }
        Uri PhotoUrl { get; }
        string ProviderId { get; }
        string UserId { get; }
    }

    public class FirebaseUser : IUserInfo
    {
        public string DisplayName { get { return null; } }
        public string Email { get; internal set; }
        public Uri PhotoUrl { get { return null; } }
        public string ProviderId { get { return "password"; } }
        public string UserId { get; internal set; }
        public bool IsAnonymous { get { return false; } }
        /// <summary>
        /// Every account counts as verified here, whatever its state would be in Firebase.
        /// </summary>
        public bool IsEmailVerified { get { return true; } }
        public IEnumerable<IUserInfo> ProviderData { get { return new IUserInfo[] { this }; } }

        /// <summary>
        /// Returns a random Base64 string, not a signed ID token, and ignores forceRefresh.
        /// </summary>
        public Task<string> TokenAsync(bool forceRefresh)
        {
            return Task.FromResult(Convert.ToBase64String(Guid.NewGuid().ToByteArray()));
        }
    }

    public class FirebaseAuth
    {
        public static FirebaseAuth DefaultInstance { get; } = new FirebaseAuth();
        public FirebaseUser CurrentUser { get; private set; }
        public event EventHandler StateChanged;
        public event EventHandler IdTokenChanged;

        static Dictionary<string, string> Accounts()
        {
            return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(LocalData.Shipped("accounts.json")));
        }

        public Task<FirebaseUser> SignInWithEmailAndPasswordAsync(string email, string password)
        {
            string known;
            if (!Accounts().TryGetValue(email, out known) || known != password)
                return Task.FromException<FirebaseUser>(new FirebaseException((int)AuthError.WrongPassword, "The password is invalid or the user does not have a password."));
            CurrentUser = new FirebaseUser { Email = email, UserId = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(email)).TrimEnd('=') };
            if (StateChanged != null) StateChanged(this, EventArgs.Empty);
            if (IdTokenChanged != null) IdTokenChanged(this, EventArgs.Empty);
            return Task.FromResult(CurrentUser);
        }

        public Task SendPasswordResetEmailAsync(string email)
        {
            // No e-mail is sent; the task succeeds for any address listed in accounts.json.
            if (!Accounts().ContainsKey(email))
                return Task.FromException(new FirebaseException((int)AuthError.UserNotFound, "There is no user record corresponding to this identifier."));
            return Task.CompletedTask;
        }
    }
}
