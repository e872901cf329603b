/*
 * Keeps the player's persistent data and writes it to a binary save file. SaveData is a lazily
 * created singleton. Its constructor picks a per-platform base folder, makes sure the SaveFile
 * folder exists and loads the file; if loading fails, it sets defaults and writes a fresh file.
 * Loading goes through a binder that limits which types may be rebuilt, and then LoadData makes
 * the loaded RatData the live m_SaveData. Game code changes m_SaveData and appends GameRecord
 * snapshots with SaveGameRecord, and it must call Save to put them on disk.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//세이브 폴더 생성과 데이타 파일을 생성한다. 컴퓨터에서.

[Serializable]
public class BuildRecord
{
    /// <summary>
    /// SaveGameRecord fills one of these per building. Only one of Description and DescriptUpgrade
    /// gets a value, chosen by Level.
    /// </summary>
    public string Name;
    public int Level;
    public int Gold;
    public string Description;
    public string DescriptUpgrade;
    public int Index;
    public int BuildWave;
    public int LevelUpWave;
    public int ActiveTime;
    public int ActiveNum;
}

/// <summary>
/// One finished-game snapshot, built by SaveGameRecord and appended to RatData.List_GameRecord. It
/// is stored inside the save file, so every field type must pass SaveDataBinder when loading.
/// </summary>
[Serializable]
public class GameRecord
{
    public int PlayerNum;     //스킨
    public int WaveNum;       //웨이브
    public float PlayTime;    //플레이타임
    public int Score;
    public int Gold;
    public int CurPop;
    public int MaxPop;
    public bool Clear;
    public bool Upload;

    /// <summary>
    /// Holds the m_CardRecord of every card from the current, ready, shown and dropped piles, in
    /// that order.
    /// </summary>
    public List<CardRecord> List_Card = new List<CardRecord>();
    public List<BuildRecord> List_Building = new List<BuildRecord>();
    public List<int> List_Advisor = new List<int>();

    //플레이한 시간
    public int Year;
    public int Month;
    public int Day;
    public int Hour;
    public int Minute;
    public int Second;
}

/// <summary>
/// The whole save-file payload: settings, unlock flags, scores and the game history. The
/// initializers fix the array lengths at 50 enemy flags, 20 scores, 20 leader flags, 80 leader-card
/// flags, 20 hero levels and 50 achievement flags.
/// </summary>
[Serializable]
public class RatData
{
    public string GameID;
    public bool TutorialSkip = false;      //튜토리얼 스킵유무
    public bool CardNumLook = false;       //카드들의 수를 보이게 할것인가.

    public float AllSoundVolume = 1.0f; //// 전체 ////
    public float BgmVolume = 1.0f;      //// 배경 ////
    public float SfxVolume = 1.0f;      //// 효과 ////

    public bool FullScreen = true; //풀스크린인가?
    public bool VSync = true;      //BorderLess : true / Window : false
    public int ResolutionIndex = 0;//해상도 인덱스

    public bool HPLook = true;   //HP수치 띄우기
    public int LanguageIndex = 0; //설정에서 고른 언어
    /// <summary>
    /// Defaults to 1. DataInit sets it to 0 for the Steam language "koreana" and to 1 for any other
    /// language.
    /// </summary>
    public int LoadLanguageIndex = 1;
    public int ClearWaveNum = 0;
    public bool[] EnemyLock = new bool[50]; //GameRule
    public int[] Score = new int[20]; //랭크 점수.
    public bool[] Lock_Leader = new bool[20]; //LeaderSkinRule
    public bool[] Lock_LeaderCard = new bool[80]; //리더 스킨 해금 3장씩.
    public int[] Level_Hero = new int[20]; //보유중인 용사 레벨

    public List<GameRecord> List_GameRecord = new List<GameRecord>();

    public bool[] AchievmentLock = new bool[50];      //업적 해금유무.

    /// <summary>
    /// Sets every lock flag to true and every score and hero level to 0, so a new RatData starts
    /// fully locked. The zero loops repeat the arrays' default values.
    /// </summary>
    public RatData()
    {
        for (int i = 0; i < EnemyLock.Length; ++i)
        {
            EnemyLock[i] = true;
        }

        for (int i = 0; i < Score.Length; ++i)
        {
            Score[i] = 0;
        }

        for (int i = 0; i < Lock_Leader.Length; ++i)
        {
            Lock_Leader[i] = true;
        }

        for (int i = 0; i < Lock_LeaderCard.Length; ++i)
        {
            Lock_LeaderCard[i] = true;
        }

        for (int i = 0; i < Level_Hero.Length; ++i)
        {
            Level_Hero[i] = 0;
        }

        for (int i = 0; i < AchievmentLock.Length; ++i)
        {
            AchievmentLock[i] = true;
        }
    }

    /// <summary>
    /// Resets progress to the state of a new RatData and also empties the game history and
    /// ClearWaveNum. GameID and the audio, display and language settings are kept. Example: with
    /// BgmVolume 0.4 and three records, after Init BgmVolume is still 0.4 and List_GameRecord is
    /// empty.
    /// </summary>
    public void Init()
    {
        List_GameRecord.Clear();

        for (int i = 0; i < EnemyLock.Length; ++i)
        {
            EnemyLock[i] = true;
        }
        ClearWaveNum = 0;

        for (int i = 0; i < Score.Length; ++i)
        {
            Score[i] = 0;
        }

        for (int i = 0; i < Lock_Leader.Length; ++i)
        {
            Lock_Leader[i] = true;
        }

        for (int i = 0; i < Lock_LeaderCard.Length; ++i)
        {
            Lock_LeaderCard[i] = true;
        }

        for (int i = 0; i < Level_Hero.Length; ++i)
        {
            Level_Hero[i] = 0;
        }

        for (int i = 0; i < AchievmentLock.Length; ++i)
        {
            AchievmentLock[i] = true;
        }
    }
}

public class SaveData
{
    #region 인스턴스 부분
    static SaveData _instance = null;
    /// <summary>
    /// The object is created on first access. Because the constructor loads or writes the save
    /// file, the first read of Instance does disk I/O.
    /// </summary>
    public static SaveData Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SaveData();
            }
            return _instance;
        }
    }
    #endregion

    #region 파일
    /// <summary>
    /// This field is static and shared. After a successful Load, it and m_SaveData refer to the
    /// same RatData object, so a change made through either one shows up in both.
    /// </summary>
    public static RatData m_LoadData = new RatData();
    public static bool IsDemo = true;
    public static int m_SkinIdx = 0; //멀티게임에서 사용.

    /// <summary>
    /// This path is relative to m_PlatformPath, which comes from dataPath or persistentDataPath;
    /// the leading slash joins the two.
    /// </summary>
    const string m_FilePath = "/SaveFile/DataFile2.dat";
    const string m_BackUpFilePath = "/SaveFile/backup/DataFile2.dat"; //백업 이름도 바꿔줌.

    private string m_PlatformPath;
    /// <summary>
    /// SaveGameRecord reads this value as the record's PlayerNum.
    /// </summary>
    public static LeaderKind LeaderIndex; //선택한 리더 변수
    public static bool LeaderCheck; //선택한 스킨 중복 체크.
    #endregion

    public RatData m_SaveData = new RatData();

    public GameResult m_GameResult;

    private string R_Path;

    const string m_RecordName = "GameRecord";

    /// <summary>
    /// 세이브 파일에서 허용된 타입만 역직렬화
    /// </summary>
    sealed class SaveDataBinder : System.Runtime.Serialization.SerializationBinder
    {
        /// <summary>
        /// BinaryFormatter calls this for each type named in the stream. Throwing here aborts
        /// Deserialize, so a file that names any type rejected by IsAllowed cannot be loaded.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !IsAllowed(type))
            {
                throw new System.Runtime.Serialization.SerializationException("허용되지 않은 타입 : " + typeName);
            }
            return type;
        }

        /// <summary>
        /// This check is recursive. Example: List&lt;GameRecord&gt; passes as a
        /// System.Collections.Generic type from the core library whose argument, GameRecord, lives
        /// in RatData's assembly. bool[] passes through its element type, bool.
        /// </summary>
        static bool IsAllowed(Type type)
        {
            if (type.IsArray)
            {
                return IsAllowed(type.GetElementType());
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime))
            {
                return true;
            }
            // Any type compiled into the same assembly as RatData passes, not only the save
            // classes.
            if (type.Assembly == typeof(RatData).Assembly)
            {
                return true;
            }
            if (type.IsGenericType && type.Namespace == "System.Collections.Generic" && type.Assembly == typeof(List<int>).Assembly)
            {
                foreach (Type arg in type.GetGenericArguments())
                {
                    if (!IsAllowed(arg))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Android stores data under persistentDataPath and other platforms under dataPath. The
    /// SaveFile folder must exist before Load or Save open files inside it.
    /// </summary>
    public SaveData()
    {
        string path = Application.dataPath + "/SaveFile";
        if (Application.platform == RuntimePlatform.Android)
        {
            m_PlatformPath = Application.persistentDataPath;
            path = Application.persistentDataPath + "/SaveFile";
        }
        else
        {
            m_PlatformPath = Application.dataPath;
            path = Application.dataPath + "/SaveFile";
        }

        if (!System.IO.Directory.Exists(path))
        {
            System.IO.Directory.CreateDirectory(path);
        }

        // A missing file or a null result leads to defaults. DataInit adjusts the language of
        // m_SaveData, and Save writes it out so the next run can load it.
        if (!Load())
        {
            DataInit();
            Save();
        }
    }

    //스팀 인증 이후에 한번 불러줄것
    private void DataInit()
    {
        // R_Path points at the Log folder under the platform path, the same folder that
        // Log_Controller uses.
        R_Path = string.Empty;
        R_Path = m_PlatformPath + "/Log";
        if (!System.IO.Directory.Exists(R_Path))
        {//경로에 폴더가 없으면
            System.IO.Directory.CreateDirectory(R_Path);
        }

        //스팀 인증이 완료된 이후에.
        if (SteamManager.m_SteamEnable)
        {
            // Without Steam, the language keeps the RatData default of 1. With Steam, "koreana"
            // maps to 0, and every other value, "english" included, maps to 1.
            SteamManager.Instance.FirstCall(); //스팀 AppID로 언어 설정
            string steamLanguage = Steamworks.SteamApps.GetCurrentGameLanguage();

            if (steamLanguage == "koreana") {
                m_SaveData.LoadLanguageIndex = 0;
            }
            else if (steamLanguage == "english") {
                m_SaveData.LoadLanguageIndex = 1;
            }
            else {
                m_SaveData.LoadLanguageIndex = 1;
            }
        }
    }

    #region 게임 저장
    /// <summary>
    /// Returns true only when the file exists and deserializes to a non-null RatData. The binder is
    /// set before Deserialize so that its type checks cover the whole stream.
    /// </summary>
    public bool Load()
    {
        if (System.IO.File.Exists(m_PlatformPath + m_FilePath))
        {
            Log_Controller.Log("Version 1.0.1103");
            Log_Controller.Log("DataPath :" + m_PlatformPath + m_FilePath);
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf 
                = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            bf.Binder = new SaveDataBinder();
            System.IO.FileStream file = System.IO.File.Open(m_PlatformPath + m_FilePath, System.IO.FileMode.Open);

            m_LoadData = (RatData)bf.Deserialize(file);
            if (m_LoadData == null)
            {
                file.Close();
                Log_Controller.Log("저장된 데이터가 없습니다.");
                return false;
            }
            file.Close();
            // LoadData runs before returning true, so m_SaveData already holds the loaded object.
            LoadData();
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// File.Create truncates any existing file, so each call rewrites all of m_SaveData. No binder
    /// is set here because the binder only affects reading.
    /// </summary>
    public void Save()
    {
        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf
            = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        System.IO.FileStream file = System.IO.File.Create(m_PlatformPath + m_FilePath);
        bf.Serialize(file, m_SaveData);
        file.Close();
        Log_Controller.Log("Save() : 데이터 저장 성공");
    }

    /// <summary>
    /// Writes a copy of m_SaveData to the backup path in Save's format, inside the branch that
    /// creates the backup folder.
    /// </summary>
    public void SaveBackUp() //Back_Up (뒤로 업)시키는 코드.
    {
        if (!System.IO.Directory.Exists(m_PlatformPath + "/SaveFile/backup"))
        {//경로에 폴더가 없으면
            System.IO.Directory.CreateDirectory(m_PlatformPath + "/SaveFile/backup");

            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf
                = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            System.IO.FileStream file = System.IO.File.Create(m_PlatformPath + m_BackUpFilePath);
            bf.Serialize(file, m_SaveData);
            file.Close();
            Log_Controller.Log("SaveBackUp() : 백업 데이터 저장 성공");
        }
    }
    #endregion

    #region 리플레이 저장
    /// <summary>
    /// Builds a GameRecord from the live state held by GameMgr.Instance and appends it to
    /// m_SaveData in memory only; Save must follow for the record to reach disk. Upload starts as
    /// false.
    /// </summary>
    public void SaveGameRecord()
    {
        GameRecord GR = new GameRecord();
        GR.Year = System.DateTime.Now.Year;
        GR.Month = System.DateTime.Now.Month;
        GR.Day = System.DateTime.Now.Day;
        GR.Hour = System.DateTime.Now.Hour;
        GR.Minute = System.DateTime.Now.Minute;
        GR.Second = System.DateTime.Now.Second;

        GR.PlayerNum = (int)LeaderIndex;
        GR.WaveNum = GameMgr.Instance._WaveMgr.m_WaveIndex;
        GR.Score = GameMgr.Instance._EventMgr.m_GOevent.m_GameOverUI.m_Score;
        GR.Gold = GameMgr.Instance._GoldUI.m_GoldValue;
        GR.CurPop = GameMgr.Instance._PopUI.m_CurPopNum;
        GR.MaxPop = GameMgr.Instance._PopUI.m_MaxPopNum;
        GR.PlayTime = GameMgr.Instance._EventMgr.m_Time;
        GR.Clear = GameMgr.Instance._EventMgr.m_ClearCheck;
        GR.Upload = false;

        // The cards are gathered from four lists in a fixed order: current, ready, shown, then
        // dropped.
        for (int i = 0; i < GameMgr.Instance._CurDeck.CurCardList.Count; ++i)
        {
            GR.List_Card.Add(GameMgr.Instance._CurDeck.CurCardList[i].m_CardRecord);
        }

        for (int i = 0; i < GameMgr.Instance._CurDeck.ReadyCardList.Count; ++i)
        {
            GR.List_Card.Add(GameMgr.Instance._CurDeck.ReadyCardList[i].m_CardRecord);
        }

        for (int i = 0; i < GameMgr.Instance._CurDeck.ShowCardList.Count; ++i)
        {
            GR.List_Card.Add(GameMgr.Instance._CurDeck.ShowCardList[i].m_CardRecord);
        }


        for (int i = 0; i < GameMgr.Instance._DropDeck.DropCardList.Count; ++i)
        {
            GR.List_Card.Add(GameMgr.Instance._DropDeck.DropCardList[i].m_CardRecord);
        }

        for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_Building.Count; ++i)
        {
            BuildRecord BR = new BuildRecord();
            BR.Name = GameMgr.Instance._BuildingMgr.List_Building[i].m_CardInfo.Name;
            BR.Level = GameMgr.Instance._BuildingMgr.List_Building[i].m_CardInfo.Level;
            BR.Gold = GameMgr.Instance._BuildingMgr.List_Building[i].ATT_Gold;
            BR.BuildWave = GameMgr.Instance._BuildingMgr.List_Building[i].BuildWave;
            BR.LevelUpWave = GameMgr.Instance._BuildingMgr.List_Building[i].LevelUpWave;
            // Seconds since the building's StartTime, using the play time cut to an int. Example:
            // a PlayTime of 125.7 and a StartTime of 40 give 125 - 40 = 85.
            BR.ActiveTime = (int)GR.PlayTime - GameMgr.Instance._BuildingMgr.List_Building[i].StartTime;
            BR.Index = GameMgr.Instance._BuildingMgr.List_Building[i].m_BuildIndex;
            // Level 1 buildings keep the save description and higher levels keep the upgrade
            // description; the other field stays null.
            if (GameMgr.Instance._BuildingMgr.List_Building[i].m_CardInfo.Level == 1)
            {
                BR.Description = GameMgr.Instance._BuildingMgr.List_Building[i].m_CardInfo.DescriptSave;
            }
            else
            {
                BR.DescriptUpgrade = GameMgr.Instance._BuildingMgr.List_Building[i].m_CardInfo.DescriptUpgrade;
            }
            GR.List_Building.Add(BR);
        }

        // Advisors are stored only by their m_index values.
        for (int i = 0; i < GameMgr.Instance._AdvisorUI.List_AdIcon.Count; ++i)
        {
            GR.List_Advisor.Add(GameMgr.Instance._AdvisorUI.List_AdIcon[i].m_index);
        }

        m_SaveData.List_GameRecord.Add(GR);
    }
    #endregion

    #region 데이타 로드/ save 초기화
    /// <summary>
    /// Replaces any null array with a fresh one of the standard length, filled with false or 0, and
    /// then makes the loaded object live. A file stored without these arrays loads with every
    /// leader flag and leader-card flag false.
    /// </summary>
    public void LoadData()
    {
        if (m_LoadData.Score == null) m_LoadData.Score = new int[20];
        if (m_LoadData.Lock_Leader == null) m_LoadData.Lock_Leader = new bool[20]; ;
        if (m_LoadData.Lock_LeaderCard == null) m_LoadData.Lock_LeaderCard = new bool[80];
        if (m_LoadData.Level_Hero == null) m_LoadData.Level_Hero = new int[20];
        m_SaveData = m_LoadData;
        Log_Controller.Log("LoadData() : 데이터 로드 성공");
    }

    /// <summary>
    /// Does nothing when no save file exists. Otherwise it resets progress with Init and rewrites
    /// the file at once.
    /// </summary>
    public void SaveFileInit()
    {
        if (System.IO.File.Exists(m_PlatformPath + m_FilePath))
        {
            m_SaveData.Init();
            Save();
        }
    }
    #endregion
}
