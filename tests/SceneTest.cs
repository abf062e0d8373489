using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a new session: the scene as the start builds it, empty PlayerPrefs, and the
/// typed lines and dialog answers that the test gives.
/// </summary>
public abstract class SceneTest : IDisposable
{
    static readonly TextWriter console = Console.Out;
    protected readonly StringWriter output = new StringWriter();

    protected SceneTest() : this("Menu") { }

    protected SceneTest(string level)
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests");
        Loop.Reset();
        PlayerPrefs.DeleteAll();
        FBMainMenu.SharedDone = false;
        Console.SetOut(output);
        Console.SetIn(new StringReader(string.Empty));
        Program.BuildScene(level);
    }

    /// <summary>Types the lines; the dialogs they open read the answers in order.</summary>
    protected void Type(string answers, params string[] lines)
    {
        Console.SetIn(new StringReader(answers));
        foreach (string line in lines)
            Program.Execute(line);
    }

    /// <summary>How many times the run printed the text.</summary>
    protected int Count(string text) => output.ToString().Split(text).Length - 1;

    protected string Caption(string button) => GameObject.Find(button).GetComponent<UnityEngine.UI.Text>().text;

    public void Dispose() => Console.SetOut(console);
}
