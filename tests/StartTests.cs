/*
 * Runs scripted sessions through AppHost and checks app.Shown, the values recorded by each show
 * command in order. In these tests a bare show records the current scene name, and show with an
 * argument records that handler field. Press calls a handler method, optionally with an argument.
 * Set assigns a field, and wait lets time pass before the next step.
 */
using Xunit;

/// <summary>The jobs around the inspection, driven through the host as a user would.</summary>
public class StartTests
{
    [Fact]
    public void Opening_shows_the_main_menu_and_a_menu_scene_clears_the_last_answers()
    {
        AppHost app = new AppHost();
        // One question in Inside is answered before returning to the main menu, and then a fresh
        // inspection is opened.
        app.Run("show\n" + AppHost.NewBus + @"
press MainHandler.LoadSubMenu Inside
set MainHandler.tgOK on
press MainHandler.Next
press MainHandler.LoadSubMenu MainMenu
" + AppHost.OpenInspection + AppHost.BusDetails);
        Assert.Equal("BusAR-2-MainMenu", app.Shown[0]);
        // Both inspections exist, but only one holds an answer for "A_Inside_Bus 1", so the menu
        // scene cleared the answers before the second inspection.
        Assert.Equal(2, app.Inspections().Count);
        int answered = 0;
        foreach (var inspection in app.Inspections())
            if (inspection.Value["0"]["A_Inside_Bus 1"] != null) answered++;
        Assert.Equal(1, answered);
    }

    [Fact]
    public void Navigation_passes_through_the_loading_scene_to_its_target()
    {
        AppHost app = new AppHost();
        // Each show taken straight after a press records BusAR-6-Loading; after wait 0.1 it
        // records the target scene instead.
        app.Run(@"
press NavigationHandler.GetSceneByLoggedIn
show
wait 0.1
show
" + AppHost.SignIn + AppHost.OpenInspection + @"
show
press NavigationHandler.GetSceneByLoggedIn2
wait 0.1
show
press NavigationHandler.GetScene BusAR-1-Menu
wait 0.1
show
");
        // Only the first loading scene is recorded, because later shows all come after a wait.
        Assert.Equal(new[] { "BusAR-6-Loading", "BusAR-3-SignIn", "BusAR-4-BusInspection", "BusAR-2-Saved", "BusAR-1-Menu" }, app.Shown);
    }

    [Fact]
    public void Sign_in_refuses_a_wrong_password_and_takes_the_right_one()
    {
        AppHost app = new AppHost();
        // The wrong password leaves the user on the sign-in scene with the error text. The right
        // password moves to the main menu and sets MainHandler.clientID.
        app.Run(@"
press NavigationHandler.GetSceneByLoggedIn
wait 0.1
set SignInHandler.Email jane.doe@example.com
set SignInHandler.Password wrong
press SignInHandler.Signin
show SignInHandler.ResultText
show
set SignInHandler.Password inspect123
press SignInHandler.Signin
show
show MainHandler.clientID
");
        Assert.Equal(new[] { "Invalid email or password, try again.", "BusAR-3-SignIn", "BusAR-2-MainMenu", "insp1" }, app.Shown);
    }

    [Fact]
    public void Reset_password_checks_the_email_and_returns_to_sign_in()
    {
        AppHost app = new AppHost();
        // Validating with no email sets emailVal to "active". An unknown email sets it to
        // "inactive", shows an error and stays on the scene. A known email returns to sign-in.
        app.Run(@"
press NavigationHandler.GetScene BusAR-5-ResetPassword
wait 0.1
press ResetPassword.ValidateForm
show ResetPassword.emailVal
set ResetPassword.email nobody@example.com
press ResetPassword.ValidateForm
show ResetPassword.emailVal
show ResetPassword.resultText
show
set ResetPassword.email sam.lee@example.com
press ResetPassword.ValidateForm
show
");
        Assert.Equal(new[] { "active", "inactive", "Send Password Reset Email encounted an error.", "BusAR-5-ResetPassword", "BusAR-3-SignIn" }, app.Shown);
    }

    [Fact]
    public void Inspection_scene_opens_the_main_menu_a_named_scene_and_the_next_scene()
    {
        AppHost app = new AppHost();
        app.Run(AppHost.SignIn + AppHost.OpenInspection + @"
press MainHandler.LoadSubMenu MainMenu
show
" + AppHost.OpenInspection + @"
press MainHandler.LoadScene BusAR-2-Saved
show
" + AppHost.OpenInspection + @"
press MainHandler.StartToContinue
show
");
        Assert.Equal(new[] { "BusAR-2-MainMenu", "BusAR-2-Saved", "BusAR-1-Menu" }, app.Shown);
    }

    [Fact]
    public void Menu_scene_shows_the_bars_and_moves_the_safety_devices_canvas()
    {
        AppHost app = new AppHost();
        // TopNav and InfoBar start inactive until SubmitBusInfo. The SafetyDevices canvas gets
        // sortingOrder 1 for its own submenu and -1 for Engine or Lights.
        app.Run(@"
press NavigationHandler.GetScene BusAR-1-Menu
wait 0.1
show MainMenu.TopNav
show MainMenu.InfoBar
press MainMenu.SubmitBusInfo
show MainMenu.TopNav
show MainMenu.InfoBar
show MainMenu.SafetyDevices
press MainMenu.LoadSubMenu Engine
show MainMenu.SafetyDevices
press MainMenu.LoadSubMenu SafetyDevices
show MainMenu.SafetyDevices
press MainMenu.LoadSubMenu Lights
show MainMenu.SafetyDevices
");
        Assert.Equal(new[] { "inactive", "inactive", "active", "active", "sortingOrder 1", "sortingOrder -1", "sortingOrder 1", "sortingOrder -1" }, app.Shown);
    }
}
