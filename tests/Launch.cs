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
        return Run(commands, false, args);
    }

    /// <summary>
    /// approvePurchases: the test itself tells the store stand-in to approve, before the launch.
    /// </summary>
    public static string Run(string commands, bool approvePurchases, params string[] args)
    {
        Context context = new Context();
        if (approvePurchases)
            context.LoadFromAssemblyName(new AssemblyName("Stubs")).GetType("Store.Billing").GetMethod("ApprovePurchases").Invoke(null, null);
        Type program = context.LoadFromAssemblyName(new AssemblyName("Host")).GetType("Host.Program");
        StringWriter output = new StringWriter();
        program.GetMethod("Run").Invoke(null, new object[] { args, new StringReader(commands.Replace("; ", "\n")), output });
        context.Unload();
        return output.ToString();
    }

    /// <summary>
    /// The output after the last line that starts with marker.
    /// </summary>
    public static string After(this string output, string marker)
    {
        int at = output.LastIndexOf("\n" + marker, StringComparison.Ordinal);
        return at < 0 ? "" : output.Substring(at + 1);
    }

    public static string Status(this string output)
    {
        return output.Split('\n').Last(l => l.StartsWith("[status]"));
    }
}
