/*
 * Drives the app through AppHost scripts and checks two things: the values the show actions
 * printed, in order, and the inspection record the app wrote to the database. Only reads the
 * single record a test expects. Seed writes a starting database before the app runs, so saved
 * inspections can be listed and resumed. Submission builds the long script that answers every
 * category and tire; the two submit tests share it.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using Xunit;

/// <summary>The inspection scene's jobs, driven through the host as a user would.</summary>
public class InspectionTests
{
    /// <summary>
    /// Single throws unless exactly one inspection exists; entry "0" is where the tests read the
    /// bus fields.
    /// </summary>
    static JsonNode Only(AppHost app)
    {
        return app.Inspections().Single().Value["0"];
    }

    static void Seed(AppHost app, JsonObject inspections)
    {
        JsonNode db = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "database-seed.json")));
        db["Inspectors"]["Inspector"]["insp1"]["Inspections"] = inspections;
        Directory.CreateDirectory(app.DataFolder);
        File.WriteAllText(Path.Combine(app.DataFolder, "database.json"), db.ToJsonString());
    }

    [Fact]
    public void Select_bus_shows_the_errors_of_empty_fields_then_stores_a_new_record()
    {
        AppHost app = new AppHost();
        app.Run(AppHost.SignIn + AppHost.OpenInspection + @"
press MainHandler.SelectBus
show MainHandler.BusError
show MainHandler.TagError
show MainHandler.InsideBus
" + AppHost.BusDetails + @"
show MainHandler.BusError
show MainHandler.TagError
show MainHandler.InsideBus
show MainHandler.TopNav
");
        // Seven shows in order. With every field empty, both errors are active and InsideBus stays
        // at -1. After the details, both errors are inactive, InsideBus is raised to 1 and TopNav
        // is active.
        Assert.Equal(new[] { "active", "active", "sortingOrder -1", "inactive", "inactive", "sortingOrder 1", "active" }, app.Shown);
        JsonNode record = Only(app);
        Assert.Equal("42", (string)record["BusNo"]);
        Assert.Equal("ABC123", (string)record["TagNo"]);
        Assert.Equal("Jane Doe", (string)record["inspectorName"]);
        Assert.Equal(DateTime.Now.ToString("MM/dd/yyyy"), (string)record["Date"]);
    }

    [Fact]
    public void Each_category_opens_at_its_heading_and_first_question()
    {
        string[] buttons = { "Inside", "Outside", "Engine", "Underneath", "Lub", "RoadTest" };
        string[] categories = { "A_Inside_Bus", "B_OutSide_Bus", "C_Engine_Comparment", "D_Underneath_Bus", "E_Lub_Maintenance", "F_Road_Test" };
        AppHost app = new AppHost();
        // Each button adds three shows (heading, number, question), so category i's values sit at
        // Shown[3i] to Shown[3i + 2].
        app.Run(AppHost.NewBus + string.Concat(buttons.Select(b => "press MainHandler.LoadSubMenu " + b + "\nshow MainHandler.Heading\nshow MainHandler.questionNumber\nshow MainHandler.Question_TMP_text\n")));
        for (int i = 0; i < categories.Length; i++)
        {
            // The expected text drops <link>, </link> and similar tags, then everything up to the
            // first colon. With no colon, IndexOf gives -1 and Substring(0) keeps the whole text.
            string question = System.Text.RegularExpressions.Regex.Replace(new QuestionsData().GetQuestion(categories[i], "1"), "</?link=?>", "");
            // Headings are the category names with spaces for underscores; for example,
            // C_Engine_Comparment becomes C Engine Comparment.
            Assert.Equal(categories[i].Replace("_", " "), app.Shown[3 * i]);
            Assert.Equal("1.", app.Shown[3 * i + 1]);
            Assert.Equal(question.Substring(question.IndexOf(":") + 1), app.Shown[3 * i + 2]);
        }
    }

    [Fact]
    public void Next_stores_the_answer_and_Back_brings_it_back()
    {
        AppHost app = new AppHost();
        app.Run(AppHost.NewBus + @"
press MainHandler.LoadSubMenu Engine
press MainHandler.Next
show MainHandler.questionNumber
press MainHandler.Back
show MainHandler.questionNumber
set MainHandler.tgOS on
set MainHandler.Comments loose belt
press MainHandler.Next
show MainHandler.questionNumber
show MainHandler.tgOS
show MainHandler.Comments
press MainHandler.Back
show MainHandler.questionNumber
show MainHandler.tgOS
show MainHandler.Comments
");
        // Next without an answer stays on 1., and Back from 1. stays there too. After answering,
        // Next reaches 2. with the toggle off and no comment, and Back restores on and loose belt.
        Assert.Equal(new[] { "1.", "1.", "2.", "off", "", "1.", "on", "loose belt" }, app.Shown);
        JsonNode record = Only(app);
        // tgOS is stored as O under the key "category number", and the comment is stored under
        // that key plus " Comments".
        Assert.Equal("O", (string)record["C_Engine_Comparment 1"]);
        Assert.Equal("loose belt", (string)record["C_Engine_Comparment 1 Comments"]);
    }

    [Fact]
    public void The_last_question_needs_a_photo_before_the_category_is_done()
    {
        AppHost app = new AppHost();
        app.Run(AppHost.NewBus + @"
press MainHandler.LoadSubMenu RoadTest
set MainHandler.tgOK on
press MainHandler.Next
set MainHandler.tgOK on
press MainHandler.Next
set MainHandler.tgOK on
press MainHandler.Next
show MainHandler.onePhotoPopUp
show MainHandler.questionNumber
show MainHandler.DoneCanvas
wait 2.5
show MainHandler.onePhotoPopUp
wait 0.5
show MainHandler.onePhotoPopUp
swipe left
set MainHandler.tgOK on
press MainHandler.Next
show MainHandler.DoneCanvas
show MainHandler.RoadButt
show MainHandler.InsideButt
");
        // The third Next raises the photo popup, stays on 3. and keeps DoneCanvas at -1; the popup
        // is still up after 2.5 s and gone by 3 s. After swipe left (the upload test shows it
        // adding a .jpg), Next finishes the category: DoneCanvas rises, RoadButt turns RGBA(0.3,
        // 0.7, 0, 1) and InsideButt stays white.
        Assert.Equal(new[] { "active", "3.", "sortingOrder -1", "active", "inactive", "sortingOrder 1", "RGBA(0.300, 0.700, 0.000, 1.000)", "RGBA(1.000, 1.000, 1.000, 1.000)" }, app.Shown);
    }

    [Fact]
    public void Photos_and_videos_are_uploaded_and_their_urls_stored_with_the_question()
    {
        AppHost app = new AppHost();
        app.Run(AppHost.NewBus + @"
press MainHandler.LoadSubMenu Outside
swipe left
swipe right
press MainHandler.TestUpload
set MainHandler.tgOK on
press MainHandler.Next
");
        // Content is a ", "-separated list whose order follows the actions: swipe left, swipe
        // right, then TestUpload.
        string[] urls = ((string)Only(app)["B_OutSide_Bus 1 Content"]).Split(", ");
        Assert.Equal(3, urls.Length);
        Assert.EndsWith(".jpg", urls[0]);
        Assert.EndsWith(".mov", urls[1]);
        // Every entry is a file URL whose local file exists; the third holds the same bytes as
        // images/Upload.png.
        Assert.All(urls, u => Assert.True(File.Exists(new Uri(u).LocalPath)));
        Assert.Equal(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "images", "Upload.png")), File.ReadAllBytes(new Uri(urls[2]).LocalPath));
    }

    [Fact]
    public void Tapped_items_turn_red_take_their_problems_and_turn_white_again()
    {
        AppHost app = new AppHost();
        app.Run(AppHost.NewBus + @"
press MainHandler.LoadSubMenu Inside
tap 23
show MainHandler.TMP_itemText
set MainHandler.multiDropdown 7,24
press MainHandler.AddItemProblems
show MainHandler.itemPopUp
tap 34
set MainHandler.multiDropdown 25
press MainHandler.AddItemProblems
show MainHandler.Question_TMP_text
tap 34
show MainHandler.Question_TMP_text
set MainHandler.tgNR on
press MainHandler.Next
press MainHandler.Back
show MainHandler.Question_TMP_text
");
        // Brackets in the question text mark tapped items. In red, both Fire Ext. and pressure are
        // marked; in one, only Fire Ext. is.
        string red = "Emergency Equipment - [Fire Ext.] ([pressure]/tag/mount)";
        string one = "Emergency Equipment - [Fire Ext.] (pressure/tag/mount)";
        Assert.StartsWith("What's wrong with the Fire Ext.?", app.Shown[0]);
        Assert.Equal("inactive", app.Shown[1]);
        // The second tap marks pressure, the third tap on the same item clears it again, and that
        // state survives Next and Back.
        Assert.StartsWith(red, app.Shown[2]);
        Assert.StartsWith(one, app.Shown[3]);
        Assert.StartsWith(one, app.Shown[4]);
        JsonNode record = Only(app);
        Assert.Equal("Fire Ext.", (string)record["A_Inside_Bus 1 Items"]);
        // Only Fire Ext. remains in Items, with the two problems chosen for it. Pressure's problem
        // went away with its second tap.
        Assert.Equal("Fire Ext.: Cracked, Loose", (string)record["A_Inside_Bus 1: Item Problems"]);
    }

    [Fact]
    public void Swipes_raise_the_questions_and_comments_and_the_manual_opens_and_closes()
    {
        AppHost app = new AppHost();
        app.Run(AppHost.NewBus + @"
swipe down
show MainHandler.CommentsCanvas
show MainHandler.InsideBus
swipe up
show MainHandler.CommentsCanvas
show MainHandler.InsideBus
press MainHandler.ManualPop
show MainHandler.ManualCanvas
show MainHandler.InfoBar
press MainHandler.ManualPop
show MainHandler.ManualCanvas
show MainHandler.InfoBar
");
        // Swipe down raises CommentsCanvas to 1 and lowers InsideBus to -1, and swipe up reverses
        // that. The first ManualPop shows the manual and hides InfoBar; the second undoes both.
        Assert.Equal(new[] { "sortingOrder 1", "sortingOrder -1", "sortingOrder -1", "sortingOrder 1", "active", "inactive", "inactive", "active" }, app.Shown);
    }

    /// <summary>A new bus with every tire and category answered, then submitted with that signature.</summary>
    static string Submission(string signaturePath)
    {
        // Question counts per category, in button order; each category gets that many OK answers,
        // each followed by Next.
        var (buttons, counts) = (new[] { "Inside", "Outside", "Engine", "Underneath", "Lub", "RoadTest" }, new[] { 21, 5, 8, 13, 11, 3 });
        StringBuilder actions = new StringBuilder(AppHost.NewBus + "press MainHandler.LoadSubMenu Tires\nshow MainHandler.TiresCanvas\n");
        foreach (string tire in new[] { "RF", "LF", "RRO", "RRI", "LRI", "LRO" })
            actions.Append("set MainHandler." + tire + "_Tread 6\nset MainHandler." + tire + "_Pressure 95\n");
        for (int c = 0; c < buttons.Length; c++)
        {
            actions.Append("press MainHandler.LoadSubMenu " + buttons[c] + "\n");
            for (int q = 0; q < counts[c]; q++) actions.Append("set MainHandler.tgOK on\npress MainHandler.Next\n");
            // After Lub, the fifth category, RoadTest is still unanswered, so the SubmitToConfirm
            // press there is expected not to raise the confirmation.
            if (c == 4) actions.Append("press MainHandler.SubmitToConfirm\nshow MainHandler.ConfirmationCanvas\nshow MainHandler.SubmitButton\n");
        }
        actions.Append("show MainHandler.SubmitButton\npress MainHandler.SubmitToConfirm\nshow MainHandler.ConfirmationCanvas\n");
        actions.Append("set MainHandler.signaturePath " + signaturePath + "\npress MainHandler.SubmitBustoDatabase\nwait 0.1\n");
        return actions.ToString();
    }

    [Fact]
    public void Submit_waits_for_every_category_and_tire_then_writes_signature_and_tires()
    {
        AppHost app = new AppHost();
        app.Run(Submission(Path.Combine(AppContext.BaseDirectory, "images", "Upload.png")));
        // Shown order: TiresCanvas raised, the early confirmation not raised, SubmitButton white,
        // then RGBA(0, 255, 0, 1) once everything is answered, and finally the confirmation
        // raised.
        Assert.Equal(new[] { "sortingOrder 1", "sortingOrder -1", "RGBA(1.000, 1.000, 1.000, 1.000)", "RGBA(0.000, 255.000, 0.000, 1.000)", "sortingOrder 1" }, app.Shown);
        JsonNode record = Only(app);
        Assert.True(File.Exists(new Uri((string)record["Signature"]).LocalPath));
        // Tire fields are stored under lower-case keys such as lro_tread and rf_pressure.
        Assert.Equal("6", (string)record["lro_tread"]);
        Assert.Equal("95", (string)record["rf_pressure"]);
    }

    [Fact]
    public void A_signature_that_fails_to_upload_still_lets_the_tires_be_written()
    {
        AppHost app = new AppHost();
        // The signature path points at a file that nothing creates in the new data folder.
        app.Run(Submission(Path.Combine(app.DataFolder, "no-signature.png")));
        JsonNode record = Only(app);
        Assert.Null(record["Signature"]);
        Assert.Equal("6", (string)record["lro_tread"]);
    }

    [Fact]
    public void A_saved_inspection_is_listed_resumed_and_updated_in_place()
    {
        AppHost app = new AppHost();
        // A seeded inspection that already has a Signature sits beside the one this test creates.
        Seed(app, new JsonObject { ["-signed"] = new JsonObject { ["0"] = new JsonObject { ["BusNo"] = "9", ["Signature"] = "file:///signature.jpg" } } });
        app.Run(AppHost.NewBus + @"
press MainHandler.LoadSubMenu RoadTest
tap 24
set MainHandler.tgNR on
set MainHandler.Comments weak
press MainHandler.Next
set MainHandler.tgOK on
press MainHandler.Next
set MainHandler.tgOK on
press MainHandler.Next
press MainHandler.LoadSubMenu MainMenu
press NavigationHandler.GetSceneByLoggedIn2
wait 0.1
show SavedInspections.savedInspectionsDD
press SavedInspections.LoadBusDataAndGo
wait 0.1
show MainHandler.BusNumber
show MainHandler.InspectorNameInput
press MainHandler.LoadSubMenu RoadTest
show MainHandler.tgNR
show MainHandler.Comments
show MainHandler.Question_TMP_text
set MainHandler.Mileage 2000
press MainHandler.SelectBus
show MainHandler.RoadButt
show MainHandler.InsideButt
swipe left
press MainHandler.Next
");
        // The saved list offers only the new bus 42, at value 0; the seeded bus 9 does not appear.
        Assert.Equal("[Bus No. 42] value 0", app.Shown[0]);
        Assert.Equal(new[] { "42", "Jane Doe", "on", "weak" }, app.Shown.Skip(1).Take(4));
        // The resumed record brings back the NR answer, the comment and the bracketed Park Brake
        // item.
        Assert.StartsWith("Brake Performance - [Park Brake], Stopping", app.Shown[5]);
        Assert.Equal(new[] { "RGBA(0.300, 0.700, 0.000, 1.000)", "RGBA(1.000, 1.000, 1.000, 1.000)" }, app.Shown.Skip(6));
        JsonObject inspections = app.Inspections();
        // Two inspections means the resumed one was updated in place rather than stored again; its
        // Mileage now holds the 2000 set before SelectBus.
        Assert.Equal(2, inspections.Count);
        JsonNode record = inspections.Single(i => i.Key != "-signed").Value["0"];
        Assert.Equal("2000", (string)record["Mileage"]);
        Assert.Equal("Jane Doe", (string)record["inspectorName"]);
        Assert.Equal("Park Brake", (string)record["F_Road_Test 1 Items"]);
        Assert.NotNull(record["F_Road_Test 1 Content"]);
    }

    [Fact]
    public void A_saved_inspection_is_resumed_from_its_record_alone()
    {
        AppHost app = new AppHost();
        Seed(app, new JsonObject { ["-two"] = new JsonObject { ["0"] = new JsonObject { ["BusNo"] = "9", ["Mileage"] = "100" }, ["1"] = new JsonObject { ["RONumber"] = "55" } } });
        app.Run(AppHost.SignIn + @"
press NavigationHandler.GetSceneByLoggedIn2
wait 0.1
press SavedInspections.LoadBusDataAndGo
wait 0.1
show MainHandler.Mileage
show MainHandler.RONumber
");
        // Mileage comes from entry "0", while RONumber from entry "1" stays empty, so only entry
        // "0" is read back.
        Assert.Equal(new[] { "100", "" }, app.Shown);
    }
}
