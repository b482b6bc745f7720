/*
 * Runs a bus inspection form in Unity. The user enters bus details, answers numbered questions in
 * each category with four toggles and a comment, attaches photos or video, enters tire readings
 * and submits with a signature. All values collect in the static inspectionData dictionary, with
 * keys such as "A_Inside_Bus 3" and "A_Inside_Bus 3 Comments". Next and Back each end in saveData,
 * which writes the whole dictionary to the Firebase Realtime Database under the inspector's
 * clientID and an inspection key. SelectBus must succeed before the question screens work, because
 * it registers the swipe gestures and, for a new inspection, creates the push key that later
 * writes use. A screen is shown by setting its canvas sortingOrder to 1 and the other canvases to
 * -1.
 */
using Firebase;
using Firebase.Database;
using Firebase.Extensions;
using Firebase.Storage;
using Firebase.Unity.Editor;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Keeps all form state in fields assigned in the Unity Inspector. The static fields clientID,
/// savedInspection, savedKey and inspectionData are shared by every instance, and Start reads them
/// to decide whether to restore an earlier inspection or begin a blank one.
/// </summary>
public class MainHandler : Singleton<MainHandler>
{

    [Range(0, 7)]
    public int questionCount = 139;
    /// <summary>
    /// One-based number of the current question within mainCat. Next and Back move it up or down,
    /// and GotoCategory resets it to 1. It forms part of every answer key and uploaded file name,
    /// so its value when an answer or upload is stored decides where that data lands.
    /// </summary>
    public int qNum = 1;
    /// <summary>
    /// Path segment placed after "Inspectors/Inspector/" in every database write, and the folder
    /// prefix of every uploaded storage file.
    /// </summary>
    public static string clientID = String.Empty;
    /// <summary>
    /// When true, Start refills the inputs from inspectionData, SelectBus overwrites the bus fields
    /// instead of adding them, and every write goes to savedKey rather than to a new push key.
    /// </summary>
    public static bool savedInspection = false;
    /// <summary>
    /// Database key of a resumed inspection. It is used in place of saveKey only when
    /// savedInspection is true.
    /// </summary>
    public static string savedKey = String.Empty;
    /// <summary>
    /// Push key that SelectBus creates for a new inspection. saveData and ContinueWithSubmission
    /// write to "&lt;saveKey&gt;/0" while savedInspection is false, so it stays empty until
    /// SelectBus succeeds.
    /// </summary>
    private string saveKey = String.Empty;
    /// <summary>
    /// Member names are used verbatim through ToString in question lookups, inspectionData keys,
    /// file names and the heading, where underscores become spaces. For example, F_Road_Test
    /// question 2 gives the key "F_Road_Test 2" and the heading "F Road Test". Renaming a member
    /// therefore changes the stored keys. Tires has no question flow; LoadSubMenu shows TiresCanvas
    /// for it instead.
    /// </summary>
    public enum MainCategories { A_Inside_Bus, B_OutSide_Bus, C_Engine_Comparment, D_Underneath_Bus, E_Lub_Maintenance, F_Road_Test, Tires }
    public MainCategories mainCat;

    /// <summary>
    /// One flat map holds bus details, answers, comments, media URLs, item lists, item problems,
    /// tire readings and the signature URL. Each database write sends it whole through
    /// UpdateChildrenAsync, so any key added here is written on the next save.
    /// </summary>
    public static Dictionary<string, object> inspectionData = new Dictionary<string, object>();
    /// <summary>
    /// Maps "category qNum:item:" to a comma-joined list of problem names. AddItemProblems fills
    /// it, RemoveItemProblems empties entries, and saveData folds it into "&lt;category qNum&gt;:
    /// Item Problems" entries of inspectionData.
    /// </summary>
    public Dictionary<string, object> itemProblems = new Dictionary<string, object>();
    public Dictionary<string, object> uploadedContent = new Dictionary<string, object>();

    /// <summary>
    /// Whichever canvas has sortingOrder 1 is the visible screen. Every navigation method sets the
    /// full set of canvases again so that no two screens are raised at the same time.
    /// </summary>
    public Canvas MainMenuCanvas;
    public Canvas SelectBusMenuCanvas;
    public Canvas ConfirmationCanvas;
    public Canvas ThankYouCanvas;
    public Canvas CommentsCanvas;
    public Canvas TiresCanvas;
    public Canvas InsideBus;
    public Canvas DoneCanvas;
    public GameObject ManualCanvas;
    public GameObject itemPopUp;
    public TMP_Text TMP_itemText;

    /// <summary>
    /// Its value list holds the selected option numbers, which AddItemProblems turns into problem
    /// names through itemLookUp.
    /// </summary>
    public Occult.UI.MultiSelectDropdown multiDropdown;
    /// <summary>
    /// Accumulates the joined problem names inside AddItemProblems. The local variables named temp
    /// in other methods hide this field.
    /// </summary>
    private string temp = string.Empty;
    /// <summary>
    /// Shown for the duration of UploadToFirebaseStorage and hidden when it finishes or fails.
    /// </summary>
    public GameObject uploadWait;
    public GameObject spinner;
    /// <summary>
    /// Shown by popUpOnePhoto and hidden three seconds later by Waitfor3Sec.
    /// </summary>
    public GameObject onePhotoPopUp;
    public TMP_Text onePhotoText;

    /// <summary>
    /// Displays the question text that follows the first colon of the string returned by
    /// GetQuestion.
    /// </summary>
    public TMP_Text Question_TMP_text;
    public Text Heading;
    public Text questionNumber;
    public Text storageResult;
    /// <summary>
    /// Update recolours this button once every submission condition holds.
    /// </summary>
    public Button SubmitButton;
    public Button TEST;
    public GameObject TopNav;
    public GameObject InfoBar;
    public GameObject SubmitBusBar;
    public GameObject ManualButton;
    /// <summary>
    /// While true, the four swipe callbacks return without acting. ManualPop flips it each time it
    /// is called.
    /// </summary>
    private bool showManual = false;
    private bool firstSave = false;

    /// <summary>
    /// SelectBus requires the first nine fields to be non-empty. Comments holds the comment for the
    /// current question and is stored alongside its answer.
    /// </summary>
    public InputField BusNumber, Mileage, RONumber, ChassisBody, Body, Capacity, ModelYear, ShopLocation, TagNumber, Comments;
    /// <summary>
    /// Each marker pairs with one of the nine required inputs above. SelectBus shows or hides each
    /// marker on every call.
    /// </summary>
    public GameObject BusError, MileageError, ROError, ChassisError, BodyError, CapacityError, ModelYearError, ShopError, TagError;
    /// <summary>
    /// SelectBus copies the bus number into SelectedBusTextBox, and the upload methods take the bus
    /// number from there for file names.
    /// </summary>
    public Text SelectedBusTextBox, SelectedBusTextBoxConfirmation, DateTextBox, TransactionStatus;
    public InputField InspectorNameInput;
    public GameObject MainMenuButton;
    //Question Toggles
    public ToggleGroup theToggleGroup;
    /// <summary>
    /// AddInspectionData stores the GameObject name of the active toggle. GetInspectionData maps
    /// "/", "X", "O" and "NA" back to tgOK, tgNR, tgOS and tgNA, so a stored answer restores only
    /// when the toggle objects carry exactly those names.
    /// </summary>
    public Toggle tgOK, tgNR, tgOS, tgNA;
    //QuestionsData
    private string value;
    //Tires Inputs
    public InputField RF_Tread, RF_Pressure, LF_Tread, LF_Pressure, RRO_Tread, RRO_Pressure, RRI_Tread, RRI_Pressure, LRI_Tread, LRI_Pressure, LRO_Tread, LRO_Pressure, Tire_Comments;
    //Category buttons
    public Button InsideButt, OutsideButt, EngineButt, UnderButt, LubeButt, RoadButt, TiresButt;
    //Photo taken to right category
    private bool photoTakenInside = false, photoTakenOutside = false, photoTakeEngine = false, photoTakeUnder = false, photoTakeLube = false, photoTakeRoad = false, photoTakeTires = false;

