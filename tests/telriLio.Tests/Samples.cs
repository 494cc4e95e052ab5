using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Resources;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace telriLio.Tests
{
    /// <summary>
    /// Makes the input the tests work on: folders, assemblies with embedded .resources files, and
    /// runs of the built program.
    /// </summary>
    static class Samples
    {
        public static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "telriLio-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Writes NAME.dll into dir with one embedded resource file per entry of files, each named
        /// "NAME.FILE.resources". The name is made unique, since a loaded assembly stays loaded.
        /// </summary>
        public static string MakeAssembly(string dir, Dictionary<string, Dictionary<string, string>> files)
        {
            string name = "Sample" + Guid.NewGuid().ToString("N").Substring(0, 8);
            AssemblyBuilder ab = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(name), AssemblyBuilderAccess.Save, dir);
            ModuleBuilder mb = ab.DefineDynamicModule(name, name + ".dll");
            foreach (var file in files)
            {
                IResourceWriter writer = mb.DefineResource(name + "." + file.Key + ".resources", "", ResourceAttributes.Public);
                foreach (var pair in file.Value)
                {
                    writer.AddResource(pair.Key, pair.Value);
                }
            }
            ab.Save(name + ".dll");
            return name;
        }

        public static string Repository
        {
            get
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!Directory.Exists(Path.Combine(dir, "stubs")))
                {
                    dir = Path.GetDirectoryName(dir);
                }
                return dir;
            }
        }

        /// <summary>
        /// Runs telriLio.exe as its users do, with the registry stand-in of stubs/ unless another
        /// registry folder is given, and returns its exit code. The working directory is stubs/,
        /// where csc.exe is looked up when the registry has no entry.
        /// </summary>
        public static int RunProgram(string[] args, string registry = null)
        {
            var startInfo = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "telriLio.exe"), string.Join(" ", args.Select(a => "\"" + a + "\"")));
            startInfo.UseShellExecute = false;
            startInfo.WorkingDirectory = Path.Combine(Repository, "stubs");
            startInfo.EnvironmentVariables["MONO_REGISTRY_PATH"] = registry ?? Path.Combine(Repository, "stubs", "registry");
            using (Process process = Process.Start(startInfo))
            {
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        /// <summary>
        /// Runs action and answers each modal window it opens: answer may act on the window and
        /// return true, else the window is closed. Returns the captions of the closed windows, the
        /// text for a FormTextArea.
        /// </summary>
        public static List<string> AnswerDialogs(Action action, Func<Form, bool> answer = null)
        {
            var captions = new List<string>();
            var answered = new HashSet<Form>();
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && !answered.Contains(f)).ToList())
                    {
                        answered.Add(form);
                        if (answer == null || !answer(form))
                        {
                            captions.Add(form is FormTextArea textArea ? textArea.RtbText : form.Text);
                            form.Close();
                        }
                    }
                };
                timer.Start();
                action();
            }
            return captions;
        }

        public static ToolStripMenuItem MenuItem(Control form, params string[] names)
        {
            ToolStripItemCollection items = Find<MenuStrip>(form, "menuStrip").Items;
            ToolStripMenuItem item = null;
            foreach (string name in names)
            {
                item = (ToolStripMenuItem)items[name];
                items = item.DropDownItems;
            }
            return item;
        }

        public static T Find<T>(Control form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }
    }
}
