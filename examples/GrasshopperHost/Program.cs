// Does Grasshopper's part of starting the add-in, through the Grasshopper stand-in: loads the add-in's assembly,
// opens the editor, places a few components on a document, wires and solves it, and prints what they output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Grasshopper;
using Grasshopper.GUI;
using Grasshopper.Kernel;

static class Program
{
    [STAThread]
    static int Main()
    {
        // Grasshopper loads each add-in assembly it finds; this one is the add-in built beside the host.
        var addIn = Path.Combine(Path.GetDirectoryName(typeof(Program).Assembly.Location), "RENDALOR.TelteRa.Grasshopper1.Client.dll");
        bool loaded;
        try { loaded = Instances.ComponentServer.LoadGHA(addIn); }
        catch (Exception e)
        {
            // Grasshopper reports an assembly that fails to load and goes on without it.
            loaded = false;
            Console.WriteLine($"Loading failed: {e.GetType().Name}: {e.Message}");
        }
        Console.WriteLine($"Loaded {Path.GetFileName(addIn)}: {loaded}");
        foreach (var library in Instances.ComponentServer.Libraries)
            Console.WriteLine($"Library: {library.Name} {library.Version}, licence {library.License}, by {library.AuthorName}, icon {library.Icon?.Size}: {library.Description}");

        // The editor's canvas raises CanvasCreated; the add-in registers its components once the editor is shown.
        var editor = new GH_DocumentEditor();
        editor.Show();
        var hostObjects = Instances.ComponentServer.ObjectProxies.Count;
        for (var i = 0; i < 200 && Instances.ComponentServer.ObjectProxies.Count == hostObjects; i++)
        {
            Application.DoEvents();
            Thread.Sleep(50);
        }

        var proxies = Instances.ComponentServer.ObjectProxies;
        Console.WriteLine($"Components offered: {proxies.Count}");
        foreach (var p in proxies.OrderBy(p => p.Desc.Category).ThenBy(p => Clean(p.Desc.SubCategory)).ThenBy(p => p.Desc.Name))
            Console.WriteLine($"  {p.Desc.Category} / {Clean(p.Desc.SubCategory)} / {p.Desc.Name} {p.Guid:B}{(p.Exposure == GH_Exposure.hidden ? " (hidden)" : "")}");
        if (proxies.Count == hostObjects)
        {
            Console.WriteLine("No components were registered: nothing to place.");
            editor.Close();
            return 1;
        }

        // A frame from Denavit-Hartenberg values -> a target at it -> a move to the target, and the execution state
        // of the monitor, which is licensed. Numbers give the values a user would type in.
        var doc = Instances.DocumentServer.AddNewDocument();
        var frame = Place(doc, "{3B6D71E3-31C4-48FB-9406-1BA60015A674}", "Frame");
        var target = Place(doc, "{368CCE5F-D7E8-4A40-B53A-6AE623149F0C}", "Target");
        var move = Place(doc, "{94AD082F-0C7D-4745-995F-BEA3740AC70D}", "Move");
        var monitor = Place(doc, "{8B13F1A3-45B4-4F36-BE06-7F719BEEA9F8}", "Monitor");
        ((IGH_InitCodeAware)monitor)?.SetInitCode("execution");
        Wire(Number(doc, 0.4), frame, "Tx1");
        Wire(Number(doc, 0.3), frame, "Tz2");
        Wire(frame, "frame", target, "frame");
        Wire(target, "target", move, "target");

        // The components solve in the background; the editor's message loop runs while they finish.
        doc.NewSolution(false);
        for (var i = 0; i < 100; i++) { Application.DoEvents(); Thread.Sleep(50); }

        foreach (var obj in doc.Objects.OfType<IGH_Component>())
        {
            Console.WriteLine($"{Clean(obj.Name)}:");
            foreach (var output in obj.Params.Output)
                Console.WriteLine($"  {output.Name} = {string.Join("; ", output.VolatileData.AllData(true).Select(g => g.ToString()))}");
            foreach (var level in new[] { GH_RuntimeMessageLevel.Error, GH_RuntimeMessageLevel.Warning, GH_RuntimeMessageLevel.Remark })
                foreach (var message in obj.RuntimeMessages(level))
                    Console.WriteLine($"  {level}: {message}");
        }
        editor.Close();
        return 0;
    }

    // The add-in orders subcategories and names with zero-width-space prefixes.
    static string Clean(string name) => name?.Replace("\u200B", "");

    // Places a new instance of the component registered under the id, or else under the name, on the document.
    static IGH_Component Place(GH_Document doc, string id, string name)
    {
        var proxy = id != null ? Instances.ComponentServer.EmitObjectProxy(new Guid(id)) : null;
        proxy = proxy ?? Instances.ComponentServer.ObjectProxies.FirstOrDefault(p => Clean(p.Desc.Name) == name);
        var obj = proxy == null ? null : Instances.ComponentServer.EmitObject(proxy.Guid) as IGH_Component;
        if (obj == null) { Console.WriteLine($"No component '{name}' to place."); return null; }
        doc.AddObject(obj, false);
        return obj;
    }

    // Connects the named output of one component to the named input of another.
    static void Wire(IGH_Component from, string output, IGH_Component to, string input)
    {
        if (from == null || to == null) return;
        var source = Find(from.Params.Output, output);
        if (source == null) Console.WriteLine($"{from.Name} has no output '{output}'.");
        else Wire(source, to, input);
    }

    static IGH_Param Number(GH_Document doc, double value)
    {
        var number = new Grasshopper.Kernel.Parameters.Param_Number();
        number.SetPersistentData(value);
        doc.AddObject(number, false);
        return number;
    }

    static void Wire(IGH_Param source, IGH_Component to, string input)
    {
        if (to == null) return;
        var recipient = Find(to.Params.Input, input);
        if (recipient == null) Console.WriteLine($"{to.Name} has no input '{input}'.");
        else recipient.AddSource(source);
    }

    static IGH_Param Find(IEnumerable<IGH_Param> parameters, string name) =>
        parameters.FirstOrDefault(p => string.Equals(Clean(p.Name), name, StringComparison.OrdinalIgnoreCase) || string.Equals(Clean(p.NickName), name, StringComparison.OrdinalIgnoreCase));
}
