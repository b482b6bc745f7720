/*
 * Runs the built app as a child process with BUSAR_DATA pointing at a new folder, feeds it an
 * action script on standard input and keeps everything it printed. The constants are script pieces
 * that the tests concatenate; NewBus is sign-in, opening the inspection scene and filling the bus
 * form. After Run, Shown and Inspections read the results back: Shown gives the printed show
 * values, and Inspections gives the database file the app left in the data folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.Json.Nodes;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the app as the README's start command does, with a fresh database and storage folder,
/// types the actions and keeps what the app printed.
/// </summary>
public class AppHost
{
    /// <summary>
    /// A new Guid per host gives each test its own data folder, so one test's database never
    /// reaches another.
    /// </summary>
    public readonly string DataFolder = Path.Combine(Path.GetTempPath(), "busar-test-" + Guid.NewGuid().ToString("N"));
    public string Output { get; private set; }

    public const string SignIn = @"
press NavigationHandler.GetSceneByLoggedIn
wait 0.1
set SignInHandler.Email jane.doe@example.com
set SignInHandler.Password inspect123
press SignInHandler.Signin
";

    public const string OpenInspection = @"
press NavigationHandler.GetSceneByLoggedIn
wait 0.1
";

    public const string BusDetails = @"
set MainHandler.BusNumber 42
set MainHandler.Mileage 1000
set MainHandler.RONumber 7
set MainHandler.ChassisBody Ford
set MainHandler.Body Blue Bird
set MainHandler.Capacity 72
set MainHandler.ModelYear 2019
set MainHandler.ShopLocation North
set MainHandler.TagNumber ABC123
set MainHandler.InspectorNameInput Jane Doe
press MainHandler.SelectBus
";

    public const string NewBus = SignIn + OpenInspection + BusDetails;

    /// <summary>Runs the actions; returns what each "show" printed, in order.</summary>
    public string Run(string actions)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "BusAR.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        start.Environment["BUSAR_DATA"] = DataFolder;
        using (Process p = Process.Start(start))
        {
            p.StandardInput.Write(actions);
            // Closing input marks the end of the script. Reading all output before WaitForExit
            // keeps the child from blocking on a full pipe.
            p.StandardInput.Close();
            Output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
        }
        return Output;
    }

    /// <summary>The lines that the show actions printed, one entry each.</summary>
    public string[] Shown
    {
        get
        {
            var shown = new System.Collections.Generic.List<string>();
            string[] lines = Output.Replace("\r", "").Split('\n');
            // Each value is the line after a line starting "> show". Stopping one short keeps i +
            // 1 in range, so a show on the very last line yields nothing.
            for (int i = 0; i < lines.Length - 1; i++)
                if (lines[i].StartsWith("> show")) shown.Add(lines[i + 1]);
            return shown.ToArray();
        }
    }

    public JsonObject Inspections()
    {
        if (!File.Exists(Path.Combine(DataFolder, "database.json"))) return new JsonObject();
        JsonNode db = JsonNode.Parse(File.ReadAllText(Path.Combine(DataFolder, "database.json")));
        // Only inspector insp1's inspections are read. No file, or no Inspections node, gives an
        // empty object.
        return db["Inspectors"]["Inspector"]["insp1"]["Inspections"]?.AsObject() ?? new JsonObject();
    }
}
