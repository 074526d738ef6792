using System.Collections.Generic;

/// <summary>
/// The player's progress on one level's bonus words.
/// </summary>
public class PlayerChapterInfo
{
    public List<string> FoundPrizeList = new List<string>();
    public bool IsCollected;
    public bool IsFoundAllPrize;

    public int GetBonusNumber
    {
        get { return FoundPrizeList.Count; }
    }
}
