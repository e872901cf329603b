/*
 * Holds Inspector-assigned references to the title screen's UI Text labels, grouped by Header
 * attributes into menu, hero, dictionary, demo, alpha notice, opening, option, encyclopedia and
 * misc sections. Start has an empty body, so the component changes none of these labels at runtime
 * by itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class Title_Txt : MonoBehaviour {

    /// <summary>
    /// The Header strings only group the fields under captions in the Unity Inspector and have no
    /// effect at runtime.
    /// </summary>
    [Header("------------타이틀 텍스트-----------")]
    [SerializeField] Text Txt_GameStart;    //게임시작
    [SerializeField] Text Txt_Dictionary;    //사전
    [SerializeField] Text Txt_Statistics;    //통계
    [SerializeField] Text Txt_Option;    //옵션
    [SerializeField] Text Txt_GameExit;    //게임종료
    [SerializeField] Text Txt_BackBtn;          //뒤로가기 버튼
    [SerializeField] Text Txt_StartBtn; //시작하기 버튼
    [SerializeField] Text Txt_ChoiceLeader; //영웅 선택 문구

    [Header("------------영웅 텍스트-----------")]
    [SerializeField] Text Txt_MerchantTitle;        //상인영웅
    /// <summary>
    /// Each hero has a Title and an Info label side by side, so a new hero needs both fields added
    /// as a pair.
    /// </summary>
    [SerializeField] Text Txt_MerchantInfo;        
    [SerializeField] Text Txt_GeneralTitle;     //장군영웅
    [SerializeField] Text Txt_GeneralInfo;        
    [SerializeField] Text Txt_BuilderTitle;     //건축가영웅
    [SerializeField] Text Txt_BuilderInfo;        
    [SerializeField] Text Txt_ElderTitle;       //선각자영웅
    [SerializeField] Text Txt_ElderInfo;

    [Header("------------사전 텍스트-----------")]
    [SerializeField] Text Txt_DicCardTab;
    [SerializeField] Text Txt_DicEnemyTab;

    [Header("------------데모 텍스트-----------")]
    [SerializeField] Text Txt_Tumblebug; //텀블벅 텍스트
    [SerializeField] Text Txt_Homepage; //홈페이지 텍스트
    [SerializeField] Text Txt_Survey; //설문조사 텍스트

    [Header("------------알파알림 텍스트-----------")]
    [SerializeField] Text Txt_AlphaDescript; //알파 테스트 상세설명
    [SerializeField] Text Txt_AlphaTitle;
    [SerializeField] Text Txt_AlphaOKBtn;

    [Header("------------오프닝 텍스트-----------")]
    [SerializeField] Text Txt_Opening1;
    [SerializeField] Text Txt_Opening2;
    [SerializeField] Text Txt_Opening3;
    [SerializeField] Text Txt_Opening4;
    [SerializeField] Text Txt_Opening5;
    [SerializeField] Text Txt_Opening6;

    [Header("------------옵션 텍스트-----------")]
    [SerializeField] Text Txt_OptionTitle;
    [SerializeField] Text Txt_OptionGraphic;
    [SerializeField] Text Txt_OptionResolution;
    [SerializeField] Text Txt_OptionMaximum;
    [SerializeField] Text Txt_OptionVolume;
    [SerializeField] Text Txt_OptionAllVolume;
    [SerializeField] Text Txt_OptionBgmVolume;
    [SerializeField] Text Txt_OptionSfxVolume;
    [SerializeField] Text Txt_OptionOthers;
    [SerializeField] Text Txt_OptionLanguage;
    [SerializeField] Text Txt_OptionAlarm;
    [SerializeField] Text Txt_OptionVsync;
    [SerializeField] Text Txt_OptionCameraLeft;
    [SerializeField] Text Txt_OptionCameraRight;
    [SerializeField] Text Txt_OptionLeaderAbility;
    [SerializeField] Text Txt_OptionRedraw;
    [SerializeField] Text Txt_OptionPause;
    [SerializeField] Text Txt_OptionMoveAlarm;
    /// <summary>
    /// The tutorial prompt labels sit under the option header even though the prompt is its own
    /// dialog.
    /// </summary>
    [SerializeField] Text Txt_TutoAsk;
    [SerializeField] Text Txt_TutoAskOnce;

    [Header("------------백과사전 텍스트-----------")]
    [SerializeField] Text Txt_TabAll;
    [SerializeField] Text Txt_TabEconomy;
    [SerializeField] Text Txt_TabMilitary;
    [SerializeField] Text Txt_TabBuild;
    [SerializeField] Text Txt_TabSkill;

    [Header("------------기타 텍스트-----------")]
    [SerializeField] Text Txt_OptionInit;
    [SerializeField] Text Txt_OptionApply;

    /// <summary>
    /// Empty Start still makes Unity call it each time the component starts.
    /// </summary>
    void Start()
    {
       
    }
}
