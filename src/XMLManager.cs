/*
 * Three independent static loaders each read a text asset from Resources, parse it with LINQ to
 * XML and build a new dictionary keyed by level. List values come from comma-separated attribute
 * strings. The caller's ref dictionary is replaced only after the whole file parses. A missing
 * asset, a missing attribute, a bad number or a repeated level throws and leaves the caller's
 * dictionary as it was. The methods share no state, so they can run in any order.
 */
using System;
using UnityEngine;
using System.Xml.Linq;
using System.Collections.Generic;

/// <summary>
/// This class reads the level, level icon and daily puzzle XML configs
/// </summary>
public class XMLManager: MonoBehaviour {
    /// <summary>
    /// Read word config
    /// </summary>
    /// <param name="missionInfoDictionary">Mission info dictionary.</param>
    public static void ReadWordConfig(ref Dictionary<int, MissionInfo> missionInfoDictionary) {
        // The asset must exist under a Resources folder, and its text is what ToString returns
        // here.
        var file = Resources.Load ("XML/Words");
        string XmlText = file.ToString ();
        System.IO.TextReader reader = new System.IO.StringReader (XmlText);
        XDocument document = XDocument.Load (reader);
        Dictionary<int, MissionInfo> missionDict = new Dictionary<int, MissionInfo>();
        foreach (var element in document.Descendants("chapter")) {
            MissionInfo item = new MissionInfo ();
            // A chapter without a level gets -1.
            item.level = element.Attribute ("level") == null ? -1 : int.Parse (element.Attribute ("level").Value);

            // Every comma-separated item must be non-empty. Only its first character is read, and
            // it is kept if it is a letter, so "a,b,1" gives a and b.
            string[] characters = element.Attribute("characters").Value.Split(',');

            for (int i = 0; i < characters.Length; i++) {
                char c = characters[i][0];
                if(char.IsLetter(c)) {
                    item.characters.Add(c);
                }
            }


            // Empty pieces from doubled or trailing commas are skipped, so "cat,dog," gives two
            // answers.
            foreach (string s in element.Attribute("answers").Value.Split(',')) {
                if(!string.IsNullOrEmpty(s)) {
                    item.answers.Add(s);
                }
            }

            foreach (string s in element.Attribute("bonus").Value.Split(',')) {
                if(!string.IsNullOrEmpty(s)) {
                    item.prizes.Add(s);
                }
            }

            // Add throws on a repeated level, including two chapters that both lack a level and so
            // share -1.
            missionDict.Add (item.level, item);
        }
        // Assigning at the end keeps the caller from ever seeing a half-filled dictionary.
        missionInfoDictionary = missionDict;
        Debug.Log ("Read Word XML Successfully ! ! !");
    }

    /// <summary>
    /// Read level icon position config
    /// </summary>
    /// <param name="levelIconPosDictionary">Level icon position dictionary.</param>
    public static void ReadLevelIconPosConfig(ref Dictionary<int, Vector2> levelIconPosDictionary) {
        var file = Resources.Load ("XML/LevelIcons");
        string XmlText = file.ToString ();
        System.IO.TextReader reader = new System.IO.StringReader (XmlText);
        XDocument document = XDocument.Load (reader);
        Dictionary<int, Vector2> LevelIconPosDict = new Dictionary<int, Vector2>();
        foreach (var element in document.Descendants("levelIcon")) {
            int _level = int.Parse(element.Attribute("level").Value);           
            // Vector2.one stays as the position unless the attribute has exactly two parts.
            Vector2 pos = Vector2.one;
            string[] posValues = element.Attribute("position").Value.Split(',');

            // "0.5,1.25" gives (0.5, 1.25), while "3" or "1,2,3" leaves (1, 1).
            if(posValues.Length == 2) {
                // Read with the invariant culture, so the dot decimals read alike in every locale.
                float xValue = float.Parse(posValues[0], System.Globalization.CultureInfo.InvariantCulture);              
                float yValue = float.Parse(posValues[1], System.Globalization.CultureInfo.InvariantCulture);
                pos = new Vector2(xValue, yValue);
            }
            // A repeated level throws here.
            LevelIconPosDict.Add(_level, pos);
        }
        levelIconPosDictionary = LevelIconPosDict;
        Debug.Log ("Read Pos XML Successfully ! ! !");
    }
    /// <summary>
    /// Read daily puzzle maps config
    /// </summary>
    /// <param name="dailyPuzzleMissionDictionary">Daily puzzle mission dictionary.</param>
    public static void ReadDailyPuzzleMapsConfig(ref Dictionary<int, DailyPuzzleMissionInfo> dailyPuzzleMissionDictionary) {
        var file = Resources.Load ("XML/DailyPuzzleMaps");
        string XmlText = file.ToString ();
        System.IO.TextReader reader = new System.IO.StringReader (XmlText);
        XDocument document = XDocument.Load (reader);
        Dictionary<int, DailyPuzzleMissionInfo> missionDict = new Dictionary<int, DailyPuzzleMissionInfo>();
        foreach (var element in document.Descendants("puzzleMap")) {
            DailyPuzzleMissionInfo item = new DailyPuzzleMissionInfo ();
            item.level = element.Attribute ("level") == null ? -1 : int.Parse (element.Attribute ("level").Value);
            // A missing range becomes (0, 0). "2,5" becomes (2, 5), and both parts must parse as
            // integers.
            if (element.Attribute ("range") == null) {
                item.range = Vector2.zero;
            } else {
                string[] values = element.Attribute ("range").Value.Split(',');
                item.range = new Vector2(int.Parse(values[0]), int.Parse(values[1]));
            }
            string[] characters = element.Attribute("characters").Value.Split(',');
            for (int i = 0; i < characters.Length; i++) {
                char c = characters[i][0];
                if(char.IsLetter(c)) {
                    item.characters.Add(c);
                }
            }
            foreach (string s in element.Attribute("bonus").Value.Split(',')) {
                if(!string.IsNullOrEmpty(s)) {
                    item.prizes.Add(s);
                }
            }
            string[] maps = element.Attribute("maps").Value.Split(',');
            for (int i = 0; i < maps.Length; i++) {
                char c = maps[i][0];
                // Unlike the characters list, '0' is also kept, so "a,0,b,#" gives a, 0 and b.
                if(char.IsLetter(c) || c == '0') {
                    item.maps.Add(c);
                }
            }
            Dictionary<string, List<int>> answersDictionary = new Dictionary<string, List<int>> ();
            foreach (var answerElement in element.Descendants("answer")) {
                // An answer without content uses the empty string as its key. A second answer with
                // the same key throws at the Add below.
                string key = answerElement.Attribute ("content") == null ? string.Empty : answerElement.Attribute ("content").Value;
				List<int> posIndices = new List<int>();
                if(answerElement.Attribute ("posIndex") != null) {
                    // "0,3,6" gives [0, 3, 6]. Empty pieces are not skipped here, so a trailing
                    // comma makes int.Parse throw.
                    foreach (string s in answerElement.Attribute ("posIndex").Value.Split(',')) {
                        posIndices.Add(int.Parse(s));
                    }
                }
                answersDictionary.Add (key, posIndices);
            }
            item.answersDictionary = answersDictionary;
            // Levels must be unique across puzzle maps, as with chapters.
            missionDict.Add (item.level, item);
        }
        dailyPuzzleMissionDictionary = missionDict;
        Debug.Log ("Read DailyPuzzle XML Successfully ! ! !");
    }
}
