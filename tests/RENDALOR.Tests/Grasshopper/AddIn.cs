using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Grasshopper;
using Grasshopper.GUI;
using Grasshopper.Kernel;
using RENDALOR.TelteRa.Grasshopper1.Client.Compatibility;

namespace RENDALOR.Tests.Grasshopper
{
    /// <summary>
    /// Does the host's part once per test run, on a user-interface thread of its own as the host has: loads the
    /// add-in's assembly through the component server (which runs its ClientLoader), then shows the editor, whose
    /// first showing registers the add-in's components.
    /// </summary>
    internal static class AddIn
    {
        public const string Move = "{94AD082F-0C7D-4745-995F-BEA3740AC70D}";
        private static readonly object Gate = new object();
        private static Form _editor;
        private static bool _loaded;

        public static bool Load()
        {
            lock (Gate)
            {
                if (_editor == null)
                {
                    var shown = new ManualResetEventSlim();
                    var host = new Thread(() =>
                    {
                        _loaded = Instances.ComponentServer.LoadAssembly(typeof(ClientLoader).Assembly);
                        _editor = new GH_DocumentEditor();
                        _editor.Show();
                        shown.Set();
                        Application.Run();
                    }) { IsBackground = true };
                    host.SetApartmentState(ApartmentState.STA);
                    host.Start();
                    shown.Wait();
                    Until(() => Instances.ComponentServer.EmitObjectProxy(new Guid(Move)) != null);
                }
                return _loaded;
            }
        }

        /// <summary>Runs the action on the host's thread.</summary>
        public static T Run<T>(Func<T> action) => (T)_editor.Invoke(action);

        /// <summary>Lets the host run until the condition holds there, for at most twenty seconds.</summary>
        public static void Until(Func<bool> condition)
        {
            for (var i = 0; i < 400 && !Run(condition); i++)
                Thread.Sleep(50);
        }

        public static IGH_Component Place(GH_Document doc, string id)
        {
            var component = (IGH_Component)Instances.ComponentServer.EmitObject(new Guid(id));
            doc.AddObject(component, false);
            return component;
        }

        public static IGH_Param Input(IGH_Component component, string name) => component.Params.Input.Single(p => p.Name == name);
    }
}
