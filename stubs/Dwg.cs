// Replacement for the DWG library: node runs dwgread.mjs, which reads with @mlightcad/libredwg-web.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

// Values: LINE start xyz, end xyz; CIRCLE centre xyz, radius; ARC the same, start and end angle in radians.
public class DwgEntity
{
    public string Type;
    public double[] Values;
}

public static class DwgFile
{
    public static List<DwgEntity> Read(string path)
    {
        string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dwgread.mjs");
        using (Process node = Process.Start(new ProcessStartInfo("node", $"\"{script}\" \"{path}\"") { UseShellExecute = false, RedirectStandardOutput = true }))
        {
            string[] lines = node.StandardOutput.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            node.WaitForExit();
            if (node.ExitCode != 0) throw new IOException("Cannot read the drawing " + path);
            return lines.Select(line => line.Split(' ')).Select(words => new DwgEntity
            {
                Type = words[0],
                Values = words.Skip(1).Select(word => double.Parse(word, System.Globalization.CultureInfo.InvariantCulture)).ToArray()
            }).ToList();
        }
    }
}
