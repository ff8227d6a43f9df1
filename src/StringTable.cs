/*
 * Serves localized UI strings that are loaded lazily from a JSON text asset. StringInfo holds one
 * language's strings, and StringTable keeps an array of them with one element per language. Each
 * static getter loads the asset on first use, then returns its field from the element at index
 * LanguageSet. ReadFromJson deserializes the array, picks the language from the system setting,
 * and copies that language's tips into Tips.
 */
using UnityEngine;
using Newtonsoft.Json;
using UnityEngine.UI;

/// <summary>
/// Holds one language's strings. Deserialization fills each public field from the JSON key of the
/// same name, so renaming a field requires the same rename in the asset. A key missing from an
/// object leaves that field null, and its getter then returns null.
/// </summary>
public class StringInfo
{
    public string Attack;
    public string Expansion;
    public string Takeover;
    public string Connect;
    public string Connecting;
    public string Rank;
    public string Back;

    public string Jumping;
    public string Turning;
    public string Bombing;
    public string Eating;
    public string FeedingFlowers;
    public string Commanding;

    public string Action;
    public string Testing;

    public string Won;
    public string Lost;

    public string Tutorial;

    public string JumpingDescription;
    public string TurningDescription;
    public string EatingDescription;
    public string FeedingFlowerDescription;
    public string CommandingDescription;
    public string TestingDescription;
    public string BombingDescription;

    public string AttackCommandIssued;
    public string ExpansionCommandIssued;
    public string TakeorverCommandIssued;

    public string AttackCommandCarriedOut;
    public string ExpansionCommandCarriedOut;
    public string TakeoverCommandCarriedOut;
    public string PressActionToNextCommand;

    public string ExitQuestion;
    public string Yes;
    public string No;

    /// <summary>
    /// ReadFromJson copies these thirteen tip fields into Tips in order, from Tip_1 in slot 0 to
    /// Tip_13 in slot 12.
    /// </summary>
    public string Tip_1;
    public string Tip_2;
    public string Tip_3;
    public string Tip_4;
    public string Tip_5;
    public string Tip_6;
    public string Tip_7;
    public string Tip_8;
    public string Tip_9;
    public string Tip_10;
    public string Tip_11;
    public string Tip_12;
    public string Tip_13;
}

public class StringTable
{
    /// <summary>
    /// Each value is an index into stringInfos, so the JSON array must list the en_US object first
    /// and the ko_KR object second. Adding a language means adding a member here and an element at
    /// the matching position in the array.
    /// </summary>
    public enum ELanguage
    {
        en_US = 0,
        ko_KR,
    }

    /// <summary>
    /// This fixed list does not depend on LanguageSet, so it is the same whatever language is set.
    /// </summary>
    public static readonly string[] Names = new string[]
    {
        "Clifton", "Darrin", "Izaiah", "Byron", "Isaac", "Toby", "Ari", "Javier", "Damian", "Freddy",
        "Nicholas", "Clay", "Pranav", "Ben", "Humberto","Dayton", "Ramon", "Marquez", "Ross", "Roderick",
        "Avery", "Giovanny", "Peyton", "Rene", "Irvin","Lewis", "Lee", "Steven", "Junior", "Kelvin", "Ruben",
        "강나루", "고은별", "구하람", "남솔비", "노다온", "도가람", "류새봄", "마찬루", "명하율", "방소담",
        "배온유", "변가온", "봉다솜", "석보라", "설아름", "성바다", "송이슬", "신누리", "안초롱", "엄가비",
        "여솔채", "오한별", "우다빈", "원새얀", "위보미", "윤겨울", "은하솔", "인라온", "전이든", "정미르",
        "제하루", "지나린", "차온새", "천소이", "탁가을", "태윤슬", "편슬아", "표다올", "하늘채", "허마음",
        "현보늬", "홍채록", "황새벽", "국하랑", "길라희", "나봄이", "단미소", "맹꽃님", "모해솔", "백로아",
        "옥한결", "육단비"
    };
    
    /// <summary>
    /// ReadFromJson fills this with one StringInfo per language, in JSON array order, and it is
    /// null before the first load. If the index is past the end, for example ko_KR when the asset
    /// holds one object, a getter throws.
    /// </summary>
    public static StringInfo[] stringInfos;

