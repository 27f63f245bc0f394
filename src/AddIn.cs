/*
 * Plugs a DWG import tool into SpaceClaim through four ribbon commands: Import, Help, Register and
 * About. Initialize creates each command, gives it text, a hint and an image taken from the lazily
 * built resource manager, and attaches an Updating handler that always enables it plus an
 * Executing handler that does its work. GetCustomUI supplies the ribbon layout from an embedded
 * resource. Two native-layout structs at the end pass handle copying and releasing to Module1;
 * SharedHandle.AddRef copies the value itself before calling OdInterlockedIncrement.
 */
namespace OBDEDEX.DWGImport
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Resources;
    using System.Windows.Forms;
    using Microsoft.VisualBasic;
    using SpaceClaim.Api.V4;
    using SpaceClaim.Api.V4.Extensibility;

    public partial class AddIn : AddInBase, IExtensibility, IRibbonExtensibility, ICommandExtensibility
    {
        /// <summary>
        /// Shared by every AddIn instance and null until the Resources property is first read.
        /// </summary>
        private static ResourceManager resourceManager;
        
        public AddIn()
        {
        }

        public virtual bool Connect()
        {
            // Always reports success because Connect does no setup; the commands are created in
            // Initialize instead.
            return true;
        }

        public virtual void Disconnect()
        {
        }

        public virtual string GetCustomUI()
        {
            // If the assembly has no manifest resource named exactly "Ribbon.xml",
            // GetManifestResourceStream returns null and the StreamReader constructor throws
            // ArgumentNullException.
            using (StreamReader streamReader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("Ribbon.xml")))
            {
                return streamReader.ReadToEnd();
            }
        }

        public virtual void Initialize()
        {
            // Each helper creates one command and attaches its own handlers, and the helpers share
            // no state, so the order of these calls does not matter to the shown code.
            InitializeImport();
            InitializeHelp();
            InitializeRegister();
            InitializeAbout();
        }

        public void Import_Updating(object sender, EventArgs e)
        {
            ((Command)sender).IsEnabled = true;
        }

        public void Import_Executing(object sender, EventArgs e)
        {
            // The import work is handed off to Module1.akk, and no arguments or result pass
            // between them.
            Module1.akk();
        }

        public void Help_Updating(object sender, EventArgs e)
        {
            ((Command)sender).IsEnabled = true;
        }

        public void Help_Executing(object sender, EventArgs e)
        {
            Module1.akl();
        }

        public void Register_Updating(object sender, EventArgs e)
        {
            ((Command)sender).IsEnabled = true;
        }

        public void Register_Executing(object sender, EventArgs e)
        {
            // InputBox returns an empty string when the user cancels, so a cancel leads to
            // Register's empty-key message and the licence server is not called.
            MessageBox.Show(Register(Interaction.InputBox("Registration key:", "Register")), "Register");
        }

        public static string Register(string key)
        {
            // An empty key is rejected here before LicenceServer is contacted, while a null key
            // would throw when Length is read.
            if (key.Length == 0) return "Please enter a registration key.";
            // The server's true or false answer becomes one of two fixed messages.
            return LicenceServer.Register(key) ? "Registered." : "The licence server refused the key.";
        }

        public void About_Updating(object sender, EventArgs e)
        {
            ((Command)sender).IsEnabled = true;
        }

        public void About_Executing(object sender, EventArgs e)
        {
            MessageBox.Show(AboutText(), "About");
        }

        public static string AboutText()
        {
            AssemblyName name = Assembly.GetExecutingAssembly().GetName();
            return name.Name + " " + name.Version;
        }

        private void InitializeImport()
        {
            Command command = Command.Create("DWGImport.Import");
            command.Text = "Import";
            command.Hint = "Click to import an AutoCAD DWG file";
            command.Journal = false;
            // GetObject returns null when no entry has the given name, and the cast lets that null
            // through as the command's image.
            command.Image = (Image)Resources.GetObject("Import");
            command.Updating += Import_Updating;
            command.Executing += Import_Executing;
        }

        private void InitializeHelp()
        {
            Command command = Command.Create("DWGImport.Help");
            command.Text = "Help";
            command.Hint = "Click to display the DWG Import for SpaceClaim help file";
            command.Journal = false;
            command.Image = (Image)Resources.GetObject("Help");
            command.Updating += Help_Updating;
            command.Executing += Help_Executing;
        }

        private void InitializeRegister()
        {
            Command command = Command.Create("DWGImport.Register");
            command.Text = "Register";
            command.Hint = "Click to register your copy of DWG Import for SpaceClaim";
            command.Journal = false;
            command.Image = (Image)Resources.GetObject("Register");
            command.Updating += Register_Updating;
            command.Executing += Register_Executing;
        }

        private void InitializeAbout()
        {
            Command command = Command.Create("DWGImport.About");
            command.Text = "About";
            command.Hint = "Click to display the DWG Import for SpaceClaim about box";
            command.Journal = false;
            command.Image = (Image)Resources.GetObject("About");
            command.Updating += About_Updating;
            command.Executing += About_Executing;
        }

        private static ResourceManager Resources
        {
            get
            {
                // The manager is built on first use from the executing assembly with the base name
                // DWGImport.Resources, and every later read reuses it.
                if (resourceManager == null)
                {
                    resourceManager = new ResourceManager("DWGImport.Resources", Assembly.GetExecutingAssembly());
                }
                return resourceManager;
            }
        }
    }
}

namespace NativeInterop
{
    /// <summary>
    /// Members take NativeRef pointers rather than values because they work only on memory the
    /// caller owns.
    /// </summary>
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Sequential, Size=4)]
    [global::System.Runtime.CompilerServices.NativeCppClass]
    [global::Microsoft.VisualC.MiscellaneousBits(64)]
    [global::Microsoft.VisualC.DebugInfoInPDB]
    internal struct NativeRef
    {
        [global::System.Runtime.CompilerServices.SpecialName]
        public static unsafe void CopyFrom(NativeRef* e, NativeRef* p)
        {
            // Module1.ami does all the copying from p into e.
            Module1.ami(e, p);
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        public static unsafe void Release(NativeRef* e)
        {
            Module1.amj(e);
        }
    }
}

[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Sequential, Size=4)]
[global::Microsoft.VisualC.MiscellaneousBits(64)]
[global::Microsoft.VisualC.DebugInfoInPDB]
[global::System.Runtime.CompilerServices.NativeCppClass]
internal struct SharedHandle
{
    [global::System.Runtime.CompilerServices.SpecialName]
    public static unsafe void AddRef(SharedHandle* e, SharedHandle* p)
    {
        // Reads the first four bytes at p as an int and writes that same value into e, so both
        // handles then hold equal values.
        int s = *(int*)p;
        *(int*)e = s;
        // OdInterlockedIncrement receives the copied value minus 16, so a value of 1000 passes
        // 984.
        Module1.OdInterlockedIncrement(s - 16);
    }
}
