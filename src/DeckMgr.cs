/*
 * Builds and serves the pools of card ids the game draws from. On Awake it loads card rows from
 * the language's sheets of m_Card_DB into List_CardDB and List_CardUpDB. It then builds the
 * unlocked-id list and sorts those ids into per-type and per-rarity lists; this order matters
 * because the sorting looks each id up in List_CardDB by position. The draw methods pick uniformly
 * from those lists: GetRarityIndex turns wave progress into a rolled rarity, and the typed draws
 * fall back to lower rarities when a list is empty. UnlockCard and UnlockLCard clear leader lock
 * flags in the save data and return the freed ids without changing List_CardUnlock.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class DeckMgr : MonoBehaviour {
    public Card_DB8 m_Card_DB;             //카드 딜비
    public CurDeck m_CurDeck;               //현재덱에 대한 정보

    /// <summary>
    /// Base card rows, one per row of the base sheet for the current language; the rest of the
    /// class uses a card id directly as its position in this list.
    /// </summary>
    [HideInInspector]
    public List<CardInfo> List_CardDB = new List<CardInfo>();
    /// <summary>
    /// Upgraded card rows, built from the odd-numbered sheet in the same row order as List_CardDB.
    /// </summary>
    [HideInInspector]
    public List<CardInfo> List_CardUpDB = new List<CardInfo>();

    /// <summary>
    /// Ids of cards that may be drawn. It is filled once in Awake and then read by MakeKindList and
    /// GetRandomIndex; the unlock methods consult it only to warn about duplicates.
    /// </summary>
    [HideInInspector]
    public List<int> List_CardUnlock = new List<int>();
    //해금된 카드의 딜비 인덱스 번호 리스트.

    [HideInInspector]
    public List<int>[] List_Product = new List<int>[5];
    /// <summary>
    /// List_Product, this array, List_Build and List_Army share one layout: slots 0 to 3 hold ids
    /// of rarity 1 to 4, and slot 4 holds every id of that type. Each slot only gets its list in
    /// Awake, so none can be read before it runs.
    /// </summary>
    [HideInInspector]
    public List<int>[] List_Admin = new List<int>[5];
    [HideInInspector]
    public List<int>[] List_Build = new List<int>[5];
    [HideInInspector]
    public List<int>[] List_Army = new List<int>[5];
    /// <summary>
    /// Four lists, one per rarity 1 to 4, holding unlocked ids of every type, including Disturb
    /// cards, which land in no type array.
    /// </summary>
    [HideInInspector]
    public List<int>[] List_Rarity = new List<int>[4];

    public Text[] m_CardType;           //카드 덱에 따른 카드 갯수 텍스트

    public bool m_UseGuardCheck;

    /// <summary>
    /// Creates the empty pool lists, registers this instance on the GameMgr singleton, syncs the
    /// localization language with the saved LanguageIndex and clears any selected card, then fills
    /// the pools. The draw methods depend on all of this having run.
    /// </summary>
    void Awake() {
        m_UseGuardCheck = false;
        for(int i = 0; i < List_Product.Length; i++)
        {
            List_Product[i] = new List<int>();
        }
        for (int i = 0; i < List_Admin.Length; i++)
        {
            List_Admin[i] = new List<int>();
        }
        for (int i = 0; i < List_Build.Length; i++)
        {
            List_Build[i] = new List<int>();
        }
        for (int i = 0; i < List_Army.Length; i++)
        {
            List_Army[i] = new List<int>();
        }

        for (int i = 0; i < List_Rarity.Length; i++)
        {
            List_Rarity[i] = new List<int>();
        }

        GameMgr.Instance._DeckMgr = this;
        // LanguageIndex 0 selects Korean and 1 selects English; the same index picks the sheets in
        // MakeCardList, so I2 text and card text match. Any other value changes neither.
        if (SaveData.Instance.m_SaveData.LanguageIndex == 0)
        {
            if (I2.Loc.LocalizationManager.CurrentLanguage != "Korean")
            {
                I2.Loc.LocalizationManager.CurrentLanguage = "Korean";
            }
        }
        else if (SaveData.Instance.m_SaveData.LanguageIndex == 1)
        {
            if (I2.Loc.LocalizationManager.CurrentLanguage != "English")
            {
                I2.Loc.LocalizationManager.CurrentLanguage = "English";
            }
        }
        GameMgr.Instance.SelectOfShowCardID = 0;
        GameMgr.Instance.SelectOfCard = null;
        // MakeCardList has to come first because MakeKindList reads List_CardDB at each unlocked
        // id.
        MakeCardList();
        MakeUnlockCardList();
        MakeKindList();

    }
    /// <summary>
    /// Runs after Awake has filled the pools, then builds the current deck and the starting wall
    /// through the other managers.
    /// </summary>
    void Start() {
        m_CurDeck.MakeCurDeck();
        GameMgr.Instance._GroundTileMgr.MakeStartWall();
    }

    void MakeUnlockCardList()
    {
        // Base pool: ids 1 to 79 except 21 (id 0 is skipped too), then the fixed extra ids added
        // below. Ids between them, such as 80, are left out.
        for (int i = 0; i <= 79; i++)
        {
            if (i != 0 && i != 21)
                List_CardUnlock.Add(i);
        }
        List_CardUnlock.Add(81); List_CardUnlock.Add(82); List_CardUnlock.Add(83);//기사
        List_CardUnlock.Add(87); List_CardUnlock.Add(88);
        List_CardUnlock.Add(91);
        List_CardUnlock.Add(93);
        List_CardUnlock.Add(95);
        List_CardUnlock.Add(97);
        List_CardUnlock.Add(100); List_CardUnlock.Add(101);
        List_CardUnlock.Add(105);
        List_CardUnlock.Add(107); List_CardUnlock.Add(108); List_CardUnlock.Add(109); List_CardUnlock.Add(110);
        List_CardUnlock.Add(112); List_CardUnlock.Add(113); List_CardUnlock.Add(114); List_CardUnlock.Add(115); List_CardUnlock.Add(116); List_CardUnlock.Add(117); List_CardUnlock.Add(118); List_CardUnlock.Add(119);
        List_CardUnlock.Add(122);
        List_CardUnlock.Add(126);
        List_CardUnlock.Add(130); List_CardUnlock.Add(131); List_CardUnlock.Add(132);
        List_CardUnlock.Add(135);
        List_CardUnlock.Add(139);
        List_CardUnlock.Add(141); List_CardUnlock.Add(142); List_CardUnlock.Add(143); List_CardUnlock.Add(145); List_CardUnlock.Add(146); List_CardUnlock.Add(147); List_CardUnlock.Add(148); List_CardUnlock.Add(149); List_CardUnlock.Add(150);
        List_CardUnlock.Add(155);//총기제작(듀얼 거너)
        List_CardUnlock.Add(158);
        List_CardUnlock.Add(161);
        List_CardUnlock.Add(162);
        List_CardUnlock.Add(163);

        // Ids are removed again only in demo mode. This covers cards tied to a set achievement
        // lock flag and cards of each leader step whose lock flag is still set.
        if (SaveData.IsDemo)
        {
            // Stops at the shorter of the two arrays. A Lock_AchCard entry of 0 removes nothing.
            for (int i = 0; i < Defines.Lock_AchCard.Length && i < SaveData.Instance.m_SaveData.AchievmentLock.Length; i++)
            {
                if (SaveData.Instance.m_SaveData.AchievmentLock[i] && Defines.Lock_AchCard[i] != 0)
                {
                    if (List_CardUnlock.Contains(Defines.Lock_AchCard[i]))
                    {
                        List_CardUnlock.Remove(Defines.Lock_AchCard[i]);
                    }
                }
            }
            // Lock_LeaderCard holds four step flags per Defines table: Lock_Merchant at 0 to 3,
            // Lock_General 4 to 7, Lock_Builder 8 to 11, Lock_Scientist 12 to 15, Lock_Magician 16
            // to 19 and Lock_Mate 20 to 23. Step i removes the four ids in row i of its table; for
            // example, flag 9 set removes Lock_Builder[1, 0..3].
            for (int i = 0; i < 4; i++)//직업단계
            {
                // Merchant step 0 is never removed here, whatever its flag says.
                if(i != 0 && SaveData.Instance.m_SaveData.Lock_LeaderCard[0 + i] == true)
                {
                    for (int j = 0; j < 4; j++)
                    {
                        if (List_CardUnlock.Contains(Defines.Lock_Merchant[i, j]))
                        {
                            List_CardUnlock.Remove(Defines.Lock_Merchant[i, j]);
                        }
                    }
                }
                if (SaveData.Instance.m_SaveData.Lock_LeaderCard[4 + i] == true)
                {
                    for (int j = 0; j < 4; j++)
                    {
                        if (List_CardUnlock.Contains(Defines.Lock_General[i, j]))
                        {
                            List_CardUnlock.Remove(Defines.Lock_General[i, j]);
                        }
                    }
                }
                if (SaveData.Instance.m_SaveData.Lock_LeaderCard[8 + i] == true)
                {
                    for (int j = 0; j < 4; j++)
                    {
                        if (List_CardUnlock.Contains(Defines.Lock_Builder[i, j]))
                        {
                            List_CardUnlock.Remove(Defines.Lock_Builder[i, j]);
                        }
                    }
                }
                if (SaveData.Instance.m_SaveData.Lock_LeaderCard[12 + i] == true)
                {
                    for (int j = 0; j < 4; j++)
                    {
                        if (List_CardUnlock.Contains(Defines.Lock_Scientist[i, j]))
                        {
                            List_CardUnlock.Remove(Defines.Lock_Scientist[i, j]);
                        }
                    }
                }
                if (SaveData.Instance.m_SaveData.Lock_LeaderCard[16 + i] == true)
                {
                    for (int j = 0; j < 4; j++)
                    {
                        if (List_CardUnlock.Contains(Defines.Lock_Magician[i, j]))
                        {
                            List_CardUnlock.Remove(Defines.Lock_Magician[i, j]);
                        }
                    }
                }
                if (SaveData.Instance.m_SaveData.Lock_LeaderCard[20 + i] == true)
                {
                    for (int j = 0; j < 4; j++)
                    {
                        if (List_CardUnlock.Contains(Defines.Lock_Mate[i, j]))
                        {
                            List_CardUnlock.Remove(Defines.Lock_Mate[i, j]);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sorts each unlocked id into its rarity slot and into slot 4 of its type's array, and also
    /// into List_Rarity. Rarity is one-based in the data, so Rarity - 1 is the slot, and a rarity
    /// outside 1 to 4 would index out of range. Example: id 5 with type Army and Rarity 2 goes to
    /// List_Army[1], List_Army[4] and List_Rarity[1].
    /// </summary>
    public void MakeKindList()
    {
        for (int i = 0; i < List_CardUnlock.Count; i++)
        {
            CardInfo t_info = List_CardDB[List_CardUnlock[i]];
            if (t_info.Type.Equals(CardType.Product))
            {
                List_Product[List_CardDB[List_CardUnlock[i]].Rarity - 1].Add(List_CardUnlock[i]);
                List_Product[4].Add(List_CardUnlock[i]);
            }
            else if(List_CardDB[List_CardUnlock[i]].Type.Equals(CardType.Army))
            {
                List_Army[List_CardDB[List_CardUnlock[i]].Rarity - 1].Add(List_CardUnlock[i]);
                List_Army[4].Add(List_CardUnlock[i]);
            }
            else if (List_CardDB[List_CardUnlock[i]].Type.Equals(CardType.Build))
            {
                List_Build[List_CardDB[List_CardUnlock[i]].Rarity - 1].Add(List_CardUnlock[i]);
                List_Build[4].Add(List_CardUnlock[i]);
            }
            else if (List_CardDB[List_CardUnlock[i]].Type.Equals(CardType.Admin))
            {
                List_Admin[List_CardDB[List_CardUnlock[i]].Rarity - 1].Add(List_CardUnlock[i]);
                List_Admin[4].Add(List_CardUnlock[i]);
            }
            List_Rarity[List_CardDB[List_CardUnlock[i]].Rarity - 1].Add(List_CardUnlock[i]);
        }
    }

    /// <summary>
    /// Returns a uniform random id of the given type regardless of rarity. The int Random.Range
    /// excludes its upper bound, so every index of slot 4 can be chosen. The slot must not be
    /// empty, and any other type, such as Disturb, yields 0.
    /// </summary>
    public int GetKindIndex(CardType _type)
    {
        if (_type.Equals(CardType.Product))
        {
            return List_Product[4][Random.Range(0, List_Product[4].Count)];
        }
        else if (_type.Equals(CardType.Admin))
        {
            return List_Admin[4][Random.Range(0, List_Admin[4].Count)];
        }
        else if (_type.Equals(CardType.Army))
        {
            return List_Army[4][Random.Range(0, List_Army[4].Count)];
        }
        else if (_type.Equals(CardType.Build))
        {
            return List_Build[4][Random.Range(0, List_Build[4].Count)];
        }
        return 0;
    }

    /// <summary>
    /// Rolls a rarity from wave progress plus num, then draws an id of the type at that rarity. If
    /// that list is empty, or the type has no array, it steps down one rarity at a time through
    /// GetRaritySelectTypeIndex. Reaching rarity 0 with nothing logs an error and returns id 1.
    /// Example: a roll of 2 for Build with List_Build[2] empty tries List_Build[1], then
    /// List_Build[0].
    /// </summary>
    public int GetRarityKindIndex(CardType _type, int num)
    {
        int t_rarity = GetRarityIndex(num);
        if (_type.Equals(CardType.Product) && List_Product[t_rarity].Count != 0)
        {
            return List_Product[t_rarity][Random.Range(0, List_Product[t_rarity].Count)];
        }
        else if (_type.Equals(CardType.Admin) && List_Admin[t_rarity].Count != 0)
        {
            return List_Admin[t_rarity][Random.Range(0, List_Admin[t_rarity].Count)];
        }
        else if (_type.Equals(CardType.Army) && List_Army[t_rarity].Count != 0)
        {
            return List_Army[t_rarity][Random.Range(0, List_Army[t_rarity].Count)];
        }
        else if (_type.Equals(CardType.Build) && List_Build[t_rarity].Count != 0)
        {
            return List_Build[t_rarity][Random.Range(0, List_Build[t_rarity].Count)];
        }
        else 
        {
            if(t_rarity == 0)
            {
                //Error
                Log_Controller.Log("Error : GetRarityKindIndex - type is not exist");
                return 1;
            }
            else
            {
                return GetRaritySelectTypeIndex(_type, t_rarity - 1);
            }
        }
    }

    /// <summary>
    /// Same draw as GetRarityKindIndex, but with a given zero-based rarity and no roll. It recurses
    /// downward, so at most rarity + 1 lists are tried.
    /// </summary>
    public int GetRaritySelectTypeIndex(CardType _type, int rarity)
    {
        if (_type.Equals(CardType.Product) && List_Product[rarity].Count != 0)
        {
            return List_Product[rarity][Random.Range(0, List_Product[rarity].Count)];
        }
        else if (_type.Equals(CardType.Admin) && List_Admin[rarity].Count != 0)
        {
            return List_Admin[rarity][Random.Range(0, List_Admin[rarity].Count)];
        }
        else if (_type.Equals(CardType.Army) && List_Army[rarity].Count != 0)
        {
            return List_Army[rarity][Random.Range(0, List_Army[rarity].Count)];
        }
        else if (_type.Equals(CardType.Build) && List_Build[rarity].Count != 0)
        {
            return List_Build[rarity][Random.Range(0, List_Build[rarity].Count)];
        }
        else
        {
            if (rarity == 0)
            {
                //Error
                Log_Controller.Log("Error : GetRaritySelectTypeIndex - type is not exist");
                return 1;
            }
            else
            {
                return GetRaritySelectTypeIndex(_type, rarity - 1);
            }
        }
    }

    /// <summary>
    /// Frees step level of the current leader if that step's flag is still set. It collects the
    /// four ids in row level of the leader's table and clears the flag in save data, so a second
    /// call for the same step returns an empty list. The flag index is the leader's enum value
    /// times 4 plus level. Only the four leaders handled here can return ids.
    /// </summary>
    public List<int> UnlockCard(int level)//보상으로 n단계를 해금할때
    {
        List<int> t_list = new List<int>();

        if(SaveData.LeaderIndex == LeaderKind.Merchant)
        {
            if (SaveData.Instance.m_SaveData.Lock_LeaderCard[(int)SaveData.LeaderIndex * 4 + level])
            {
                Log_Controller.Log("상인 " + level + "해금 발동");
                for (int i = 0; i < 4; i++)
                {
                    t_list.Add(Defines.Lock_Merchant[level, i]);
                }
                SaveData.Instance.m_SaveData.Lock_LeaderCard[(int)SaveData.LeaderIndex * 4 + level] = false;
            }
        }
        else if(SaveData.LeaderIndex == LeaderKind.General)
        {
            if (SaveData.Instance.m_SaveData.Lock_LeaderCard[(int)SaveData.LeaderIndex * 4 + level])
            {
                Log_Controller.Log("장군 " + level + "해금 발동");
                for (int i = 0; i < 4; i++)
                {
                    t_list.Add(Defines.Lock_General[level, i]);
                }
                SaveData.Instance.m_SaveData.Lock_LeaderCard[(int)SaveData.LeaderIndex * 4 + level] = false;
            }
        }
        else if (SaveData.LeaderIndex == LeaderKind.Builder)
        {
            if (SaveData.Instance.m_SaveData.Lock_LeaderCard[(int)SaveData.LeaderIndex * 4 + level])
            {
                Log_Controller.Log("건축가 " + level + "해금 발동");
                for (int i = 0; i < 4; i++)
                {
                    t_list.Add(Defines.Lock_Builder[level, i]);
                }
                SaveData.Instance.m_SaveData.Lock_LeaderCard[(int)SaveData.LeaderIndex * 4 + level] = false;
            }
        }
        else if (SaveData.LeaderIndex == LeaderKind.Scientist)
        {
            if (SaveData.Instance.m_SaveData.Lock_LeaderCard[(int)SaveData.LeaderIndex * 4 + level])
            {
                Log_Controller.Log("과학자 " + level + "해금 발동");
                for (int i = 0; i < 4; i++)
                {
                    t_list.Add(Defines.Lock_Scientist[level, i]);
                }
                SaveData.Instance.m_SaveData.Lock_LeaderCard[(int)SaveData.LeaderIndex * 4 + level] = false;
            }
        }

        // Only logs ids already in the pool; they are still returned.
        for (int i = 0; i < t_list.Count; i++)
        {
            if (List_CardUnlock.Contains(t_list[i]))
            {
                Log_Controller.Log("Warning : 이미 해금된 카드 index 입니다 - index = " + t_list[i]);
            }
        }

        return t_list;
    }

    /// <summary>
    /// Step-0 version of UnlockCard for the leader passed in rather than the current one, handling
    /// only General, Builder and Scientist. It uses the same flag layout, flag clearing and
    /// duplicate warning.
    /// </summary>
    public List<int> UnlockLCard(LeaderKind _leader)//보상으로 첫번째 카드, 즉 0단계를 해금할때
    {
        List<int> t_list = new List<int>();
        if (_leader == LeaderKind.General)
        {
            if (SaveData.Instance.m_SaveData.Lock_LeaderCard[(int)_leader * 4 + 0])
            {
                for (int i = 0; i < 4; i++)
                {
                    t_list.Add(Defines.Lock_General[0, i]);
                }
                SaveData.Instance.m_SaveData.Lock_LeaderCard[(int)_leader * 4 + 0] = false;
            }
        }
        else if (_leader == LeaderKind.Builder)
        {
            if (SaveData.Instance.m_SaveData.Lock_LeaderCard[(int)_leader * 4 + 0])
            {
                for (int i = 0; i < 4; i++)
                {
                    t_list.Add(Defines.Lock_Builder[0, i]);
                }
                SaveData.Instance.m_SaveData.Lock_LeaderCard[(int)_leader * 4 + 0] = false;
            }
        }
        else if (_leader == LeaderKind.Scientist)
        {
            if (SaveData.Instance.m_SaveData.Lock_LeaderCard[(int)_leader * 4 + 0])
            {
                for (int i = 0; i < 4; i++)
                {
                    t_list.Add(Defines.Lock_Scientist[0, i]);
                }
                SaveData.Instance.m_SaveData.Lock_LeaderCard[(int)_leader * 4 + 0] = false;
            }
        }

        for (int i = 0; i < t_list.Count; i++)
        {
            if (List_CardUnlock.Contains(t_list[i]))
            {
                Log_Controller.Log("Warning : 이미 해금된 카드 index 입니다 - index = " + t_list[i]);
            }
        }
        // Logs only when a step was actually freed.
        if(t_list.Count != 0)
        {
            Log_Controller.Log(SaveData.LeaderIndex + "0단계 해금 발동");
        }
        return t_list;
    }

    /// <summary>
    /// 카드 리스트에서 랜덤으로 뽑기(기존 방식)
    /// </summary>
    /// <returns>카드의 인덱스 번호</returns>
    public int GetRandomIndex()
    {
        return List_CardUnlock[Random.Range(0, List_CardUnlock.Count)];
    }

    /// <summary>
    /// 웨이브 진행도에 따라 희귀도 뽑기
    /// </summary>
    /// <returns>희귀도 인덱스</returns>
    public int GetRarityIndex(int num)
    {
        // Progress is the current wave index plus num, so a positive num draws as if from a later
        // wave. The roll runs from 1 to 100 because the int Random.Range excludes 101, which makes
        // each threshold below a percentage.
        int t_RarityNow = GameMgr.Instance._WaveMgr.m_WaveIndex + num;
        int t_RarityRand = Random.Range(1, 101);
        // Returns a zero-based rarity slot. Chances by tier: up to 10, 30% slot 1 and 70% slot 0;
        // up to 15, 20/35/45% for slots 2/1/0; up to 20, 7/23/25/45% for slots 3/2/1/0; up to 25,
        // 10/20/20/50%; beyond that, 10/20/30/40%. Example: wave 12 with num 2 gives 14, and a
        // roll of 40 returns 1.
        if (t_RarityNow <= 10)
        {
            if (t_RarityRand <= 30)
            {
                return 1;
            }
            return 0;
        }
        else if (t_RarityNow <= 15)
        {
            if (t_RarityRand <= 20)
            {
                return 2;
            }
            else if (t_RarityRand <= 55)
            {
                return 1;
            }
            return 0;
        }
        else if (t_RarityNow <= 20)
        {
            if (t_RarityRand <= 7)
            {
                return 3;
            }
            else if (t_RarityRand <= 30)
            {
                return 2;
            }
            else if (t_RarityRand <= 55)
            {
                return 1;
            }
            return 0;
        }
        else if(t_RarityNow <= 25)
        {
            if (t_RarityRand <= 10)
            {
                return 3;
            }
            else if (t_RarityRand <= 30)
            {
                return 2;
            }
            else if (t_RarityRand <= 50)
            {
                return 1;
            }
            return 0;
        }
        else
        {
            if (t_RarityRand <= 10)
            {
                return 3;
            }
            else if (t_RarityRand <= 30)
            {
                return 2;
            }
            else if (t_RarityRand <= 60)
            {
                return 1;
            }
            return 0;
        }
    }
    /// <summary>
    /// Draws an id of any type at a rolled rarity. Unlike the typed draws it has no fallback, so an
    /// empty rarity list cannot be indexed.
    /// </summary>
    public int GetRarityCardIndex(int num)
    {
        int t_RarityNow = GetRarityIndex(num);
        return List_Rarity[t_RarityNow][Random.Range(0, List_Rarity[t_RarityNow].Count)];
    }

    /// <summary>
    /// rarity is a zero-based slot from 0 to 3, not the one-based value stored on cards.
    /// </summary>
    public int GetRarityRandomIndex(int rarity)
    {
        return List_Rarity[rarity][Random.Range(0, List_Rarity[rarity].Count)];
    }

    /// <summary>
    /// Sheets come in pairs per language, base then upgraded: 0 and 1 for LanguageIndex 0, 2 and 3
    /// for LanguageIndex 1. Any other index leaves both lists empty, which MakeKindList then cannot
    /// index.
    /// </summary>
    public void MakeCardList() {
        if (SaveData.Instance.m_SaveData.LanguageIndex == 0)
        {
            for (int i = 0; i < m_Card_DB.sheets[0].list.Count; i++)
            {
                List_CardDB.Add(InfoSetting(0, i));
            }

            for (int i = 0; i < m_Card_DB.sheets[1].list.Count; i++)
            {
                List_CardUpDB.Add(InfoSetting(1, i));
            }
        }
        else if (SaveData.Instance.m_SaveData.LanguageIndex == 1)
        {
            for (int i = 0; i < m_Card_DB.sheets[2].list.Count; i++)
            {
                List_CardDB.Add(InfoSetting(2, i));
            }

            for (int i = 0; i < m_Card_DB.sheets[3].list.Count; i++)
            {
                List_CardUpDB.Add(InfoSetting(3, i));
            }
        }
    }

    /// <summary>
    /// Stats always come from sheet 0 or 1, chosen by the parity of sheet, while Name and
    /// Description come from the requested sheet; so sheet 3 takes numbers from sheet 1 and text
    /// from sheet 3. Each language sheet must list the same cards in the same row order as its base
    /// sheet and have no more rows. Upgrade is true for odd sheets.
    /// </summary>
    public CardInfo InfoSetting(int sheet, int index)
    {
        int t_sheet = sheet % 2 == 0 ? 0 : 1;
        CardInfo t_info;
        t_info = new CardInfo();
        t_info.Index = m_Card_DB.sheets[t_sheet].list[index].Index;
        t_info.Type = (CardType)m_Card_DB.sheets[t_sheet].list[index].Type;
        t_info.Rarity = m_Card_DB.sheets[t_sheet].list[index].Rarity;
        t_info.Name = m_Card_DB.sheets[sheet].list[index].Name;
        t_info.Description = m_Card_DB.sheets[sheet].list[index].Description;
        t_info.ImageIndex = m_Card_DB.sheets[t_sheet].list[index].Illustration;
        t_info.MouseCost = m_Card_DB.sheets[t_sheet].list[index].Cost;
        t_info.Effect = m_Card_DB.sheets[t_sheet].list[index].Effect;
        t_info.Effect_ValueA = m_Card_DB.sheets[t_sheet].list[index].EffectValueA;
        t_info.Effect_ValueB = m_Card_DB.sheets[t_sheet].list[index].EffectValueB;
        t_info.Effect_ValueC = m_Card_DB.sheets[t_sheet].list[index].EffectValueC;
        t_info.Effect_ValueD = m_Card_DB.sheets[t_sheet].list[index].EffectValueD;
        t_info.Effect_Type = m_Card_DB.sheets[t_sheet].list[index].EffectType;
        t_info.Price = m_Card_DB.sheets[t_sheet].list[index].Price;
        t_info.PopCost = m_Card_DB.sheets[t_sheet].list[index].PopCost;
        t_info.Upgrade = t_sheet % 2 == 0 ? false : true;
        t_info.List_Tooltip = t_info.GetToolTipNum(m_Card_DB.sheets[t_sheet].list[index].Tooltip);
        return t_info;
    }
}
