/*
 * Sends a Firebase password-reset email for the address typed into a form. Start checks Firebase
 * dependencies, repairing them asynchronously if needed, before setting up auth and its listeners;
 * until then auth is null and ValidateForm sends nothing. LogTaskCompletion handles the result on
 * the main thread, showing an error or hiding the form, showing the success panel and loading the
 * sign-in scene. The auth listeners only write to the Unity log.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Threading.Tasks;
using Firebase;
using Firebase.Auth;
using Firebase.Storage;
using Firebase.Database;
using Firebase.Extensions;


public class ResetPassword : MonoBehaviour
{
    public InputField email;
    public GameObject emailVal;
    public Text resultText;
    public GameObject Form;
    public GameObject success;
    protected Firebase.Auth.FirebaseAuth auth;
    private Firebase.Auth.FirebaseUser user;
    private bool fetchingToken;
    private string displayName = string.Empty;
    private DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;
    public static bool LoggedIn =false;




    // Use this for initialization
    void Start()
    {
        emailVal.SetActive(false);
        success.SetActive(false);

        dependencyStatus = Firebase.FirebaseApp.CheckDependencies();
        if (dependencyStatus != DependencyStatus.Available)
        {
            Firebase.FirebaseApp.FixDependenciesAsync().ContinueWith(task =>
            {
                dependencyStatus = Firebase.FirebaseApp.CheckDependencies();
                if (dependencyStatus == DependencyStatus.Available)
                {
                    InitializeFirebase();
                }
                else
                {
                    Debug.LogError(
                      "Could not resolve all Firebase dependencies: " + dependencyStatus);
                }
            });
        }
        else
        {
            InitializeFirebase();
        }

    }

    void InitializeFirebase()
    {
        DebugLog("Setting up Firebase Auth");
        auth = FirebaseAuth.DefaultInstance;
        auth.StateChanged += AuthStateChanged;
        auth.IdTokenChanged += IdTokenChanged;

        // Called once by hand so a user already signed in when the scene opens is picked up
        // without waiting for a state change.
        AuthStateChanged(this, null);
    }

    void OnDestroy()
    {
        // auth is null when Firebase never became available, so there is nothing to unsubscribe.
        if (auth == null) return;
        auth.StateChanged -= AuthStateChanged;
        auth.IdTokenChanged -= IdTokenChanged;
    }
    void AuthStateChanged(object sender, System.EventArgs eventArgs)
    {
        // user caches the last seen account; the body runs only when the current account differs
        // from it.
        if (auth.CurrentUser != user)
        {
            // True only for a change to a non-null account: signing out gives false, and switching
            // from one account to another gives true.
            bool signedIn = user != auth.CurrentUser && auth.CurrentUser != null;
            if (!signedIn && user != null)
            {
                DebugLog("Signed out " + user.UserId);
            }
            user = auth.CurrentUser;
            if (signedIn)
            {
                DebugLog("Signed in " + user.UserId);
                displayName = user.DisplayName ?? "";
                DisplayUserInfo(user, 1);
                DebugLog("  Anonymous: " + user.IsAnonymous);
                DebugLog("  Email Verified: " + user.IsEmailVerified);

                List<IUserInfo> providerData = new List<IUserInfo>(user.ProviderData);
                if (providerData.Count > 0)
                {
                    DebugLog("  Provider Data:");
                    foreach (var providerUserInfo in user.ProviderData)
                    {
                        DisplayUserInfo(providerUserInfo, 2);
                    }
                }
            }
        }
    }



    void DisplayUserInfo(IUserInfo userInfo, int indentLevel)
    {
        // Two spaces per level: level 1 indents by two spaces, level 2 by four.
        string indent = new string(' ', indentLevel * 2);
        var userProperties = new Dictionary<string, string> {
          {"Display Name", userInfo.DisplayName},
          {"Email", userInfo.Email},
          {"Photo URL", userInfo.PhotoUrl != null ? userInfo.PhotoUrl.ToString() : null},
          {"Provider ID", userInfo.ProviderId},
          {"User ID", userInfo.UserId}
        };
        foreach (var property in userProperties)
        {
            if (!String.IsNullOrEmpty(property.Value))
            {
                DebugLog(String.Format("{0}{1}: {2}", indent, property.Key, property.Value));
            }
        }
    }
    void IdTokenChanged(object sender, System.EventArgs eventArgs)
    {
        // Logs only the first eight characters of the current user's token; TokenAsync(false) asks
        // for the cached token rather than forcing a refresh.
        if (auth.CurrentUser != null && !fetchingToken)
        {
            auth.CurrentUser.TokenAsync(false).ContinueWith(task => DebugLog(
              String.Format("Token[0:8] = {0}", task.Result.Substring(0, 8))));
        }
    }

    public void DebugLog(string s)
    {
        Debug.Log(s);
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Only an empty field counts as an error; text of just spaces passes and goes to Firebase as
    /// typed.
    /// </summary>
    public void ValidateForm()
    {
        int errs = 0;
        if (email.text == string.Empty)
        {
            emailVal.SetActive(true);
            errs++;
        }
        else { emailVal.SetActive(false); }

        // The request is sent only when the field is filled and Firebase setup has finished.
        if (errs == 0 && auth != null) { SendPasswordResetEmail(); }
    }

    private void SendPasswordResetEmail()
    {
        string address = email.text;
        // ContinueWithOnMainThread runs the handler on Unity's main thread, which
        // LogTaskCompletion needs because it changes UI objects and loads a scene.
        auth.SendPasswordResetEmailAsync(address).ContinueWithOnMainThread(authTask =>
        {
            if (LogTaskCompletion(authTask, "Send Password Reset Email"))
            {
                DebugLog("Password reset email sent to " + address);
            }
        });
    }

    /// <summary>
    /// Returns true only on success. The order of checks matters: IsCompleted is also true for
    /// canceled and faulted tasks, so it must come last to mean success.
    /// </summary>
    protected bool LogTaskCompletion(Task task, string operation)
    {
        bool complete = false;
        if (task.IsCanceled)
        {
            DebugLog(operation + " canceled.");
        }
        else if (task.IsFaulted)
        {
            DebugLog(operation + " encounted an error.");
            resultText.text = operation + " encounted an error.";
            // Flatten unwraps nested AggregateExceptions so each underlying error is logged once;
            // Firebase errors get their AuthError name ahead of the message.
            foreach (Exception exception in task.Exception.Flatten().InnerExceptions)
            {
                string authErrorCode = "";
                Firebase.FirebaseException firebaseEx = exception as Firebase.FirebaseException;
                if (firebaseEx != null)
                {
                    authErrorCode = String.Format("AuthError.{0}: ",
                      ((Firebase.Auth.AuthError)firebaseEx.ErrorCode).ToString());
                }
                DebugLog(authErrorCode + exception.ToString());
            }
        }
        else if (task.IsCompleted)
        {
            email.text = string.Empty;
            emailVal.SetActive(false);

            Form.SetActive(false);
            success.SetActive(true);
            DebugLog(operation + " completed");
            complete = true;
            SceneManager.LoadScene("BusAR-3-SignIn");
        }
        return complete;
    }


}