    /// <summary>
    /// Shows upload or transaction errors, and the message set when the first transaction
    /// completes.
    /// </summary>
    public Text result;
    /// <summary>
    /// Update sets this once every required answer and tire reading is present, and SubmitToConfirm
    /// and SubmitBustoDatabase do nothing until it is true. This class only ever sets it to true.
    /// </summary>
    private bool ReadyToSubmit = false;
    private const int kMaxLogSize = 16382;
    protected string firebaseStorageLocation;
    protected string MyStorageBucket = "gs://your-project-id.appspot.com";
    protected string fileContents;
    protected FirebaseStorage storage;
    /// <summary>
    /// Start replaces the Inspector value with the component found on the "TextMeshPro Text"
    /// object. AddItemProblems uses its item as the selected item, and its individualItems list is
    /// cleared after each question change.
    /// </summary>
    public TMP_TextSelector_C textSelector;
    /// <summary>
    /// Question source. GetQuestion(category, number) returns a string whose text before the first
    /// colon is dropped for display, and the code treats the result "Key not found." as the end of
    /// a category.
    /// </summary>
    private QuestionsData qData;
    /// <summary>
    /// Holds the result of the Firebase dependency check, starting at UnavailableOther until that
    /// check completes.
    /// </summary>
    DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;
    /// <summary>
    /// Holds the local file path of the signature image, which SubmitBustoDatabase passes to
    /// UploadSignature.
    /// </summary>
    public Text signaturePath;
    /// <summary>
    /// UploadSignature sets this after a success or a fault, and ContinueWithSubmission waits on it
    /// before writing the tire readings.
    /// </summary>
    private bool sigCompleted = false;

