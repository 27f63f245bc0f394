/*
 * Lets the user pick a DWG file and adds its lines, circles and arcs as design curves on the
 * active document's main part. Import does this work without the dialog, and akl opens the help
 * page that sits beside the assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using NativeInterop;
using SpaceClaim.Api.V4;

public static class Module1
{
    public static void akk()
    {
        using (var dialog = new OpenFileDialog { Filter = "DWG drawings (*.dwg)|*.dwg" })
        {
            if (dialog.ShowDialog() != DialogResult.OK) return;
            string error = Import(dialog.FileName);
            if (error != null) MessageBox.Show(error, "Import");
        }
    }

    // Adds the drawing's lines, circles and arcs to the active document; returns the error, or null.
    public static string Import(string path)
    {
        List<DwgEntity> entities;
        // Only an IOException becomes the returned message; any other failure propagates to the
        // caller.
        try { entities = DwgFile.Read(path); }
        catch (IOException e) { return e.Message; }
        Part part = Window.ActiveWindow.Document.MainPart;
        foreach (DwgEntity entity in entities)
        {
            double[] v = entity.Values;
            var a = new Point(v[0], v[1], v[2]);
            if (entity.Type == "LINE") DesignCurve.Create(part, a, new Point(v[3], v[4], v[5]));
            if (entity.Type == "CIRCLE") DesignCurve.Create(part, a, v[3], 0, 2 * Math.PI);
            // An end angle below the start gets a full turn added, so the arc runs
            // counter-clockwise across zero: start 300°, end 60° becomes 300° to 420°.
            if (entity.Type == "ARC") DesignCurve.Create(part, a, v[3], v[4], v[5] < v[4] ? v[5] + 2 * Math.PI : v[5]);
        }
        return null;
    }

    public static void akl()
    {
        // CodeBase is a URI, so Uri.LocalPath is needed to turn it into a file path.
        Help.ShowHelp(null, Path.Combine(Path.GetDirectoryName(new Uri(typeof(Module1).Assembly.CodeBase).LocalPath), "DWGImport.html"));
    }

    internal static unsafe void ami(NativeRef* e, NativeRef* p) { *(int*)e = *(int*)p; }

    internal static unsafe void amj(NativeRef* e) { *(int*)e = 0; }

    internal static unsafe void OdInterlockedIncrement(int p) { Interlocked.Increment(ref *(int*)p); }
}
