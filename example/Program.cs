// The start: it does Unity's part and no more. It builds the scene as its inspector would, runs the
// loop, then turns each typed line "ObjectName Method [arg ...]" into a call, as Unity delivers a
// tap, a UI button's call or a native plugin's UnitySendMessage.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        // With no argument the scene is built as level "Menu"; a first argument replaces that
        // name.
        BuildScene(args.Length > 0 ? args[0] : "Menu");
        string line;
        while ((line = Console.In.ReadLine()) != null)
        {
            if (line.Trim().Length > 0)
                Execute(line);
        }
    }

    /// <summary>
    /// Order matters: AddComponent runs Awake and OnEnable at once, so a field set after an Add is
    /// seen by Start but not by Awake. Start runs only in Loop.Run at the end, once the whole scene
    /// exists.
    /// </summary>
    public static void BuildScene(string level)
    {
        Application.loadedLevelName = level;
        Add<gameConfigs>("gameConfigs").gameObject.AddComponent<DontDestroy>();
        Add<FBMainMenu>("FBMainMenu");
        // Made inactive first, so GameObject.Find and FindObjectOfType skip it until
        // Menu_Test.FBSharepopup activates it.
        GameObject popup = new GameObject("FBSharePopup");
        popup.SetActive(false);
        Add<Menu_Test>("Menu_Test").SharePopup = popup;
        Button("ConnectButton");
        Button("ShareButton").IsShare = true;
        FBLoginButton invite = Button("InviteButton");
        invite.IsShare = true;
        invite.InviteFbShare = true;
        Button("AskForLivesButton").IsAskForLives = true;
        PlayGSHandler playGames = Add<PlayGSHandler>("PlayGSHandler");
        SetField(playGames, "ClientID", "CLIENT_ID_PLACEHOLDER");
        SetField(playGames, "LeaderBoardID", GSConfig.LeaderBoardID);
        Add<GSConfig>("GSConfig");
        MTSInApps inApps = Add<MTSInApps>("MTSInApps");
        inApps.key = "BILLING_PUBLIC_KEY_PLACEHOLDER";
        inApps.allSkus = new[] { "com.example.noads", "com.example.minipack", "com.example.superpack", "com.example.megapack", "com.example.ultrapack" };
        Add<MTSInAppManager>("MTSInAppManager");
        Add<ExternalInterfaceHandler>("ExternalInterfaceHandler");
        Add<PlusButtonsAPIExample>("PlusButtonsAPIExample");
        // Runs every pending Start, and the callbacks those queue, before the first input line is
        // read.
        Loop.Run();
    }

    static T Add<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

    static FBLoginButton Button(string name)
    {
        FBLoginButton button = Add<FBLoginButton>(name);
        button.LoginText = button.gameObject.AddComponent<Text>();
        button.RefBtn = new GameObject[0];
        button.ShouldBeActive = true;
        return button;
    }

    /// <summary>
    /// Sets a private instance field by name. A wrong name makes GetField return null, and the call
    /// then throws NullReferenceException, which BuildScene does not catch.
    /// </summary>
    static void SetField(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// Calls the method of that name on a component of the active object, prints what it returns,
    /// then runs the loop. A bad line prints why.
    /// </summary>
    public static void Execute(string line)
    {
        // Splits on spaces only and drops empty entries, so "A  B" gives two words. An empty line
        // throws on words[0] and is reported below.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            GameObject target = GameObject.Find(words[0]);
            if (target == null)
                throw new ArgumentException("no active object " + words[0]);
            if (words.Length < 2)
                throw new ArgumentException("no method named");
            Call(target, words[1], words.Skip(2).ToArray());
        }
        catch (Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null)
                e = e.InnerException;
            Console.WriteLine("Bad line \"" + line + "\": " + e.Message);
        }
        // Runs even after a bad line, so the callbacks and dialogs queued by the call finish
        // before the next line is read.
        Loop.Run();
    }

    static void Call(GameObject target, string name, string[] args)
    {
        // Static and non-public methods count too; FlattenHierarchy adds the public and protected
        // statics of base classes.
        const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;
        // Components are tried in the order they were added, Transform first. The first overload
        // whose parameters bind is called, and later ones are never tried.
        foreach (Component component in target.components)
        {
            foreach (MethodInfo method in component.GetType().GetMethods(all).Where(m => m.Name == name))
            {
                // Null from Bind moves on to the next overload. A value that fails to convert
                // throws instead, which ends the search with that error.
                object[] values = Bind(method.GetParameters(), args);
                if (values == null)
                    continue;
                object result = method.Invoke(method.IsStatic ? null : component, values);
                if (method.ReturnType != typeof(void))
                    Console.WriteLine(result);
                return;
            }
        }
        throw new ArgumentException($"{target.name} has no method {name} that takes {args.Length} argument(s)");
    }

    /// <summary>
    /// Turns each argument into its parameter's type, in order or by "name=value"; the other optional
    /// parameters keep their defaults. Null when the arguments do not fit.
    /// </summary>
    static object[] Bind(ParameterInfo[] parameters, string[] args)
    {
        object[] values = new object[parameters.Length];
        bool[] given = new bool[parameters.Length];
        int next = 0;
        foreach (string arg in args)
        {
            // eq > 0 marks a named argument, so a leading '=' is read as part of a positional
            // value. Named arguments do not advance next. Example: for (int n, string s = "x",
            // bool b = false), "5 b=true" gives [5, Missing, true].
            int eq = arg.IndexOf('=');
            ParameterInfo p = eq > 0 ? parameters.FirstOrDefault(q => q.Name == arg.Substring(0, eq))
                : next < parameters.Length ? parameters[next++] : null;
            if (p == null)
                return null;
            string text = eq > 0 ? arg.Substring(eq + 1) : arg;
            // Enum names match case-insensitively. Other types go through Convert.ChangeType with
            // the invariant culture, so "1.5" reads the same on every locale.
            values[p.Position] = p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, text, true)
                : Convert.ChangeType(text, p.ParameterType, CultureInfo.InvariantCulture);
            given[p.Position] = true;
        }
        for (int i = 0; i < parameters.Length; i++)
        {
            if (!given[i])
            {
                if (!parameters[i].IsOptional)
                    return null;
                // Type.Missing makes Invoke use the parameter's declared default.
                values[i] = Type.Missing;
            }
        }
        return values;
    }
}