    /// <summary>
    /// Hides every bar and popup and raises only the bus selection canvas. It shows the first
    /// question of mainCat and starts the Firebase dependency check. It then either copies a saved
    /// inspection back into the inputs or blanks them for a new one.
    /// </summary>
    void Start()
    {
        if (qData == null)
        {
            qData = new QuestionsData();
        }
        // If no object has this exact name, GameObject.Find returns null and this line throws, so
        // renaming that scene object breaks Start.
        textSelector = GameObject.Find("TextMeshPro Text").GetComponent<TMP_TextSelector_C>();
        // Each subscription here is removed in OnDestroy. Without that, the static events would
        // keep calling into a destroyed component.
        CameraShotEventListener.onImageSaved += OnImageSaved;
        CameraShotEventListener.onImageLoad += OnImageLoad;
        CameraShotEventListener.onVideoSaved += OnVideoSaved;
        CameraShotEventListener.onError += OnError;
        CameraShotEventListener.onCancel += OnCancel;
        TopNav.SetActive(false);
        InfoBar.SetActive(false);
        SubmitBusBar.SetActive(false);
        itemPopUp.SetActive(false);
        uploadWait.SetActive(false);
        onePhotoPopUp.SetActive(false);
        ManualButton.SetActive(false);
        SelectBusMenuCanvas.sortingOrder = 1;
        InsideBus.sortingOrder = -1;
        ConfirmationCanvas.sortingOrder = -1;
        ThankYouCanvas.sortingOrder = -1;
        CommentsCanvas.sortingOrder = -1;
        DoneCanvas.sortingOrder = -1;
        TiresCanvas.sortingOrder = -1;
        BusError.SetActive(false);
        MileageError.SetActive(false);
        ROError.SetActive(false);
        BodyError.SetActive(false);
        ChassisError.SetActive(false);
        CapacityError.SetActive(false);
        ModelYearError.SetActive(false);
        ShopError.SetActive(false);
        TagError.SetActive(false);
        // Uses the same MM/dd/yyyy format that SelectBus stores under "Date".
        DateTextBox.text = System.DateTime.Now.ToString("MM/dd/yyyy");
        Heading.text = mainCat.ToString().Replace("_", " ");
        string temp = qData.GetQuestion(mainCat.ToString(), qNum.ToString());
        // For example, "3:Check mirrors" displays as "Check mirrors". If there is no colon,
        // IndexOf returns -1 and Substring(0) keeps the whole string.
        Question_TMP_text.text = temp.Substring(temp.IndexOf(":") + 1);
        questionNumber.text = qNum.ToString() + ".";
        // Start does not wait on this check, so the code below can run before InitializeFirebase
        // does.
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
        {
            dependencyStatus = task.Result;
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
        // Copies only the bus and tire fields back into the inputs. Answers, comments and media
        // stay in inspectionData and are read one question at a time by GetInspectionData.
        if (savedInspection)
        {
            foreach (KeyValuePair<string, object> dic in inspectionData)
            {
                if (dic.Key == "BusNo")
                    BusNumber.text = dic.Value.ToString();
                else if (dic.Key == "Mileage")
                    Mileage.text = dic.Value.ToString();
                else if (dic.Key == "RONumber")
                    RONumber.text = dic.Value.ToString();
                else if (dic.Key == "Body")
                    Body.text = dic.Value.ToString();
                else if (dic.Key == "Capacity")
                    Capacity.text = dic.Value.ToString();
                else if (dic.Key == "Chassis")
                    ChassisBody.text = dic.Value.ToString();
                else if (dic.Key == "ModelYear")
                    ModelYear.text = dic.Value.ToString();
                else if (dic.Key == "ShopLocation")
                    ShopLocation.text = dic.Value.ToString();
                else if (dic.Key == "TagNo")
                    TagNumber.text = dic.Value.ToString();
                else if (dic.Key == "inspectorName")
                    InspectorNameInput.text = dic.Value.ToString();
                else if (dic.Key == "lf_pressure")
                    LF_Pressure.text = dic.Value.ToString();
                else if (dic.Key == "lf_tread")
                    LF_Tread.text = dic.Value.ToString();
                else if (dic.Key == "rf_pressure")
                    RF_Pressure.text = dic.Value.ToString();
                else if (dic.Key == "rf_tread")
                    RF_Tread.text = dic.Value.ToString();
                else if (dic.Key == "lri_pressure")
                    LRI_Pressure.text = dic.Value.ToString();
                else if (dic.Key == "lri_tread")
                    LRI_Tread.text = dic.Value.ToString();
                else if (dic.Key == "lro_pressure")
                    LRO_Pressure.text = dic.Value.ToString();
                else if (dic.Key == "lro_tread")
                    LRO_Tread.text = dic.Value.ToString();
                else if (dic.Key == "rri_pressure")
                    RRI_Pressure.text = dic.Value.ToString();
                else if (dic.Key == "rri_tread")
                    RRI_Tread.text = dic.Value.ToString();
                else if (dic.Key == "rro_pressure")
                    RRO_Pressure.text = dic.Value.ToString();
                else if (dic.Key == "rro_tread")
                    RRO_Tread.text = dic.Value.ToString();
                else if (dic.Key == "tire_Comments")
                    Tire_Comments.text = dic.Value.ToString();
            }


            // Sets the toggles and comment for question 1 of A_Inside_Bus from the restored data.
            GetInspectionData("A_Inside_Bus", "1", theToggleGroup);
        }
        else
        {
            // Blanks the bus and tire inputs for a new inspection. InspectorNameInput and Comments
            // keep whatever they already hold.
            BusNumber.text = string.Empty;
            Mileage.text = string.Empty;
            RONumber.text = string.Empty;
            Body.text = string.Empty;
            Capacity.text = string.Empty;
            ChassisBody.text = string.Empty;
            ModelYear.text = string.Empty;
            ShopLocation.text = string.Empty;
            TagNumber.text = string.Empty;
            LF_Pressure.text = string.Empty;
            LF_Tread.text = string.Empty;
            RF_Pressure.text = string.Empty;
            RF_Tread.text = string.Empty;
            LRI_Pressure.text = string.Empty;
            LRI_Tread.text = string.Empty;
            LRO_Pressure.text = string.Empty;
            LRO_Tread.text = string.Empty;
            RRI_Pressure.text = string.Empty;
            RRI_Tread.text = string.Empty;
            RRO_Pressure.text = string.Empty;
            RRO_Tread.text = string.Empty;
            Tire_Comments.text = string.Empty;
        }
    }

    /// <summary>
    /// Sets the editor database URL to a fixed address first, then replaces it with the app
    /// options' DatabaseUrl whenever that option is not null.
    /// </summary>
    private void InitializeFirebase()
    {
        FirebaseApp app = FirebaseApp.DefaultInstance;
        app.SetEditorDatabaseUrl("https://your-project-id.firebaseio.com/");
        if (app.Options.DatabaseUrl != null)
        {
            app.SetEditorDatabaseUrl(app.Options.DatabaseUrl);
        }
    }

    /// <summary>
    /// Uploads the signature file at path to the bucket root under filename and records its
    /// download URL under "Signature", replacing any earlier URL. The WaitUntil checks the task
    /// once per frame, so the main thread keeps running during the upload.
    /// </summary>
    IEnumerator UploadSignature(string path, string filename)
    {
        FirebaseStorage storage = FirebaseStorage.DefaultInstance;
        StorageReference storage_ref = storage.GetReferenceFromUrl("gs://your-project-id.appspot.com");
        StorageReference image_ref = storage_ref.Child(filename);
        var task = image_ref.PutFileAsync(path);
        yield return new WaitUntil(() => task.IsCompleted);
        if (task.IsFaulted)
        {
            DebugLog(task.Exception.ToString());
            sigCompleted = true;
            throw task.Exception;
        }
        // task.Result is read only after the faulted case has left the method, so the download URL
        // here comes from a successful upload.
        DebugLog("Finished uploading... Download Url: " + task.Result.DownloadUrl.ToString());
        DebugLog("Press the Download button to download text from Cloud Storage");
        string key = "Signature";
        if (inspectionData.ContainsKey(key))
        {
            inspectionData[key] = task.Result.DownloadUrl.ToString();
        }
        else
        {
            inspectionData.Add(key, task.Result.DownloadUrl.ToString());
        }
        sigCompleted = true;
    }

    /// <summary>
    /// Builds a storage file name from clientID, bus number, category, question number and the
    /// current time, then uploads the local file. It appends the download URL to the current
    /// question's "Content" entry and marks the current category as having media, which Next
    /// requires before a category can finish.
    /// </summary>
    IEnumerator UploadToFirebaseStorage(string path, string filetype)
    {
        string file_name = string.Empty;
        uploadWait.SetActive(true);

        FirebaseStorage storage = FirebaseStorage.DefaultInstance;
        StorageReference storage_ref = storage.GetReferenceFromUrl("gs://your-project-id.appspot.com");
        if (filetype == "image")
        {
            // For example, clientID "c1", bus "42", category A_Inside_Bus and question 3 give
            // "c1/42_A_Inside_Bus_3_<time>.jpg". Slashes in the culture-formatted time are
            // replaced with dashes so that the date does not add folder levels.
            file_name = clientID + "/" + SelectedBusTextBox.text + "_" + mainCat.ToString() + "_" + qNum.ToString() + "_" + System.DateTime.Now.ToString().Replace("/", "-") + ".jpg";
        }
        else if (filetype == "video")
        {
            file_name = clientID + "/" + SelectedBusTextBox.text + "_" + mainCat.ToString() + "_" + qNum.ToString() + "_" + System.DateTime.Now.ToString().Replace("/", "-") + ".mov";
        }
        else if (filetype == "signature")
        {
            file_name = clientID + "/" + SelectedBusTextBox.text + "_" + System.DateTime.Now.ToString().Replace("/", "-") + "signature.jpg";
        }

        StorageReference image_ref = storage_ref.Child(file_name);
        var task = image_ref.PutFileAsync(path);
        // Polls once per frame until the upload task ends. The user can keep using the screen
        // while the overlay is shown.
        yield return new WaitUntil(() => task.IsCompleted);
        if (task.IsFaulted)
        {
            // On a failed upload the overlay is hidden and the exception text appears in result.
            // No Content URL is stored, and the category's photo flag keeps its value.
            uploadWait.SetActive(false);
            result.text = task.Exception.ToString();
            DebugLog(task.Exception.ToString());
            throw task.Exception;
        }
        DebugLog("Finished uploading... Download Url: " + task.Result.DownloadUrl.ToString());
        DebugLog("Press the Download button to download text from Cloud Storage");
        // The key is built from mainCat and qNum as they stand once the upload has finished. A
        // second upload for the same question is appended after ", ", so two photos on
        // A_Inside_Bus 3 give "url1, url2" under "A_Inside_Bus 3 Content".
        string key = mainCat.ToString() + " " + qNum.ToString() + " Content";
        if (inspectionData.ContainsKey(key))
        {
            inspectionData[key] = inspectionData[key] + ", " + task.Result.DownloadUrl.ToString();
        }
        else
        {
            inspectionData.Add(key, task.Result.DownloadUrl.ToString());
        }
        // Sets the media flag that Next checks at the end of a category. Tires has no case here,
        // so an upload while Tires is mainCat sets no flag.
        switch (mainCat)
        {
            case MainCategories.A_Inside_Bus:
                photoTakenInside = true;
                break;
            case MainCategories.B_OutSide_Bus:
                photoTakenOutside = true;
                break;
            case MainCategories.C_Engine_Comparment:
                photoTakeEngine = true;
                break;
            case MainCategories.D_Underneath_Bus:
                photoTakeUnder = true;
                break;
            case MainCategories.E_Lub_Maintenance:
                photoTakeLube = true;
                break;
            case MainCategories.F_Road_Test:
                photoTakeRoad = true;
                break;
        }
        uploadWait.SetActive(false);
    }

    /// <summary>
    /// Uploads each captured photo through the shared upload coroutine as an image. The orientation
    /// argument is not used.
    /// </summary>
    void OnImageSaved(string path, CameraShot.ImageOrientation orientation)
    {
        StartCoroutine(UploadToFirebaseStorage(path, "image"));
    }

    /// <summary>
    /// Treats the image-load event the same way as a saved image, so the file is uploaded as a
    /// .jpg.
    /// </summary>
    void OnImageLoad(string path, Texture2D tex, CameraShot.ImageOrientation orientation)
    {
        // Load Callback
        StartCoroutine(UploadToFirebaseStorage(path, "image"));
    }

    /// <summary>
    /// Uploads captured video under a .mov name, using the same key and flag logic as photos.
    /// </summary>
    void OnVideoSaved(string path)
    {
        StartCoroutine(UploadToFirebaseStorage(path, "video"));
    }

    /// <summary>
    /// Shows the camera error text in storageResult. No upload is started.
    /// </summary>
    void OnError(string errorMsg)
    {
        storageResult.text = "Error:" + errorMsg;
    }

    /// <summary>
    /// Empty handler, so a cancelled capture leaves the form unchanged.
    /// </summary>
    void OnCancel()
    {
    }

    /// <summary>
    /// Removes the five handlers that Start added to the static CameraShotEventListener events.
    /// </summary>
    void OnDestroy()
    {
        CameraShotEventListener.onImageSaved -= OnImageSaved;
        CameraShotEventListener.onImageLoad -= OnImageLoad;
        CameraShotEventListener.onVideoSaved -= OnVideoSaved;
        CameraShotEventListener.onError -= OnError;
        CameraShotEventListener.onCancel -= OnCancel;
    }

    public void LoadScene(string scene)
    {
        SceneManager.LoadScene(scene);
    }

    /// <summary>
    /// Runs every frame. It checks for an answer to one fixed question number in each of the six
    /// question categories and for all twelve tread and pressure inputs. Tire_Comments is not
    /// required. Once every condition holds, it colours the submit button and enables submission.
    /// Later frames repeat the same assignments.
    /// </summary>
    void Update()
    {
        if (inspectionData.ContainsKey("A_Inside_Bus 21") &&
            inspectionData.ContainsKey("B_OutSide_Bus 5") &&
            inspectionData.ContainsKey("C_Engine_Comparment 8") &&
            inspectionData.ContainsKey("D_Underneath_Bus 13") &&
            inspectionData.ContainsKey("E_Lub_Maintenance 11") &&
            inspectionData.ContainsKey("F_Road_Test 3") &&
            RF_Tread.text != string.Empty &&
            RF_Pressure.text != string.Empty &&
            LF_Tread.text != string.Empty &&
            LF_Pressure.text != string.Empty &&
            RRO_Tread.text != string.Empty &&
            RRO_Pressure.text != string.Empty &&
            LRO_Tread.text != string.Empty &&
            LRO_Pressure.text != string.Empty &&
            LRI_Tread.text != string.Empty &&
            LRI_Pressure.text != string.Empty &&
            RRI_Tread.text != string.Empty &&
            RRI_Pressure.text != string.Empty)
        {
            ColorBlock cb = SubmitButton.colors;
            cb.normalColor = new Color(0, 255, 0);
            cb.highlightedColor = new Color(0, 255, 0);
            cb.pressedColor = new Color(0, 255, 0);
            SubmitButton.colors = cb;
            ReadyToSubmit = true;
        }
    }

    /// <summary>
    /// SelectBus registers this for left swipes. It opens the camera for a photo unless the manual
    /// is showing.
    /// </summary>
    public void CallbackSwipeLeft()
    {
        if (!showManual)
            CameraShot.AndroidCameraShot.LaunchCameraForImageCapture(false, 1, 1);
    }

    /// <summary>
    /// Right-swipe handler that opens video capture unless the manual is showing.
    /// </summary>
    void CallbackSwipeRight()
    {
        if (!showManual)
            CameraShot.AndroidCameraShot.LaunchCameraForVideoCapture(0);
    }

    /// <summary>
    /// Up-swipe handler that shows the question canvas and the navigation bars.
    /// </summary>
    void CallbackSwipeUp()
    {
        if (!showManual)
        {
            SelectBusMenuCanvas.sortingOrder = -1;
            InsideBus.sortingOrder = 1;
            ConfirmationCanvas.sortingOrder = -1;
            ThankYouCanvas.sortingOrder = -1;
            CommentsCanvas.sortingOrder = -1;
            TopNav.SetActive(true);
            InfoBar.SetActive(true);
            ManualButton.SetActive(true);
            SubmitBusBar.SetActive(true);
        }
    }

    /// <summary>
    /// Down-swipe handler that raises the comments canvas and shows the navigation bars.
    /// </summary>
    void CallbackSwipeDown()
    {
        if (!showManual)
        {
            SelectBusMenuCanvas.sortingOrder = -1;
            InsideBus.sortingOrder = -1;
            ConfirmationCanvas.sortingOrder = -1;
            ThankYouCanvas.sortingOrder = -1;
            CommentsCanvas.sortingOrder = 1;
            TopNav.SetActive(true);
            InfoBar.SetActive(true);
            ManualButton.SetActive(true);
            SubmitBusBar.SetActive(true);
        }
    }

    /// <summary>
    /// Sends a fixed image from the project's data folder through the normal photo path. It is
    /// stored under the current category and question and sets that category's photo flag.
    /// </summary>
    public void TestUpload()
    {
        StartCoroutine(UploadToFirebaseStorage(Application.dataPath + "/images/Upload.png", "image"));
    }
    /// <summary>
    /// Logs the time before and after a three-second wait in scaled game time, then hides the photo
    /// reminder. If popUpOnePhoto runs several times, the first wait to finish hides the popup.
    /// </summary>
    private IEnumerator Waitfor3Sec()
    {
        print(Time.time);
        yield return new WaitForSeconds(3);
        print(Time.time);
        onePhotoPopUp.SetActive(false);
    }
    #region Category Questions
    /// <summary>
    /// Raises DoneCanvas and clears the answer toggles. SelectBusMenuCanvas keeps its sortingOrder.
    /// </summary>
    private void activateDoneCanvas()
    {
        ConfirmationCanvas.sortingOrder = -1;
        InsideBus.sortingOrder = -1;
        CommentsCanvas.sortingOrder = -1;
        ThankYouCanvas.sortingOrder = -1;
        DoneCanvas.sortingOrder = 1;
        TiresCanvas.sortingOrder = -1;
        ResetToggle(theToggleGroup);
    }
    /// <summary>
    /// Names the current category in the reminder, with underscores shown as spaces, and starts its
    /// three-second timer.
    /// </summary>
    private void popUpOnePhoto()
    {
        onePhotoText.text = "Please take a least one photo in the category: " + mainCat.ToString().Replace("_", " ");
        onePhotoPopUp.SetActive(true);
        StartCoroutine(Waitfor3Sec());
    }
    /// <summary>
    /// InfoBar takes the old value of showManual before the flip. Opening the manual hides InfoBar,
    /// and closing it shows InfoBar again.
    /// </summary>
    public void ManualPop()
    {
        InfoBar.SetActive(showManual);
        showManual = !showManual;
        ManualCanvas.SetActive(showManual);
    }
    /// <summary>
    /// Stores the current answer and moves to the next question, but only when a toggle is on. When
    /// GetQuestion reports no next question, the category either stays on its last question and
    /// shows the photo reminder, or ends on DoneCanvas if it has media. saveData runs on every
    /// call, even when nothing was stored.
    /// </summary>
    public void Next()
    {
        if (CheckActiveToggle(theToggleGroup))
        {
            AddInspectionData(mainCat.ToString(), qNum.ToString(), theToggleGroup);
            qNum += 1;
            string temp = qData.GetQuestion(mainCat.ToString(), qNum.ToString());
            // The code treats this exact result string as "no question with this number", which
            // marks the end of the category.
            if (temp == "Key not found.")
            {
                if ((!photoTakenInside && mainCat == MainCategories.A_Inside_Bus) ||
                    (!photoTakenOutside && mainCat == MainCategories.B_OutSide_Bus) ||
                    (!photoTakeEngine && mainCat == MainCategories.C_Engine_Comparment) ||
                    (!photoTakeUnder && mainCat == MainCategories.D_Underneath_Bus) ||
                    (!photoTakeLube && mainCat == MainCategories.E_Lub_Maintenance) ||
                    (!photoTakeRoad && mainCat == MainCategories.F_Road_Test))
                {
                    // Undoes the increment so qNum stays on the last real question. For example,
                    // if a category has 5 questions, qNum goes 5 to 6, the lookup fails, there is
                    // no photo, and qNum returns to 5.
                    qNum -= 1;
                    popUpOnePhoto();
                }
                else
                {
                    // Greens the button of every category whose photo flag is set, not only the
                    // current one. The Tires button is not coloured here.
                    activateDoneCanvas();
                    if (photoTakenInside)
                    {
                        ColorBlock cb = InsideButt.colors;
                        cb.normalColor = new Color(0.3f, .7f, 0);
                        InsideButt.colors = cb;
                    }
                    if (photoTakenOutside)
                    {
                        ColorBlock cb = OutsideButt.colors;
                        cb.normalColor = new Color(0.3f, .7f, 0);
                        OutsideButt.colors = cb;
                    }
                    if (photoTakeEngine)
                    {
                        ColorBlock cb = EngineButt.colors;
                        cb.normalColor = new Color(0.3f, .7f, 0);
                        EngineButt.colors = cb;
                    }
                    if (photoTakeLube)
                    {
                        ColorBlock cb = LubeButt.colors;
                        cb.normalColor = new Color(0.3f, .7f, 0);
                        LubeButt.colors = cb;
                    }
                    if (photoTakeRoad)
                    {
                        ColorBlock cb = RoadButt.colors;
                        cb.normalColor = new Color(0.3f, .7f, 0);
                        RoadButt.colors = cb;
                    }
                    if (photoTakeUnder)
                    {
                        ColorBlock cb = UnderButt.colors;
                        cb.normalColor = new Color(0.3f, .7f, 0);
                        UnderButt.colors = cb;
                    }
                }
            }
            else
            {
                // Clears the toggles and comment before GetInspectionData runs, so a question that
                // was never answered shows blank and an answered one shows its stored values.
                ResetToggle(theToggleGroup);
                Comments.text = string.Empty;
                temp = qData.GetQuestion(mainCat.ToString(), qNum.ToString());
                Question_TMP_text.text = temp.Substring(temp.IndexOf(":") + 1);
                questionNumber.text = qNum.ToString() + ".";
                GetInspectionData(mainCat.ToString(), qNum.ToString(), theToggleGroup);
            }
            // Clears the text selector's chosen items on each step, so selections do not carry
            // over to the next question.
            textSelector.individualItems.Clear();
        }
        saveData();
    }

    /// <summary>
    /// Stores the current answer if a toggle is on, then moves back one question. On question 1,
    /// qNum becomes 0, the lookup fails and qNum returns to 1 without redrawing, so the screen
    /// stays as it was.
    /// </summary>
    public void Back()
    {
        AddInspectionData(mainCat.ToString(), qNum.ToString(), theToggleGroup);
        qNum -= 1;
        string temp = qData.GetQuestion(mainCat.ToString(), qNum.ToString());
        if (temp == "Key not found.")
        {
            qNum = 1;
        }
        else
        {
            ResetToggle(theToggleGroup);
            Comments.text = string.Empty;
            temp = qData.GetQuestion(mainCat.ToString(), qNum.ToString());
            Question_TMP_text.text = temp.Substring(temp.IndexOf(":") + 1);
            questionNumber.text = qNum.ToString() + ".";
            GetInspectionData(mainCat.ToString(), qNum.ToString(), theToggleGroup);
        }
        textSelector.individualItems.Clear();
        saveData();
    }

    /// <summary>
    /// Restores a stored answer. It clears the toggles, turns on the one matching the stored symbol
    /// and fills the comment. The " Comments" key is read without a check, so a dictionary with the
    /// answer key but no comments key throws KeyNotFoundException. AddInspectionData writes the two
    /// keys together. Callers ignore the return value, which tells whether an answer was found.
    /// </summary>
    private bool GetInspectionData(string category, string questionNumber, ToggleGroup toggleGroup)
    {
        if (inspectionData.ContainsKey(category + " " + questionNumber))
        {
            ResetToggle(toggleGroup);
            if (inspectionData[category + " " + questionNumber].ToString() == "/")
            {
                tgOK.isOn = true;
            }
            else if (inspectionData[category + " " + questionNumber].ToString() == "X")
            {
                tgNR.isOn = true;
            }
            else if (inspectionData[category + " " + questionNumber].ToString() == "O")
            {
                tgOS.isOn = true;
            }
            else if (inspectionData[category + " " + questionNumber].ToString() == "NA")
            {
                tgNA.isOn = true;
            }
            Comments.text = inspectionData[category + " " + questionNumber + " Comments"].ToString();
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Writes the first active toggle's name and the current comment under the question's two keys,
    /// and returns that name. If no toggle is on, nothing is written and null is returned. Whether
    /// the answer key exists decides between overwriting and adding both keys.
    /// </summary>
    private string AddInspectionData(string category, string questionNumber, ToggleGroup toggleGroup)
    {
        IEnumerable<Toggle> anyToggle = toggleGroup.ActiveToggles();
        foreach (Toggle x in anyToggle)
        {
            if (inspectionData.ContainsKey(category + " " + questionNumber))
            {
                inspectionData[category + " " + questionNumber] = x.name;
                inspectionData[category + " " + questionNumber + " Comments"] = Comments.text;
            }
            else
            {
                inspectionData.Add(category + " " + questionNumber, x.name);
                inspectionData.Add(category + " " + questionNumber + " Comments", Comments.text);
            }
            return x.name;
        }
        return null;
    }

    /// <summary>
    /// Returns true as soon as the group reports any toggle that is on.
    /// </summary>
    private bool CheckActiveToggle(ToggleGroup toggleGroup)
    {
        IEnumerable<Toggle> anyToggle = toggleGroup.ActiveToggles();
        foreach (Toggle x in anyToggle)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Turns off each toggle the group reports as on.
    /// </summary>
    private void ResetToggle(ToggleGroup toggleGroup)
    {
        IEnumerable<Toggle> anyToggle = toggleGroup.ActiveToggles();
        foreach (Toggle x in anyToggle)
        {
            x.isOn = false;
        }
    }

    private string GetActiveToggleName(ToggleGroup toggleGroup)
    {
        IEnumerable<Toggle> anyToggle = toggleGroup.ActiveToggles();
        foreach (Toggle x in anyToggle)
        {
            return x.name;
        }
        return null;
    }

    #endregion Category Questions

    #region Button Functions
    /// <summary>
    /// Checks all nine required inputs on every call, so each missing field shows its marker at
    /// once. If none is missing, it opens the question screen, registers the four swipe handlers
    /// and saves the bus details. A new inspection gets a fresh database record; a resumed one has
    /// its bus details updated in place.
    /// </summary>
    public void SelectBus()
    {
        int errorCount = 0;
        if (BusNumber.text == string.Empty)
        {
            BusError.SetActive(true);
            errorCount += 1;
        }
        else
        {
            BusError.SetActive(false);
        }
        if (Mileage.text == string.Empty)
        {
            MileageError.SetActive(true);
            errorCount += 1;
        }
        else
        {
            MileageError.SetActive(false);
        }
        if (RONumber.text == string.Empty)
        {
            ROError.SetActive(true);
            errorCount += 1;
        }
        else
        {
            ROError.SetActive(false);
        }
        if (ChassisBody.text == string.Empty)
        {
            ChassisError.SetActive(true);
            errorCount += 1;
        }
        else
        {
            ChassisError.SetActive(false);
        }
        if (Body.text == string.Empty)
        {
            BodyError.SetActive(true);
            errorCount += 1;
        }
        else
        {
            BodyError.SetActive(false);
        }
        if (Capacity.text == string.Empty)
        {
            CapacityError.SetActive(true);
            errorCount += 1;
        }
        else
        {
            CapacityError.SetActive(false);
        }
        if (ModelYear.text == string.Empty)
        {
            ModelYearError.SetActive(true);
            errorCount += 1;
        }
        else
        {
            ModelYearError.SetActive(false);
        }
        if (ShopLocation.text == string.Empty)
        {
            ShopError.SetActive(true);
            errorCount += 1;
        }
        else
        {
            ShopError.SetActive(false);
        }
        if (TagNumber.text == string.Empty)
        {
            TagError.SetActive(true);
            errorCount += 1;
        }
        else
        {
            TagError.SetActive(false);
        }
        // For example, if Mileage and TagNumber are empty, errorCount is 2. Both markers show and
        // the screen stays on bus selection.
        if (errorCount == 0)
        {
            TopNav.SetActive(true);
            InfoBar.SetActive(true);
            ManualButton.SetActive(true);
            SubmitBusBar.SetActive(true);
            SelectedBusTextBox.text = BusNumber.text;
            SelectedBusTextBoxConfirmation.text = SelectedBusTextBox.text;
            SelectBusMenuCanvas.sortingOrder = -1;
            InsideBus.sortingOrder = 1;
            ConfirmationCanvas.sortingOrder = -1;
            TiresCanvas.sortingOrder = -1;

            SimpleGesture.On4AxisSwipeDown(CallbackSwipeDown);
            SimpleGesture.On4AxisSwipeUp(CallbackSwipeUp);
            SimpleGesture.On4AxisSwipeLeft(CallbackSwipeLeft);
            SimpleGesture.On4AxisSwipeRight(CallbackSwipeRight);
            // Dictionary.Add throws ArgumentException for a key that is already present. This
            // branch therefore expects an inspectionData without the bus keys, so it runs
            // successfully only once for a new inspection.
            if (!savedInspection)
            {
                inspectionData.Add("Date", System.DateTime.Now.ToString("MM/dd/yyyy"));
                inspectionData.Add("BusNo", BusNumber.text);
                inspectionData.Add("Capacity", Capacity.text);
                inspectionData.Add("Chassis", ChassisBody.text);
                inspectionData.Add("Body", Body.text);
                inspectionData.Add("Mileage", Mileage.text);
                inspectionData.Add("RONumber", RONumber.text);
                inspectionData.Add("ModelYear", ModelYear.text);
                inspectionData.Add("ShopLocation", ShopLocation.text);
                inspectionData.Add("TagNo", TagNumber.text);
                inspectionData.Add("inspectorName", InspectorNameInput.text);
                // Push creates a fresh child key under this inspector's Inspections node. saveKey
                // keeps that key for every later write of this inspection.
                DatabaseReference dbParentReference = FirebaseDatabase.DefaultInstance.GetReference("Inspectors/Inspector/" + clientID + "/Inspections/");
                DatabaseReference pushRef = dbParentReference.Push();
                saveKey = pushRef.Key;
                DebugLog("Running Transaction...");
                // The transaction appends inspectionData to the list at the new node. Because a
                // fresh node has no value, the list starts empty and the data becomes element 0,
                // which is why later writes target "<key>/0". The callback runs on the main
                // thread, so it can set UI text.
                pushRef.RunTransaction(AddInspectionTransaction).ContinueWithOnMainThread(task =>
                {
                    if (task.Exception != null)
                    {
                        DebugLog(task.Exception.ToString());
                        result.text = task.Exception.ToString();
                    }
                    else if (task.IsCompleted)
                    {
                        DebugLog("Transaction complete.");
                        result.text = "compelete";
                        firstSave = true;
                    }
                });
            }
            else
            {
                inspectionData["Date"] = System.DateTime.Now.ToString("MM/dd/yyyy");
                inspectionData["BusNo"] = BusNumber.text;
                inspectionData["Capacity"] = Capacity.text;
                inspectionData["Chassis"] = ChassisBody.text;
                inspectionData["Body"] = Body.text;
                inspectionData["Mileage"] = Mileage.text;
                inspectionData["RONumber"] = RONumber.text;
                inspectionData["ModelYear"] = ModelYear.text;
                inspectionData["ShopLocation"] = ShopLocation.text;
                inspectionData["TagNo"] = TagNumber.text;
                inspectionData["inspectorName"] = InspectorNameInput.text;
                // Writes the changed bus fields straight into element 0 of the saved inspection.
                // The returned task is not awaited.
                DatabaseReference updateinspections = FirebaseDatabase.DefaultInstance.GetReference("Inspectors/Inspector/" + clientID + "/Inspections/" + savedKey + "/0");
                var task = updateinspections.UpdateChildrenAsync(inspectionData);
                //Places the green colors on the buttons if the user went into the areas already.
                if (SavedInspections.savedInsideGreen == true)
                {
                    ColorBlock cb = InsideButt.colors;
                    cb.normalColor = new Color(0.3f, .7f, 0);
                    InsideButt.colors = cb;
                }
                if (SavedInspections.savedOutsideGreen == true)
                {
                    ColorBlock cb = OutsideButt.colors;
                    cb.normalColor = new Color(0.3f, .7f, 0);
                    OutsideButt.colors = cb;
                }
                if (SavedInspections.savedEngineGreen == true)
                {
                    ColorBlock cb = EngineButt.colors;
                    cb.normalColor = new Color(0.3f, .7f, 0);
                    EngineButt.colors = cb;
                }
                if (SavedInspections.savedLubeGreen == true)
                {
                    ColorBlock cb = LubeButt.colors;
                    cb.normalColor = new Color(0.3f, .7f, 0);
                    LubeButt.colors = cb;
                }
                if (SavedInspections.savedRoadGreen == true)
                {
                    ColorBlock cb = RoadButt.colors;
                    cb.normalColor = new Color(0.3f, .7f, 0);
                    RoadButt.colors = cb;
                }
                if (SavedInspections.savedUnderGreen == true)
                {
                    ColorBlock cb = UnderButt.colors;
                    cb.normalColor = new Color(0.3f, .7f, 0);
                    UnderButt.colors = cb;
                }
            }
        }
    }

    /// <summary>
    /// When submission is enabled, it shows the thank-you canvas and starts two coroutines. The
    /// signature upload records its URL, and ContinueWithSubmission waits for it through
    /// sigCompleted before writing the tire readings.
    /// </summary>
    public void SubmitBustoDatabase()
    {
        if (ReadyToSubmit)
        {
            TopNav.SetActive(false);
            InfoBar.SetActive(false);
            ManualButton.SetActive(false);
            SubmitBusBar.SetActive(false);
            ConfirmationCanvas.sortingOrder = -1;
            InsideBus.sortingOrder = -1;
            ThankYouCanvas.sortingOrder = 1;
            DoneCanvas.sortingOrder = -1;
            TiresCanvas.sortingOrder = -1;
            Debug.Log(signaturePath.text);
            // For example, clientID "c1" and bus "42" give "c1/42_<time>_signature.jpg", with the
            // time's slashes turned into dashes.
            string name = clientID + "/" + SelectedBusTextBox.text + "_" + System.DateTime.Now.ToString().Replace("/", "-") + "_signature.jpg";
            StartCoroutine(UploadSignature(signaturePath.text, name));
            StartCoroutine(ContinueWithSubmission());
        }
    }

    /// <summary>
    /// Updates inspectionData in three passes, then writes it to element 0 of the current
    /// inspection. The first pass groups the "key:item" strings of QuestionsData.individualItemsQD
    /// by key. The second empties "Items" keys that no longer appear in that list. The third turns
    /// itemProblems into "Item Problems" entries.
    /// </summary>
    private void saveData()
    {
        string joinedItems = string.Empty;
        string temp = string.Empty;
        // Each string must contain a colon, or Substring(0, -1) throws
        // ArgumentOutOfRangeException. For each entry, the inner loop collects every entry with
        // the same prefix, so ["K:Seat", "K:Window"] sets K to "Seat, Window". The same value is
        // rebuilt once for each entry sharing that key.
        foreach (string s in QuestionsData.individualItemsQD)
        {
            temp = s.Substring(0, s.IndexOf(":"));
            bool hasBeenUsed = false;
            foreach (string x in QuestionsData.individualItemsQD)
            {
                if (temp == x.Substring(0, x.IndexOf(":")))
                {
                    if (!hasBeenUsed)
                    {
                        joinedItems = x.Substring(x.IndexOf(":") + 1);
                        hasBeenUsed = true;
                    }
                    else
                    {
                        joinedItems = joinedItems + ", " + x.Substring(x.IndexOf(":") + 1);
                    }
                }
            }
            // An existing key is overwritten with the newly joined list. A new key is added only
            // when that list is not empty.
            if (inspectionData.ContainsKey(temp))
            {
                inspectionData[temp] = joinedItems;
            }
            else if (joinedItems != string.Empty)
            {
                inspectionData.Add(temp, joinedItems);
            }
        }
        // Copies the keys first so that values can be assigned inside the loop without enumerating
        // the dictionary's live key collection.
        List<string> tempitems = new List<string>(inspectionData.Keys);
        foreach (string item in tempitems)
        {
            bool ischecked = false;
            foreach (string s in QuestionsData.individualItemsQD)
            {
                temp = s.Substring(0, s.IndexOf(":"));
                if (item == temp)
                {
                    ischecked = true;
                }
            }
            if (!ischecked)
            {
                // A key containing "Items" with no matching list entry is set to an empty string
                // rather than removed, so the next write stores the empty value in the database.
                if (item.Contains("Items"))
                {
                    inspectionData[item] = string.Empty;
                }
            }
        }

        #region Item Problems
        Dictionary<string, string> problemsByQuestion = new Dictionary<string, string>();
        problemsByQuestion.Clear();
        foreach (KeyValuePair<string, object> d in itemProblems)
        {
            // Parses KeyValuePair.ToString, which gives "[key, value]". Keys must have the form
            // "cat qNum:item:", so Split(':') gives three parts. For example, key "A_Inside_Bus
            // 3:Seat:" with value "Torn, Dirty" gives "A_Inside_Bus 3", "Seat" and ", Torn,
            // Dirty". Items or values containing colons or brackets change the split.
            string s = d.ToString();
            s = s.Replace("[", string.Empty);
            s = s.Replace("]", string.Empty);
            string[] keyValuesTemp = s.Split(':');
            string key = keyValuesTemp[0];
            string item = keyValuesTemp[1];
            string problems = keyValuesTemp[2];
            // Drops everything up to and including the first comma, which is the separator
            // ToString put between key and value. In the example, ", Torn, Dirty" becomes "Torn,
            // Dirty" after Trim.
            problems = problems.Remove(0, problems.IndexOf(",") + 1);
            problems = problems.Trim();
            problems = problems.Replace(" , ", string.Empty);
            // A second item of the same question is appended after " / ", giving for example
            // "Seat: Torn, Dirty / Window: Cracked".
            if (problemsByQuestion.ContainsKey(key))
            {
                if (problems != string.Empty)
                {
                    string curVal = problemsByQuestion[key];
                    problemsByQuestion[key] = curVal + " / " + item + ": " + problems;
                }
            }
            else
            {
                if (problems != string.Empty)
                {
                    problemsByQuestion.Add(key, item + ": " + problems);
                }
                else if (inspectionData.ContainsKey(key + ": Item Problems"))
                {
                    inspectionData[key + ": Item Problems"] = string.Empty;
                }
            }
        }
        // Copies each gathered list into inspectionData under "<category qNum>: Item Problems",
        // overwriting any earlier value.
        foreach (KeyValuePair<string, string> dic in problemsByQuestion)
        {
            if (inspectionData.ContainsKey(dic.Key + ": Item Problems"))
            {
                inspectionData[dic.Key + ": Item Problems"] = dic.Value;
            }
            else
            {
                inspectionData.Add(dic.Key + ": Item Problems", dic.Value);
            }
        }
        #endregion Item Problems

        // The two branches differ only in which key they write to. The update is started and not
        // awaited, so saveData returns at once.
        if (!savedInspection)
        {
            DatabaseReference updateinspections = FirebaseDatabase.DefaultInstance.GetReference("Inspectors/Inspector/" + clientID + "/Inspections/" + saveKey + "/0");
            var task = updateinspections.UpdateChildrenAsync(inspectionData);
        }
        else
        {
            DatabaseReference updateinspections = FirebaseDatabase.DefaultInstance.GetReference("Inspectors/Inspector/" + clientID + "/Inspections/" + savedKey + "/0");
            var task = updateinspections.UpdateChildrenAsync(inspectionData);
        }
    }

    /// <summary>
    /// Adds the tire readings to inspectionData after the signature step and writes the dictionary
    /// once more to element 0 of the inspection. For a new inspection the keys are added with Add,
    /// which throws if they already exist. For a resumed one they are overwritten.
    /// </summary>
    IEnumerator ContinueWithSubmission()
    {
        // Waits until UploadSignature has set sigCompleted after storing the signature URL in
        // inspectionData. If that upload faults, the flag is set too, so the tire readings are
        // still written, without a signature.
        yield return new WaitWhile(() => !sigCompleted);
        if (!savedInspection)
        {
            inspectionData.Add("rf_tread", RF_Tread.text);
            inspectionData.Add("rf_pressure", RF_Pressure.text);
            inspectionData.Add("lf_tread", LF_Tread.text);
            inspectionData.Add("lf_pressure", LF_Pressure.text);
            inspectionData.Add("rro_tread", RRO_Tread.text);
            inspectionData.Add("rro_pressure", RRO_Pressure.text);
            inspectionData.Add("rri_tread", RRI_Tread.text);
            inspectionData.Add("rri_pressure", RRI_Pressure.text);
            inspectionData.Add("lri_tread", LRI_Tread.text);
            inspectionData.Add("lri_pressure", LRI_Pressure.text);
            inspectionData.Add("lro_tread", LRO_Tread.text);
            inspectionData.Add("lro_pressure", LRO_Pressure.text);
            inspectionData.Add("tire_Comments", Tire_Comments.text);

            DatabaseReference updateinspections = FirebaseDatabase.DefaultInstance.GetReference("Inspectors/Inspector/" + clientID + "/Inspections/" + saveKey + "/0");
            var task = updateinspections.UpdateChildrenAsync(inspectionData);
        }
        else
        {
            inspectionData["rf_tread"] = RF_Tread.text;
            inspectionData["rf_pressure"] = RF_Pressure.text;
            inspectionData["lf_tread"] = LF_Tread.text;
            inspectionData["lf_pressure"] = LF_Pressure.text;
            inspectionData["rro_tread"] = RRO_Tread.text;
            inspectionData["rro_pressure"] = RRO_Pressure.text;
            inspectionData["rri_tread"] = RRI_Tread.text;
            inspectionData["rri_pressure"] = RRI_Pressure.text;
            inspectionData["lri_tread"] = LRI_Tread.text;
            inspectionData["lri_pressure"] = LRI_Pressure.text;
            inspectionData["lro_tread"] = LRO_Tread.text;
            inspectionData["lro_pressure"] = LRO_Pressure.text;
            inspectionData["tire_Comments"] = Tire_Comments.text;

            DatabaseReference updateinspections = FirebaseDatabase.DefaultInstance.GetReference("Inspectors/Inspector/" + clientID + "/Inspections/" + savedKey + "/0");
            var task = updateinspections.UpdateChildrenAsync(inspectionData);
        }

    }

    /// <summary>
    /// When submission is enabled, it hides the bars and raises the confirmation canvas. Nothing is
    /// written.
    /// </summary>
    public void SubmitToConfirm()
    {
        if (ReadyToSubmit)
        {
            TopNav.SetActive(false);
            InfoBar.SetActive(false);
            ManualButton.SetActive(false);
            SubmitBusBar.SetActive(false);
            ConfirmationCanvas.sortingOrder = 1;
            InsideBus.sortingOrder = -1;
            CommentsCanvas.sortingOrder = -1;
            ThankYouCanvas.sortingOrder = -1;
            DoneCanvas.sortingOrder = -1;
            TiresCanvas.sortingOrder = -1;
        }
    }

    /// <summary>
    /// Hides the popup, then maps each selected option number to a problem name under the key
    /// "mainCat qNum:item". For a new key, selections 37 and 9 store "Torn" and then "Torn, Dirty".
    /// If the key already exists, the first name is added to an empty temp, so the stored list
    /// starts with ", ".
    /// </summary>
    public void AddItemProblems()
    {
        itemPopUp.SetActive(false);
        temp = string.Empty;
        for (int i = 0; i < multiDropdown.value.Count; i++)
        {
            Debug.Log("Val: " + multiDropdown.value[i]);

            if (itemProblems.ContainsKey(mainCat + " " + qNum + ":" + textSelector.item))
            {
                temp = temp + ", " + itemLookUp(multiDropdown.value[i]);
                itemProblems[mainCat + " " + qNum + ":" + textSelector.item] = temp;
            }
            else
            {
                itemProblems.Add(mainCat + " " + qNum + ":" + textSelector.item, itemLookUp(multiDropdown.value[i]));
                temp = itemLookUp(multiDropdown.value[i]);
            }
        }
        Debug.Log(temp);
    }
    /// <summary>
    /// Sets the entry to an empty string rather than removing it. saveData then sees an empty
    /// problem list and clears that question's stored "Item Problems" value. The key ends with ":"
    /// after the item, which is the three-part form saveData splits.
    /// </summary>
    public void RemoveItemProblems(string cat, string qnum, string item)
    {
        itemProblems[cat + " " + qnum + ":" + item + ":"] = string.Empty;
    }
    /// <summary>
    /// Maps option numbers 1 to 40 to problem names in alphabetical order. Any other number,
    /// including 0, returns an empty string. Renumbering a case changes the names stored for
    /// existing selections.
    /// </summary>
    private string itemLookUp(int val)
    {
        string name = string.Empty;
        switch (val)
        {
            case 1:
                name = "Bent";
                break;
            case 2:
                name = "Broken";
                break;
            case 3:
                name = "Burnt";
                break;
            case 4:
                name = "Chipped";
                break;
            case 5:
                name = "Clogged";
                break;
            case 6:
                name = "Corroded";
                break;
            case 7:
                name = "Cracked";
                break;
            case 8:
                name = "Cut";
                break;
            case 9:
                name = "Dirty";
                break;
            case 10:
                name = "Expired";
                break;
            case 11:
                name = "Faded";
                break;
            case 12:
                name = "Flat";
                break;
            case 13:
                name = "Flickers";
                break;
            case 14:
                name = "Fluctuates";
                break;
            case 15:
                name = "Frayed";
                break;
            case 16:
                name = "Freezing";
                break;
            case 17:
                name = "Graffiti";
                break;
            case 18:
                name = "Grinding";
                break;
            case 19:
                name = "Hesitates";
                break;
            case 20:
                name = "Inaccurate";
                break;
            case 21:
                name = "Incorrect";
                break;
            case 22:
                name = "Knocking";
                break;
            case 23:
                name = "Leaking";
                break;
            case 24:
                name = "Loose";
                break;
            case 25:
                name = "Missing";
                break;
            case 26:
                name = "Noisy";
                break;
            case 27:
                name = "Peeling";
                break;
            case 28:
                name = "Pitted";
                break;
            case 29:
                name = "Rattles";
                break;
            case 30:
                name = "Seized";
                break;
            case 31:
                name = "Shorted";
                break;
            case 32:
                name = "Slipping";
                break;
            case 33:
                name = "Smells";
                break;
            case 34:
                name = "Smoking";
                break;
            case 35:
                name = "Stripped";
                break;
            case 36:
                name = "Stuck";
                break;
            case 37:
                name = "Torn";
                break;
            case 38:
                name = "Vibrates";
                break;
            case 39:
                name = "Wobbles";
                break;
            case 40:
                name = "Worn";
                break;
        }
        return name;
    }

    /// <summary>
    /// Reads the node's current value as a list, using a new empty list when the value is null or
    /// not a list. It appends inspectionData and writes the list back. The list is rebuilt from
    /// mutableData on every run, so if Firebase retries the transaction, no extra entry is added.
    /// </summary>
    TransactionResult AddInspectionTransaction(MutableData mutableData)
    {
        List<object> inspections = mutableData.Value as List<object>;

        if (inspections == null)
        {
            inspections = new List<object>();
        }

        inspections.Add(inspectionData);

        // Set the data and return success.
        mutableData.Value = inspections;
        return TransactionResult.Success(mutableData);
    }
    #endregion Button Functions

    public void UploadFile(string path)
    {
    }

    #region Helper Functions
    /// <summary>
    /// Wrapper used by the upload and transaction code to write to the Unity console.
    /// </summary>
    public void DebugLog(string s)
    {
        Debug.Log(s);
    }

    /// <summary>
    /// Loads the scene that follows the active one in the build settings order.
    /// </summary>
    public void StartToContinue()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }

    /// <summary>
    /// Switches to the given category at question 1. It clears the toggles and comment before
    /// restoring any stored answer, so an unanswered first question shows blank. The canvas lines
    /// repeat the settings that LoadSubMenu applies after calling this method.
    /// </summary>
    private void GotoCategory(MainCategories cat)
    {
        mainCat = cat;
        SelectBusMenuCanvas.sortingOrder = -1;
        DoneCanvas.sortingOrder = -1;
        InsideBus.sortingOrder = 1;
        ConfirmationCanvas.sortingOrder = -1;
        ThankYouCanvas.sortingOrder = -1;
        TiresCanvas.sortingOrder = -1;
        ResetToggle(theToggleGroup);
        Comments.text = string.Empty;
        qNum = 1;
        Heading.text = cat.ToString().Replace("_", " ");
        string temp = qData.GetQuestion(mainCat.ToString(), qNum.ToString());
        Question_TMP_text.text = temp.Substring(temp.IndexOf(":") + 1);
        questionNumber.text = qNum.ToString() + ".";
        GetInspectionData(cat.ToString(), qNum.ToString(), theToggleGroup);
    }

    /// <summary>
    /// Maps a button's string to a screen. Strings matching no case do nothing.
    /// </summary>
    public void LoadSubMenu(string itemSelected)
    {
        switch (itemSelected)
        {
            case "Inside":
                GotoCategory(MainCategories.A_Inside_Bus);
                TiresCanvas.sortingOrder = -1;
                SelectBusMenuCanvas.sortingOrder = -1;
                DoneCanvas.sortingOrder = -1;
                InsideBus.sortingOrder = 1;
                ConfirmationCanvas.sortingOrder = -1;
                ThankYouCanvas.sortingOrder = -1;
                break;
            case "Outside":
                GotoCategory(MainCategories.B_OutSide_Bus);
                TiresCanvas.sortingOrder = -1;
                SelectBusMenuCanvas.sortingOrder = -1;
                DoneCanvas.sortingOrder = -1;
                InsideBus.sortingOrder = 1;
                ConfirmationCanvas.sortingOrder = -1;
                ThankYouCanvas.sortingOrder = -1;
                break;
            case "Engine":
                GotoCategory(MainCategories.C_Engine_Comparment);
                TiresCanvas.sortingOrder = -1;
                SelectBusMenuCanvas.sortingOrder = -1;
                DoneCanvas.sortingOrder = -1;
                InsideBus.sortingOrder = 1;
                ConfirmationCanvas.sortingOrder = -1;
                ThankYouCanvas.sortingOrder = -1;
                break;
            case "Underneath":
                GotoCategory(MainCategories.D_Underneath_Bus);
                TiresCanvas.sortingOrder = -1;
                SelectBusMenuCanvas.sortingOrder = -1;
                DoneCanvas.sortingOrder = -1;
                InsideBus.sortingOrder = 1;
                ConfirmationCanvas.sortingOrder = -1;
                ThankYouCanvas.sortingOrder = -1;
                break;
            case "Lub":
                GotoCategory(MainCategories.E_Lub_Maintenance);
                TiresCanvas.sortingOrder = -1;
                SelectBusMenuCanvas.sortingOrder = -1;
                DoneCanvas.sortingOrder = -1;
                InsideBus.sortingOrder = 1;
                ConfirmationCanvas.sortingOrder = -1;
                ThankYouCanvas.sortingOrder = -1;
                break;
            case "RoadTest":
                GotoCategory(MainCategories.F_Road_Test);
                TiresCanvas.sortingOrder = -1;
                SelectBusMenuCanvas.sortingOrder = -1;
                DoneCanvas.sortingOrder = -1;
                InsideBus.sortingOrder = 1;
                ConfirmationCanvas.sortingOrder = -1;
                ThankYouCanvas.sortingOrder = -1;
                break;
            // Tires leaves mainCat and qNum unchanged, so a photo taken on the tire screen is
            // stored under whichever category and question were last current.
            case "Tires":
                TiresCanvas.sortingOrder = 1;
                SelectBusMenuCanvas.sortingOrder = -1;
                DoneCanvas.sortingOrder = -1;
                InsideBus.sortingOrder = -1;
                ConfirmationCanvas.sortingOrder = -1;
                ThankYouCanvas.sortingOrder = -1;
                Heading.text = "Tires";
                break;
            case "MainMenu":
                // SceneManager.LoadScene finishes loading on the next frame, so the lines below
                // still run on this object before the scene changes.
                SceneManager.LoadScene("BusAR-2-MainMenu");
                TopNav.SetActive(false);
                InfoBar.SetActive(false);
                ManualButton.SetActive(false);
                SubmitBusBar.SetActive(false);
                SelectBusMenuCanvas.sortingOrder = -1;
                DoneCanvas.sortingOrder = -1;
                InsideBus.sortingOrder = 1;
                ConfirmationCanvas.sortingOrder = -1;
                ThankYouCanvas.sortingOrder = -1;
                TiresCanvas.sortingOrder = -1;
                break;
        }
    }
    #endregion
}
