using System.Collections.Generic;

/// <summary>
/// One level of Words.xml: its letters, the answers and the bonus words (prizes).
/// </summary>
public class MissionInfo
{
    public int level;
    public List<char> characters = new List<char>();
    public List<string> answers = new List<string>();
    public List<string> prizes = new List<string>();

    public int GetBonusNumber
    {
        get { return prizes.Count; }
    }
}
