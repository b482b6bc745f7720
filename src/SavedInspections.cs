/*
 * Lists a signed-in inspector's unfinished inspections in a dropdown and, when one is chosen,
 * loads its answers and opens the inspection scene. Start makes sure Firebase dependencies are
 * available. InitializeFirebase then listens under the inspector's node keyed by
 * MainHandler.clientID, and HandleChildAdded fills the dropdown with the bus numbers of entries
 * that have no signature. LoadBusDataAndGo maps the selected option back to its database key and
 * listens on that inspection. handleBusInfo then copies each answer into
 * MainHandler.inspectionData, sets the static section flags, passes item lists to QuestionsData
 * and loads the next scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Firebase;
using Firebase.Auth;
using Firebase.Unity.Editor;
using Firebase.Database;
using UnityEngine.SceneManagement;
using System;

public class SavedInspections : MonoBehaviour
{

    public Dropdown savedInspectionsDD;
    private QuestionsData qData;
    protected FirebaseAuth auth;
    private FirebaseUser user;
    /// <summary>
    /// These are static so their values outlive this object and can be read after the scene
    /// changes; LoadBusDataAndGo resets all six to false, and handleBusInfo sets each one when a
    /// loaded answer key contains its marker text.
    /// </summary>
    public static bool savedInsideGreen = false;
    public static bool savedOutsideGreen = false;
    public static bool savedEngineGreen = false;
    public static bool savedLubeGreen = false;
    public static bool savedRoadGreen = false;
    public static bool savedUnderGreen = false;

    /// <summary>
    /// Holds the dropdown texts, each "Bus No. " plus a bus number; the list is never cleared, so
    /// entries accumulate across ChildAdded events.
    /// </summary>
    private List<String> buses = new List<String>();
    /// <summary>
    /// Maps an inspection's database key to its bus number, so the chosen dropdown text can be
    /// turned back into a key.
    /// </summary>
    public Dictionary<string,string> dictBuses = new Dictionary<string, string>();
    DatabaseReference reference, busReference;
    Firebase.DependencyStatus dependencyStatus = Firebase.DependencyStatus.UnavailableOther;

    void Start()
    {
        if (qData == null){
            qData = new QuestionsData();
        }
        // When dependencies are already available, initialization runs at once; otherwise it runs
        // only after FixDependenciesAsync finishes and a second check succeeds, and on failure no
        // listener is attached, so the dropdown stays empty.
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

        FirebaseApp app = FirebaseApp.DefaultInstance;

        // The editor URL set first is replaced by the app's configured URL whenever the app has
        // one.
        FirebaseEditorExtensions.SetEditorDatabaseUrl(app, "https://records-one.example/");
        if (app.Options.DatabaseUrl != null)
        {
            FirebaseEditorExtensions.SetEditorDatabaseUrl(app, app.Options.DatabaseUrl);
        }
       
        // The path is built from MainHandler.clientID, so that value must be set before this runs;
        // SignInHandler sets it after a successful sign-in.
        reference =
          FirebaseDatabase.DefaultInstance.GetReference("Inspectors/Inspector/" + MainHandler.clientID);

        reference.ChildAdded += HandleChildAdded;

    }

    void OnDestroy()
    {
        // Detaching both handlers stops Firebase from calling into this object after it is
        // destroyed; either reference may still be null if initialization or a selection never
        // happened.
        if (reference != null) reference.ChildAdded -= HandleChildAdded;
        if (busReference != null) busReference.ChildAdded -= handleBusInfo;
    }

    void HandleChildAdded(object sender, ChildChangedEventArgs args)
    {
        if (args.DatabaseError != null)
        {
            Debug.LogError(args.DatabaseError.Message);
            return;
        }
        // Each child of this snapshot is treated as an inspection unless its key is one of the six
        // profile fields, and only inspections without a "0/Signature" entry are listed, so signed
        // ones are left out.
        if (args.Snapshot != null && args.Snapshot.ChildrenCount > 0)
        {
            foreach (var childSnapshot in args.Snapshot.Children)
            {
                if (childSnapshot.Key != "county" && childSnapshot.Key != "state" && childSnapshot.Key != "email" && childSnapshot.Key != "firstName" && childSnapshot.Key != "lastName" && childSnapshot.Key != "inspectorNumber")
                {
                    bool datafound = childSnapshot.Child("0/Signature").Exists;
                    if (datafound == false)
                    {
                        buses.Add("Bus No. " + childSnapshot.Child("0/BusNo").Value.ToString());
                        dictBuses.Add(childSnapshot.Key, childSnapshot.Child("0/BusNo").Value.ToString());

                    }
                }
            }

        }
        // The dropdown is rebuilt from the whole accumulated list on every event, not only from
        // the new entries.
        savedInspectionsDD.ClearOptions();
        savedInspectionsDD.AddOptions(buses);
    }

    public void LoadBusDataAndGo()
    {
        string busKey = String.Empty;
        SavedInspections.savedOutsideGreen = false;
        SavedInspections.savedInsideGreen = false;
        SavedInspections.savedEngineGreen = false;
        SavedInspections.savedLubeGreen = false;
        SavedInspections.savedRoadGreen = false;
        SavedInspections.savedUnderGreen = false;

        int index = savedInspectionsDD.value;
        string busOption = savedInspectionsDD.options[index].text;
        foreach (KeyValuePair<string, string> entry in dictBuses)
        {
            // The first eight characters are the "Bus No. " prefix, so "Bus No. 42" yields "42".
            // If several keys share that bus number, the last one enumerated wins, and if none
            // match, busKey stays empty.
            string busNo = busOption.Substring(8, busOption.Length - 8);
            if (entry.Value == busNo)
            {
                busKey = entry.Key;
            }
        }
        
        // Old answers are cleared before the listener is attached, so handleBusInfo fills an empty
        // dictionary.
        MainHandler.inspectionData.Clear();
        busReference =
         FirebaseDatabase.DefaultInstance.GetReference("Inspectors/Inspector/" + MainHandler.clientID + "/Inspections/" + busKey);
        busReference.ChildAdded += handleBusInfo;
        MainHandler.savedKey = busKey;
    }

  

    void handleBusInfo(object sender, ChildChangedEventArgs args)
    {

        if (args.DatabaseError != null)
        {
            Debug.LogError(args.DatabaseError.Message);
            return;
        }
        // The inspection is child "0" of the bus node, the one MainHandler writes back to.
        if (args.Snapshot != null && args.Snapshot.Key != "0") return;
        if (args.Snapshot != null && args.Snapshot.ChildrenCount > 0)
        {
            foreach (var childSnapshot in args.Snapshot.Children)
            {
                // Every answer under child "0" is copied into MainHandler.inspectionData under its
                // own key, alongside the flag and item handling below.
                MainHandler.inspectionData.Add(childSnapshot.Key, childSnapshot.Child("/").Value.ToString());

                string headingKey = childSnapshot.Key;
                string response = childSnapshot.Child("/").Value.ToString();
                // Each marker is matched as a substring, so any key that contains it sets that
                // section's flag.
                if (headingKey.Contains("A_Inside_Bus 21") == true)
                {
                    savedInsideGreen = true;
                }
                if (headingKey.Contains("B_OutSide_Bus 5") == true)
                {
                    savedOutsideGreen = true;
                }
                if (headingKey.Contains("C_Engine_Comparment 8") == true)
                {
                    savedEngineGreen = true;
                }
                if (headingKey.Contains("D_Underneath_Bus 13") == true)
                {
                    savedUnderGreen = true;
                }
                if (headingKey.Contains("E_Lub_Maintenance 11") == true)
                {
                    savedLubeGreen = true;
                }
                if (headingKey.Contains("F_Road_Test 3") == true)
                {
                    savedRoadGreen = true;
                }
                // Keys containing "Items" carry a list of selected items. The key is split at its
                // first space into a heading and the next two characters, so "A_Inside_Bus 3
                // Items" gives "A_Inside_Bus" and "3" after trimming; such a key therefore needs a
                // space with at least two characters after it.
                if (childSnapshot.Key.Contains("Items") == true)
                {
                    // A comma-separated response such as "mirror, seat" is saved as two trimmed
                    // items, while a response without commas is saved as it stands.
                    if (response.Contains(","))
                    {
                        string[] individualItemChildren = response.Split(',');
                        foreach (var item in individualItemChildren)
                        {
                            qData.saveIndividualItem(headingKey.Substring(0, headingKey.IndexOf(" ")), headingKey.Substring(headingKey.IndexOf(" ") + 1, 2).Trim(), item.Trim());
                        }
                    }
                    else
                    {
                        qData.saveIndividualItem(headingKey.Substring(0, headingKey.IndexOf(" ")), headingKey.Substring(headingKey.IndexOf(" ") + 1, 2).Trim(), response);
                    }

                }
            }

        }
        // The scene change runs inside the callback for child "0", after all of its answers have
        // been stored.
        MainHandler.savedInspection = true;
        SceneManager.LoadScene("BusAR-4-BusInspection", LoadSceneMode.Single);
    }

    public void DebugLog(String s)
    {
        Debug.Log(s);
    }


    // Update is called once per frame
    void Update()
    {
    }
}
