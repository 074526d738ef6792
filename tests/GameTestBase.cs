using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets a fresh save folder and the start's scene, driven by the start's commands, with
/// what the program prints kept in Output.
/// </summary>
public abstract class GameTestBase : IDisposable
{
    private readonly TextWriter console = Console.Out;
    private readonly StringWriter output = new StringWriter();
    protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected GameTestBase()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", SaveFolder);
        Console.SetOut(output);
        PlayerLoop.Reset();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", null);
        if (Directory.Exists(SaveFolder))
        {
            Directory.Delete(SaveFolder, true);
        }
    }

    protected string Output
    {
        get { return output.ToString(); }
    }

    /// <summary>
    /// Starts the game on a save of key=value lines and waits until the map is shown.
    /// </summary>
    protected void Start(params string[] save)
    {
        Directory.CreateDirectory(SaveFolder);
        File.AppendAllLines(Path.Combine(SaveFolder, "PlayerPrefs.txt"), save);
        GameScene.Build();
        Run("wait 6");
    }

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            GameCommands.Run(command);
        }
    }

    protected static bool Shown(string name)
    {
        return GameCommands.ActiveObjects().Any(item => item.Key == name || item.Key.EndsWith("/" + name));
    }

    protected static string TextOf(string name)
    {
        return GameCommands.Find(name).GetComponent<Text>().text;
    }

    protected static string SpriteOf(string name)
    {
        return GameCommands.Find(name).GetComponent<Image>().sprite.name;
    }

    /// <summary>
    /// The icon sprite of a level on the map, shown or not.
    /// </summary>
    protected static string MapIconOf(int level)
    {
        return CanvasControl.Instance.gameMap.GetComponentsInChildren<LevelIcon>(true)[level - 1].iconImage.sprite.name;
    }
}
