/*
 * Covers start-up and config reading. The built scene is stepped through loading to the map. The
 * XML readers are run both on the shipped Resources and on text assets registered in their place,
 * and the tests check which entries are dropped, how a repeated level is handled and whether a
 * comma-decimal culture changes the result. The loading bar's first frame is checked, and an
 * interstitial must appear on a second start.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTestBase
{
    [Fact]
    public void StartLoadsThenOpensTheMapOnTheCurrentLevel()
    {
        // The scene is built directly, not through Start, so the loading screen can be seen. After
        // 1.5 s the text and a bar of at least 0.75 are checked, and after a further 4.5 s the
        // map.
        GameScene.Build();
        Run("wait 1.5");
        Assert.StartsWith("loading", TextOf("GameStart/LoadingText"));
        Assert.True(GameCommands.Find("ProgressBar/Fill").GetComponent<UnityEngine.UI.Image>().fillAmount >= 0.75f);

        Run("wait 4.5");
        Assert.False(Shown("GameStart"));
        Assert.Equal("Level 1", TextOf("Top/LevelText"));
        Assert.Equal("0", TextOf("Top/CoinsText"));
        Assert.Equal("level_yellow", SpriteOf("Level1/Icon"));
        Assert.Equal("level_grey", SpriteOf("Level2/Icon"));
        Assert.True(Shown("MapTutorial"));
        Assert.Contains("IronSource: banner BANNER shown", Output);
        Assert.Contains("IronSource: interstitial loaded", Output);
        Assert.Contains("AudioSource: play music", Output);
        // TotalBonusNumber must equal the prize count summed over every mission.
        Assert.Equal(GameHelper.Instance.MissionInfoDictionary.Values.Sum(m => m.prizes.Count), GameHelper.Instance.TotalBonusNumber);
    }

    [Fact]
    public void ConfigsAreReadFromResources()
    {
        Dictionary<int, MissionInfo> missions = null;
        Dictionary<int, Vector2> positions = null;
        Dictionary<int, DailyPuzzleMissionInfo> maps = null;
        XMLManager.ReadWordConfig(ref missions);
        XMLManager.ReadLevelIconPosConfig(ref positions);
        XMLManager.ReadDailyPuzzleMapsConfig(ref maps);

        // The shipped word config must define exactly levels 1 to GameMaxLevel, each with 1 to 5
        // bonus words. Every letter of every answer and prize must appear in that level's
        // character list.
        Assert.Equal(Enumerable.Range(1, GameHelper.GameMaxLevel), missions.Keys.OrderBy(k => k));
        Assert.All(missions.Values, m => Assert.InRange(m.GetBonusNumber, 1, 5));
        Assert.All(missions.Values, m => Assert.All(m.answers.Concat(m.prizes), w => Assert.All(w, c => Assert.Contains(c, m.characters))));
        Assert.Equal(GameHelper.GameMaxLevel, positions.Count);
        Assert.Equal(new List<int> { 1, 4, 7 }, maps[1].answersDictionary["act"]);
    }

    [Fact]
    public void WordConfigDropsNonLetterEntriesAndEmptyWords()
    {
        // Register replaces the asset text. In 'ab,1,c' only the single letters a and c survive,
        // and the empty answers are dropped. The chapter without a level attribute is stored under
        // -1, and its empty bonus counts 0.
        Resources.Register("XML/Words", new TextAsset("<w><chapter level='4' characters='ab,1,c' answers='ab,,cab,' bonus='ba'/><chapter characters='x' answers='x' bonus=''/></w>"));
        Dictionary<int, MissionInfo> missions = null;
        XMLManager.ReadWordConfig(ref missions);

        Assert.Equal(new List<char> { 'a', 'c' }, missions[4].characters);
        Assert.Equal(new List<string> { "ab", "cab" }, missions[4].answers);
        Assert.Equal(0, missions[-1].GetBonusNumber);
    }

    [Fact]
    public void WordConfigWithARepeatedLevelThrowsAndKeepsTheOldDictionary()
    {
        Resources.Register("XML/Words", new TextAsset("<w><chapter level='1' characters='a' answers='a' bonus='a'/><chapter level='1' characters='a' answers='a' bonus='a'/></w>"));
        Dictionary<int, MissionInfo> missions = new Dictionary<int, MissionInfo> { { 9, new MissionInfo() } };

        // The repeated level 1 throws, and the ref dictionary still holds only key 9, so the
        // reader must not replace the caller's dictionary unless reading succeeds.
        Assert.ThrowsAny<System.ArgumentException>(() => XMLManager.ReadWordConfig(ref missions));
        Assert.Equal(new[] { 9 }, missions.Keys);
    }

    [Fact]
    public void PositionsAndDailyMapsFollowTheirFormats()
    {
        Resources.Register("XML/LevelIcons", new TextAsset("<l><levelIcon level='1' position='120.5,-40'/><levelIcon level='2' position='7'/></l>"));
        // A one-value position '7' must read as (1,1). In 'a,0,t,-' the '-' entry is dropped. A
        // map with no range reads (0,0), and an answer without a word attribute is keyed by
        // string.Empty.
        Resources.Register("XML/DailyPuzzleMaps", new TextAsset("<m><puzzleMap characters='a,t' bonus='' maps='a,0,t,-'><answer posIndex='0,2'/></puzzleMap></m>"));
        Dictionary<int, Vector2> positions = null;
        Dictionary<int, DailyPuzzleMissionInfo> maps = null;
        // Read under a comma-decimal locale: the dot decimals must read alike.
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            XMLManager.ReadLevelIconPosConfig(ref positions);
        }
        finally
        {
            // The culture is restored in finally so later tests parse under the original locale.
            CultureInfo.CurrentCulture = culture;
        }
        XMLManager.ReadDailyPuzzleMapsConfig(ref maps);

        Assert.Equal((120.5f, -40f), (positions[1].x, positions[1].y));
        Assert.Equal((1f, 1f), (positions[2].x, positions[2].y));
        Assert.Equal(new List<char> { 'a', '0', 't' }, maps[-1].maps);
        Assert.Equal((0f, 0f), (maps[-1].range.x, maps[-1].range.y));
        Assert.Equal(new List<int> { 0, 2 }, maps[-1].answersDictionary[string.Empty]);
    }

    [Fact]
    public void FirstFrameBringsTheLoadingBarToThreeQuarters()
    {
        // Each of five fresh builds is checked after one frame, so the 0.75 progress must hold on
        // every rebuild, not only the first.
        for (int i = 0; i < 5; i++)
        {
            GameScene.Build();
            PlayerLoop.Step();
            Assert.True(GameHelper.Instance.gameStart.Progress >= 0.75f);
        }
    }

    [Fact]
    public void LaterStartShowsTheReadyInterstitial()
    {
        // The first start shows no interstitial; a second start in the same test must show the one
        // loaded earlier.
        Start();
        Assert.DoesNotContain("interstitial shown", Output);
        Start();
        Assert.Contains("IronSource: interstitial shown", Output);
    }
}
