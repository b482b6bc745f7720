/*
 * Signs an inspector in with email and password through Firebase Auth and, on success, opens the
 * main menu scene. Start checks Firebase dependencies. InitializeFirebase then subscribes to auth
 * state and token changes and listens under the "Inspectors/" node, where HandleChildAdded records
 * each child's key against its "0/email" value. Signin starts the login, and LogTaskCompletion
 * reports the outcome in ResultText. On success it looks up the typed email in those records to
 * set MainHandler.clientID, which SavedInspections uses to build its database paths.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Firebase;
using Firebase.Auth;
using Firebase.Unity.Editor;
using Firebase.Database;
using Firebase.Extensions;
using UnityEngine.SceneManagement;

public class SignInHandler : MonoBehaviour
{
    public Button Login;
    public InputField Email, Password;
    public Text ResultText;
    public GameObject Form, Success;
    protected FirebaseAuth auth;
    private FirebaseUser user;
    private bool fetchingToken;
    private string displayName = String.Empty;
    /// <summary>
    /// This flag is static so later scenes can see that sign-in finished; only the success branch
    /// of LogTaskCompletion sets it to true.
    /// </summary>
    public static bool LoggedIn = false;

    Firebase.DependencyStatus dependencyStatus = Firebase.DependencyStatus.UnavailableOther;

    /// <summary>
    /// Maps the database key of each record under the listened node to its "0/email" value;
    /// HandleChildAdded fills it, and it is read on a successful sign-in.
    /// </summary>
    Dictionary<string, string> emailData = new Dictionary<string, string>();
    DatabaseReference reference;

    public void Signin()
    {
        DebugLog(System.String.Format("Signing in as {0}...", Email.text));
        // Until InitializeFirebase has run, auth is null, so a press does nothing beyond the log
        // line.
        if (auth == null) return;

        // ContinueWithOnMainThread runs the result handler on Unity's main thread, which the UI
        // changes and scene load in LogTaskCompletion need.
        auth.SignInWithEmailAndPasswordAsync(Email.text, Password.text)
          .ContinueWithOnMainThread(HandleSigninResult);
    }

    private void HandleSigninResult(Task<FirebaseUser> authTask)
    {
        LogTaskCompletion(authTask, "Sign-in");
    }

    // Start is called before the first frame update
    void Start()
    {
        dependencyStatus = Firebase.FirebaseApp.CheckDependencies();
        if (dependencyStatus != Firebase.DependencyStatus.Available)
        {
            Firebase.FirebaseApp.FixDependenciesAsync().ContinueWith(task =>
            {
                dependencyStatus = Firebase.FirebaseApp.CheckDependencies();
                if (dependencyStatus == Firebase.DependencyStatus.Available)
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
        // Calling the handler once by hand picks up a user who is already signed in when this
        // object starts, without waiting for an event.
        AuthStateChanged(this, null);

        //Database

  
        FirebaseApp app = FirebaseApp.DefaultInstance;
        FirebaseEditorExtensions.SetEditorDatabaseUrl(app, "https://records-two.example/");

        if (app.Options.DatabaseUrl != null)
        {
            FirebaseEditorExtensions.SetEditorDatabaseUrl(app, app.Options.DatabaseUrl);
        }

       
        reference =
          FirebaseDatabase.DefaultInstance.GetReference("Inspectors/");

        reference.ChildAdded += HandleChildAdded;

    }

    void OnDestroy()
    {
        // Both auth and reference are set in InitializeFirebase, so a null auth means no handlers
        // were attached.
        if (auth == null) return;
        auth.StateChanged -= AuthStateChanged;
        auth.IdTokenChanged -= IdTokenChanged;
        reference.ChildAdded -= HandleChildAdded;
    }

    void HandleChildAdded(object sender, ChildChangedEventArgs args)
    {
        if (args.DatabaseError != null)
        {
            Debug.LogError(args.DatabaseError.Message);
            return;
        }
        // ChildAdded fires once for each child of the listened node, and each of that child's own
        // children is recorded; the key recorded here is what later becomes MainHandler.clientID.
        if (args.Snapshot != null && args.Snapshot.ChildrenCount > 0)
        {

            foreach (var childSnapshot in args.Snapshot.Children)
            {
                DebugLog("key: " + childSnapshot.Key);
                DebugLog("email: " + childSnapshot.Child("0/email").Value.ToString());
                emailData.Add(childSnapshot.Key, childSnapshot.Child("0/email").Value.ToString());
            }

        }
    }

    void AuthStateChanged(object sender, System.EventArgs eventArgs)
    {
        if (auth.CurrentUser != user)
        {
            // Inside this branch the current user differs from the last one seen, so signedIn is
            // true exactly when there is a current user; a change to null while a previous user
            // existed is a sign-out.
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
                    foreach (IUserInfo userInfo in user.ProviderData)
                    {
                        DisplayUserInfo(userInfo, 2);
                    }
                }
            }
        }
    }

    private void DisplayUserInfo(IUserInfo userInfo, int indentLevel)
    {
        // The indent is two spaces per level, so level 1 gives two spaces and level 2 gives four;
        // properties whose value is null or empty are skipped.
        string indent = new String(' ', indentLevel * 2);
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

    //Track ID Token changes
    void IdTokenChanged(object sender, System.EventArgs eventArgs)
    {
        // Only the first eight characters of the new token are logged.
        if (auth.CurrentUser != null && !fetchingToken)
        {
            auth.CurrentUser.TokenAsync(false).ContinueWith(
              task => DebugLog(System.String.Format("Token[0:8] = {0}", task.Result.Substring(0, 8))));
        }
    }

    public void DebugLog(String s)
    {
        Debug.Log(s);
    }

    private bool LogTaskCompletion(Task task, string operation)
    {
        bool complete = false;
        // Canceled is checked before faulted, and the completed branch is reached only when
        // neither holds, because a canceled or faulted task also counts as completed.
        if (task.IsCanceled)
        {
            DebugLog(operation + " canceled.");
            ResultText.text = operation + " canceled.";
        }
        else if (task.IsFaulted)
        {
            DebugLog(operation + " encounted an error.");
            DebugLog("" + task.Exception);
            // Every fault shows the same message to the user whatever its cause, and the details
            // go only to the log.
            ResultText.text = "Invalid email or password, try again.";
        }
        else if (task.IsCompleted)
        {
            DebugLog(operation + " completed");

            // The email lookup must run before Email.text is cleared below. It compares exactly;
            // with several matches the last one enumerated wins, and with no match
            // MainHandler.clientID keeps its earlier value.
            foreach (var entry in emailData)
            {
                if (entry.Value == Email.text)
                {
                    MainHandler.clientID = entry.Key;
                }
            }
            ResultText.text = string.Empty;
            Email.text = string.Empty;
            Password.text = string.Empty;
            Form.SetActive(false);
            Success.SetActive(true);
            complete = true;
            LoggedIn = true;
            // Loading in Single mode unloads the current scene and replaces it with the main menu.
            SceneManager.LoadScene("BusAR-2-MainMenu", LoadSceneMode.Single);

        }

        return complete;
    }

    // Update is called once per frame
    void Update()
    {
    }
}
