/*
 * Checks that starting another inspection, after a resumed or marked one, writes a separate record
 * with none of the earlier answers. OtherBus fills the form for bus 77, shows RoadTest's first
 * question and answers it OK.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

/// <summary>A new inspection started after another one starts clean.</summary>
public class NewInspectionTests
{
    static readonly string OtherBus = AppHost.BusDetails.Replace("BusNumber 42", "BusNumber 77") + @"
press MainHandler.LoadSubMenu RoadTest
show MainHandler.Question_TMP_text
set MainHandler.tgOK on
press MainHandler.Next
";

    [Fact]
    public void A_new_inspection_after_a_resumed_one_gets_its_own_record()
    {
        AppHost app = new AppHost();
        app.Run(AppHost.NewBus + @"
press MainHandler.LoadSubMenu MainMenu
press NavigationHandler.GetSceneByLoggedIn2
wait 0.1
press SavedInspections.LoadBusDataAndGo
wait 0.1
press MainHandler.LoadSubMenu MainMenu
" + AppHost.OpenInspection + OtherBus);
        JsonObject inspections = app.Inspections();
        // Two records, one with bus 42 and one with 77, show the new bus did not overwrite the
        // resumed inspection.
        Assert.Equal(2, inspections.Count);
        Assert.Equal(new[] { "42", "77" }, inspections.Select(i => (string)i.Value["0"]["BusNo"]).OrderBy(b => b));
    }

    [Fact]
    public void Items_marked_in_one_inspection_do_not_carry_into_the_next()
    {
        AppHost app = new AppHost();
        app.Run(AppHost.NewBus + @"
press MainHandler.LoadSubMenu RoadTest
tap 24
set MainHandler.tgOK on
press MainHandler.Next
press MainHandler.LoadSubMenu MainMenu
" + AppHost.OpenInspection + OtherBus);
        // Park Brake, tapped for bus 42, shows without brackets for bus 77 and is absent from its
        // record.
        Assert.StartsWith("Brake Performance - Park Brake,", app.Shown[0]);
        JsonNode second = app.Inspections().Single(i => (string)i.Value["0"]["BusNo"] == "77").Value["0"];
        Assert.Null(second["F_Road_Test 1 Items"]);
    }
}
