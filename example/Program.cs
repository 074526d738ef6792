using System;

/// <summary>
/// Starts the game: builds the scene, then runs the commands read from standard input until it
/// ends.
/// </summary>
public static class Program
{
    public static void Main()
    {
        GameScene.Build();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            GameCommands.Run(line);
        }
    }
}
