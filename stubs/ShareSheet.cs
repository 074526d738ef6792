// Stand-in for the device's share sheet: prints the file and the text it would share.
using System;

public static class ShareSheet
{
    public static void Share(string filePath, string text)
    {
        Console.WriteLine("ShareSheet: " + filePath + " | " + text);
    }
}
