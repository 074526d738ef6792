/*
 * Holds the player's coins, highest level, paid and all-levels flags and each level's bonus-word
 * progress, all read from PlayerPrefs in the constructor. Each setter changes its property and
 * writes the matching key right away. Chapter changes go through GetChapterInfo, which creates a
 * missing chapter, and then SaveChapters, which rewrites the whole Chapters string in the format
 * the constructor parses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The player's save, loaded from PlayerPrefs when made; every change is saved at once.
/// </summary>
public class Player
{
    /// <summary>
    /// Keyed by level, filled from the save and grown on demand by GetChapterInfo.
    /// </summary>
    public Dictionary<int, PlayerChapterInfo> playerChapterInfoDictionary = new Dictionary<int, PlayerChapterInfo>();

    public int Coins { get; private set; }
    public int MaxLevel { get; private set; }
    public bool IsPaid { get; private set; }
    public bool IsCompleteAllLevels { get; private set; }

    public Player()
    {
        // On a first run no keys exist, so the player starts with 0 coins, MaxLevel 1 and both
        // flags false.
        Coins = PlayerPrefs.GetInt("Coins", 0);
        MaxLevel = PlayerPrefs.GetInt("MaxLevel", 1);
        IsPaid = PlayerPrefs.GetInt("IsPaid", 0) == 1;
        IsCompleteAllLevels = PlayerPrefs.GetInt("IsCompleteAllLevels", 0) == 1;

        // Chapters are kept as "level:isCollected:isFoundAllPrize:word|word", joined by ';', e.g.
        // "3:0:0:at|ta;5:1:1:oat".
        foreach (string chapter in PlayerPrefs.GetString("Chapters").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
        {
            // For "3:0:0:" the word part is empty, and RemoveEmptyEntries leaves FoundPrizeList
            // empty; an entry with fewer than four fields makes values[3] throw.
            string[] values = chapter.Split(':');
            PlayerChapterInfo chapterInfo = new PlayerChapterInfo();
            chapterInfo.IsCollected = values[1] == "1";
            chapterInfo.IsFoundAllPrize = values[2] == "1";
            chapterInfo.FoundPrizeList.AddRange(values[3].Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
            // Assigning by index means a level that appears twice keeps its last entry.
            playerChapterInfoDictionary[int.Parse(values[0])] = chapterInfo;
        }
    }

    public void ChangeCoins(int delta)
    {
        // delta is added as given, so a negative delta spends coins.
        Coins += delta;
        PlayerPrefs.SetInt("Coins", Coins);
    }

    public void SetMaxLevel(int level)
    {
        MaxLevel = level;
        PlayerPrefs.SetInt("MaxLevel", MaxLevel);
    }

    public void SetIsPaid(bool isPaid)
    {
        IsPaid = isPaid;
        PlayerPrefs.SetInt("IsPaid", IsPaid ? 1 : 0);
    }

    public void SetIsCompleteAllLevels(bool isCompleteAllLevels)
    {
        IsCompleteAllLevels = isCompleteAllLevels;
        PlayerPrefs.SetInt("IsCompleteAllLevels", IsCompleteAllLevels ? 1 : 0);
    }

    public void SetIsCollected(int level, bool isCollected)
    {
        GetChapterInfo(level).IsCollected = isCollected;
        SaveChapters();
    }

    public void SetIsFoundAllPrize(int level, bool isFoundAllPrize)
    {
        GetChapterInfo(level).IsFoundAllPrize = isFoundAllPrize;
        SaveChapters();
    }

    /// <summary>
    /// The bonus words found over all chapters.
    /// </summary>
    public int GetBonusNumber()
    {
        // For example, chapters holding 2 and 1 found words give 3.
        return playerChapterInfoDictionary.Values.Sum(chapterInfo => chapterInfo.GetBonusNumber);
    }

    private PlayerChapterInfo GetChapterInfo(int level)
    {
        if (!playerChapterInfoDictionary.ContainsKey(level))
        {
            playerChapterInfoDictionary[level] = new PlayerChapterInfo();
        }
        return playerChapterInfoDictionary[level];
    }

    private void SaveChapters()
    {
        // Words added straight to a chapter's FoundPrizeList reach the save only when a later
        // SetIsCollected or SetIsFoundAllPrize call runs this.
        PlayerPrefs.SetString("Chapters", string.Join(";", playerChapterInfoDictionary.Select(item =>
            item.Key + ":" + (item.Value.IsCollected ? 1 : 0) + ":" + (item.Value.IsFoundAllPrize ? 1 : 0) + ":" + string.Join("|", item.Value.FoundPrizeList))));
    }
}