    /// <summary>
    /// Defaults to en_US (0). ReadFromJson overwrites it on Korean or English systems, so a value
    /// set before the first getter call survives only on other system languages.
    /// </summary>
    public static ELanguage LanguageSet{get; set;}

    /// <summary>
    /// The getters set this flag after ReadFromJson returns; ReadFromJson does not set it. Calling
    /// ReadFromJson directly therefore leaves it false, and the next getter loads the asset again.
    /// </summary>
    static bool isLoad = false;

    #region Getter & Setter
    /// <summary>
    /// Every getter follows this pattern: load on first access, then return the field of the same
    /// name from stringInfos[(int)LanguageSet]. With ko_KR the index is 1, which selects the second
    /// object in the JSON array.
    /// </summary>
    public static string Attack
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                // The flag is set only after ReadFromJson returns, so if the load throws, it stays
                // false and the next access tries again.
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].Attack;
        }
    }
    public static string Expansion
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].Expansion;
        }
    }
    public static string Takeover
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].Takeover;
        }
    }
    /// <summary>
    /// LanguageSet is read on every call rather than cached. Changing it after loading changes what
    /// this getter and every other getter return from then on.
    /// </summary>
    public static string Connect
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].Connect;
        }
    }
    public static string Connecting
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].Connecting;
        }
    }

    public static string Rank
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].Rank;
        }
    }
    /// <summary>
    /// There is no setter. A string changes only through the asset or by replacing stringInfos,
    /// which is public and read fresh on each access.
    /// </summary>
    public static string Back
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].Back;
        }
    }
    public static string Jumping
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].Jumping;
        }
    }
    public static string Turning
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].Turning;
        }
    }
    /// <summary>
    /// Values come back exactly as stored, with no trimming and no fallback to another language. A
    /// null or empty field in the chosen language reaches the caller unchanged.
    /// </summary>
    public static string Bombing
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].Bombing;
        }
    }
    public static string Eating
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].Eating;
        }
    }
    public static string FeedingFlowers
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].FeedingFlowers;
        }
    }
    public static string Commanding
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].Commanding;
        }
    }
    public static string Action
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].Action;
        }
    }
    public static string Testing
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].Testing;
        }
    }

    /// <summary>
    /// Any getter can trigger the load, so the first string read pays for Resources.Load and for
    /// deserializing the whole array.
    /// </summary>
    public static string Won
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].Won;
        }
    }
    public static string Lost
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].Lost;
        }
    }

    public static string Tutorial
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].Tutorial;
        }
    }

    public static string JumpingDescription
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].JumpingDescription;
        }
    }
    public static string TurningDescription
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].TurningDescription;
        }
    }
    public static string EatingDescription
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].EatingDescription;
        }
    }
    /// <summary>
    /// Reads the FeedingFlowerDescription field, which is separate from the FeedingFlowers field
    /// read above.
    /// </summary>
    public static string FeedingFlowerDescription
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].FeedingFlowerDescription;
        }
    }
    public static string CommandingDescription
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].CommandingDescription;
        }
    }
    public static string TestingDescription
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].TestingDescription;
        }
    }
    public static string BombingDescription
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].BombingDescription;
        }
    }

    public static string AttackCommandIssued
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].AttackCommandIssued;
        }
    }
    public static string ExpansionCommandIssued
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].ExpansionCommandIssued;
        }
    }
    /// <summary>
    /// The property, the field and the JSON key all share this spelling, so all three must change
    /// together.
    /// </summary>
    public static string TakeorverCommandIssued
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].TakeorverCommandIssued;
        }
    }

    public static string AttackCommandCarriedOut
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].AttackCommandCarriedOut;
        }
    }
    public static string ExpansionCommandCarriedOut
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].ExpansionCommandCarriedOut;
        }
    }

    public static string TakeoverCommandCarriedOut
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].TakeoverCommandCarriedOut;
        }
    }
    public static string PressActionToNextCommand
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].PressActionToNextCommand;
        }
    }

    /// <summary>
    /// The canvas dialog reads this each time it is enabled in Menu or Tutorial, so a language
    /// change shows the next time the dialog opens.
    /// </summary>
    public static string ExitQuestion
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].ExitQuestion;
        }
    }
    /// <summary>
    /// The dialog reads this once in Awake to label its button. Unlike ExitQuestion, the label does
    /// not follow later changes to LanguageSet, and the same holds for No.
    /// </summary>
    public static string Yes
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].Yes;
        }
    }
    public static string No
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].No;
        }
    }
    /// <summary>
    /// Reads the live table with the current LanguageSet, while Tips holds copies taken at load
    /// time. For example, on a Korean system Tips[0] stays Korean after LanguageSet is set to
    /// en_US, while Tip_1 becomes English.
    /// </summary>
    public static string Tip_1
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].Tip_1;
        }
    }
    public static string Tip_2
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].Tip_2;
        }
    }
    public static string Tip_3
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].Tip_3;
        }
    }
    public static string Tip_4
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].Tip_4;
        }
    }
    public static string Tip_5
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].Tip_5;
        }
    }
    public static string Tip_6
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].Tip_6;
        }
    }
    public static string Tip_7
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].Tip_7;
        }
    }
    public static string Tip_8
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].Tip_8;
        }
    }
    public static string Tip_9
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].Tip_9;
        }
    }
    public static string Tip_10
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].Tip_10;
        }
    }
    public static string Tip_11
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].Tip_11;
        }
    }
    public static string Tip_12
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].Tip_12;
        }
    }
    /// <summary>
    /// Tips has exactly thirteen slots, so a fourteenth tip needs a new field, a new getter and a
    /// larger array in ReadFromJson.
    /// </summary>
    public static string Tip_13
    {
        get
        {
            if (!isLoad)
            {
                ReadFromJson();
                isLoad = true;
            }
            return stringInfos[(int)LanguageSet].Tip_13;
        }
    }

    /// <summary>
    /// Null until the first load, because only ReadFromJson fills it. The public setter lets
    /// callers replace it until the next ReadFromJson call overwrites it.
    /// </summary>
    public static string[] Tips{get; set;}

    #endregion

    /// <summary>
    /// Reloads every time it is called. It rereads the asset, replaces stringInfos, may reset
    /// LanguageSet from the system language, and rebuilds Tips.
    /// </summary>
    public static void ReadFromJson()
    {
        // Resources.Load looks for an asset named StringInfo in a Resources folder. If the asset
        // is missing or is not a TextAsset, the cast gives null and reading text throws.
        TextAsset textAsset = Resources.Load("StringInfo") as TextAsset;
        stringInfos = JsonConvert.DeserializeObject<StringInfo[]>(textAsset.text);
        // Only Korean and English change LanguageSet. Any other system language, such as French,
        // falls to default and keeps the current value, which is en_US unless it was set earlier.
        switch(Application.systemLanguage)
        {
            case SystemLanguage.Korean:
            {
                LanguageSet = ELanguage.ko_KR;
                break;
            }
            case SystemLanguage.English:
            {
                LanguageSet = ELanguage.en_US;
                break;
            }
            default:
            {
                break;
            }
        }

        // Tips is built from the language chosen just above, so it matches LanguageSet only as it
        // stood at load time.
        Tips = new string[13];
        Tips[0] = stringInfos[(int)LanguageSet].Tip_1;
        Tips[1] = stringInfos[(int)LanguageSet].Tip_2;
        Tips[2] = stringInfos[(int)LanguageSet].Tip_3;
        Tips[3] = stringInfos[(int)LanguageSet].Tip_4;
        Tips[4] = stringInfos[(int)LanguageSet].Tip_5;
        Tips[5] = stringInfos[(int)LanguageSet].Tip_6;
        Tips[6] = stringInfos[(int)LanguageSet].Tip_7;
        Tips[7] = stringInfos[(int)LanguageSet].Tip_8;
        Tips[8] = stringInfos[(int)LanguageSet].Tip_9;
        Tips[9] = stringInfos[(int)LanguageSet].Tip_10;
        Tips[10] = stringInfos[(int)LanguageSet].Tip_11;
        Tips[11] = stringInfos[(int)LanguageSet].Tip_12;
        Tips[12] = stringInfos[(int)LanguageSet].Tip_13;
        // Logs the first tip of the chosen language to the Unity console on every load.
        Debug.Log(Tips[0]);
    }
}
