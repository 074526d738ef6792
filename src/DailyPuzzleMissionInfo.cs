using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One map of DailyPuzzleMaps.xml: its letters, bonus words, grid cells and each answer's cells.
/// </summary>
public class DailyPuzzleMissionInfo
{
    public int level;
    public Vector2 range;
    public List<char> characters = new List<char>();
    public List<string> prizes = new List<string>();
    public List<char> maps = new List<char>();
    public Dictionary<string, List<int>> answersDictionary = new Dictionary<string, List<int>>();
}
