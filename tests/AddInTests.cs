/*
 * xUnit tests that bind AddIn through the host's Start.Bind and check the ribbon buttons,
 * importing, help, registration and the about text. The import test gives itself a fresh
 * Window.ActiveWindow so it sees only its own curves.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using OBDEDEX.DWGImport;
using SpaceClaim.Api.V4;
using Xunit;

public class AddInTests
{
    [Fact]
    public void RibbonButtonsNameEnabledCommandsWithImages()
    {
        var commands = Start.Bind(new AddIn());
        Assert.Equal(new[] { "Import", "Help", "Register", "About" }, commands.Select(c => c.Text));
        foreach (Command command in commands)
        {
            Assert.NotNull(command.Image);
            command.Update();
            Assert.True(command.IsEnabled);
        }
    }

    [Fact]
    public void ImportAddsLinesCirclesAndArcsAndReportsANonDrawing()
    {
        Window.ActiveWindow = new Window();
        // A file that is not a drawing must give an error message rather than null.
        Assert.NotNull(Module1.Import("Tests.dll.config"));
        Assert.Null(Module1.Import("../../../drawing.dwg"));
        // The arc ends at 420 because Import adds a full turn to an end angle below the start.
        Assert.Equal(new[] { "Line (0, 0, 0) (10, 0, 0)", "Circle (5, 5, 0) radius 2 from 0 to 360 degrees", "Arc (0, 0, 0) radius 3 from 300 to 420 degrees" },
            Window.ActiveWindow.Document.MainPart.Curves);
    }

    [Fact]
    public void HelpShowsTheFileBesideTheDll()
    {
        string seen = Path.GetTempFileName(), path = "";
        // The script writes its first argument into the temp file, which shows the test which file
        // Help opened.
        File.WriteAllText(seen + ".sh", "#!/bin/sh\necho \"$1\" >" + seen);
        Process.Start("chmod", "+x " + seen + ".sh").WaitForExit();
        Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", seen + ".sh");
        new AddIn().Help_Executing(null, EventArgs.Empty);
        // The viewer runs in its own process, so this polls for up to about ten seconds until the
        // file is non-empty.
        for (int i = 0; i < 100 && (path = File.ReadAllText(seen).Trim()).Length == 0; i++) Thread.Sleep(100);
        Assert.True(File.Exists(Path.ChangeExtension(path, "dll")));
        Assert.True(File.Exists(path));
    }

    [Fact]
    public void RegisterRefusesKeys()
    {
        Assert.Equal("Please enter a registration key.", AddIn.Register(""));
        Assert.Equal("The licence server refused the key.", AddIn.Register("ABCD-1234"));
    }

    [Fact]
    public void AboutShowsVersion()
    {
        Assert.Contains(typeof(AddIn).Assembly.GetName().Version.ToString(), AddIn.AboutText());
    }
}
