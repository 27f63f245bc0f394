// Stand-in for the CAD host: the API that the add-in calls, and the start, which loads the add-in
// dll named first, binds the ribbon, runs the commands named next and prints the document.
namespace SpaceClaim.Api.V4.Extensibility
{
    public interface IExtensibility { bool Connect(); void Disconnect(); }
    public interface IRibbonExtensibility { string GetCustomUI(); }
    public interface ICommandExtensibility { void Initialize(); }
}

namespace SpaceClaim.Api.V4
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Xml.Linq;
    using SpaceClaim.Api.V4.Extensibility;

    public abstract class AddInBase { }

    public class Command
    {
        static readonly Dictionary<string, Command> commands = new Dictionary<string, Command>();
        public string Text, Hint;
        public bool Journal, IsEnabled;
        public System.Drawing.Image Image;
        public event EventHandler<EventArgs> Updating, Executing;

        public static Command Create(string id) => commands[id] = new Command();

        public static Command Get(string id) => commands[id];

        public void Update() => Updating?.Invoke(this, EventArgs.Empty);

        public void Execute()
        {
            Update();
            if (IsEnabled) Executing?.Invoke(this, EventArgs.Empty);
        }
    }

    public class Window
    {
        public static Window ActiveWindow = new Window();
        public Document Document = new Document();
    }

    public class Document { public Part MainPart = new Part(); }

    public class Part { public List<string> Curves = new List<string>(); }

    public class Point
    {
        readonly string text;
        public Point(double x, double y, double z) { text = $"({x}, {y}, {z})"; }
        public override string ToString() => text;
    }

    // Adds to the part a line, or a circle trimmed counter-clockwise between two angles (radians).
    public static class DesignCurve
    {
        public static void Create(Part parent, Point start, Point end) => parent.Curves.Add($"Line {start} {end}");

        public static void Create(Part parent, Point center, double radius, double startAngle, double endAngle) =>
            parent.Curves.Add($"{(endAngle - startAngle < 2 * Math.PI ? "Arc" : "Circle")} {center} radius {radius} from {startAngle * 180 / Math.PI:0.###} to {endAngle * 180 / Math.PI:0.###} degrees");
    }

    public static class Start
    {
        public static List<Command> Bind(IExtensibility addIn)
        {
            addIn.Connect();
            ((ICommandExtensibility)addIn).Initialize();
            return XDocument.Parse(((IRibbonExtensibility)addIn).GetCustomUI()).Descendants("button")
                .Select(button => Command.Get((string)button.Attribute("command"))).ToList();
        }

        [STAThread]
        static void Main(string[] args)
        {
            var addIn = (IExtensibility)Activator.CreateInstance(Assembly.LoadFrom(args[0]).GetTypes().First(typeof(IExtensibility).IsAssignableFrom));
            foreach (Command command in Bind(addIn))
                Console.WriteLine(command.Text + " - " + command.Hint);
            foreach (string id in args.Skip(1))
                Command.Get(id).Execute();
            Window.ActiveWindow.Document.MainPart.Curves.ForEach(Console.WriteLine);
            addIn.Disconnect();
        }
    }
}
