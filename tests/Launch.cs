using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;

/// <summary>
/// Starts the game as its README does (host/Program with its options and typed commands), each
/// launch in its own load context so that it starts with the statics of a new process.
/// </summary>
public static class Launch
{
    class Context : AssemblyLoadContext
    {
        public Context() : base(true) { }

        protected override Assembly Load(AssemblyName name)
        {
            string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
            return name.Name == "Host" || name.Name == "Game" || name.Name == "Stubs" ? LoadFromAssemblyPath(path) : null;
        }
    }

    public static string Run(string commands, params string[] args)
    {
        return Run(commands, false, new string[0], args);
    }

    /// <summary>
    /// Commands are separated by "; ". approvePurchases: the test itself tells the store stand-in
    /// to approve, before the launch. Each probe "Object/Component.member" reads a value of the
    /// first active object of that name once the commands have run, printed as "[probe] ... = v".
    /// </summary>
    public static string Run(string commands, bool approvePurchases, string[] probes, params string[] args)
    {
        Context context = new Context();
        Assembly stubs = context.LoadFromAssemblyName(new AssemblyName("Stubs"));
        if (approvePurchases)
            stubs.GetType("Store.Billing").GetMethod("ApprovePurchases").Invoke(null, null);
        Assembly host = context.LoadFromAssemblyName(new AssemblyName("Host"));
        StringWriter output = new StringWriter();
        host.GetType("Host.Program").GetMethod("Run").Invoke(null, new object[] { args, new StringReader(commands.Replace("; ", "\n")), output });
        foreach (string probe in probes)
            output.WriteLine("[probe] {0} = {1}", probe, Probe(stubs, context.LoadFromAssemblyName(new AssemblyName("Game")), probe));
        context.Unload();
        return output.ToString();
    }

    static object Probe(Assembly stubs, Assembly game, string probe)
    {
        string[] parts = probe.Split('/', '.');
        var objects = (System.Collections.IEnumerable)stubs.GetType("UnityEngine.Engine").GetProperty("Objects").GetValue(null);
        object go = objects.Cast<object>().OrderBy(g => (bool)g.GetType().GetProperty("activeInHierarchy").GetValue(g) ? 0 : 1)
            .FirstOrDefault(g => (string)g.GetType().GetProperty("name").GetValue(g) == parts[0]);
        if (go == null)
            return "(none)";
        Type type = stubs.GetTypes().Concat(game.GetTypes()).First(t => t.Name == parts[1]);
        object target = parts[1] == "GameObject" ? go : go.GetType().GetMethod("GetComponent", new[] { typeof(Type) }).Invoke(go, new object[] { type });
        object value = (object)type.GetField(parts[2])?.GetValue(target) ?? type.GetProperty(parts[2])?.GetValue(target);
        return value ?? "null";
    }

    /// <summary>
    /// A new, empty prefs file, or one holding the given "key=int" values.
    /// </summary>
    public static string Prefs(params string[] values)
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
        File.WriteAllLines(path, values.Select(v => v.Replace("=", "\ti\t")));
        return path;
    }

    /// <summary>
    /// What the index-th `screen` printed (negative counts from the end).
    /// </summary>
    public static string Screen(this string output, int index = -1)
    {
        string[] blocks = output.Split("> screen\n").Skip(1).Select(b => b.IndexOf("\n> ") < 0 ? b : b.Substring(0, b.IndexOf("\n> "))).ToArray();
        return blocks[index < 0 ? blocks.Length + index : index];
    }

    public static string Status(this string output)
    {
        return output.Split('\n').Last(l => l.StartsWith("[status]"));
    }
}
