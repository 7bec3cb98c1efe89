using LO_JsonReader;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class DataManager : SingleTon<DataManager>
{
    #region Table

    /// <summary>
    /// 튜토리얼 정보 조회
    /// </summary>
    /// <param name="key">키값</param>
    /// <returns>튜토리얼 테이블</returns>
    public Table_Tutorial GetTableTutorial(string key)
    {
        // SingleOrDefault gives null when no entry has this key and throws if two or more entries
        // share it, so keys must be unique. Comparing with result (true) is the same as the
        // string.Equals value itself.
        return _TableManager._Table_Tutorial.Where(p =>
        {
            bool result = true;
            return string.Equals(p.Value.Key, key) == result;
        }).Select(c => c.Value).SingleOrDefault();
    }
    /// <summary>
    /// 튜토리얼 정보 조회
    /// </summary>
    /// <param name="index">Index</param>
    /// <returns>튜토리얼 테이블</returns>
    public Table_Tutorial GetTableTutorial(int index)
    {
        // Index must be unique in the table: a repeated Index makes SingleOrDefault throw, and a
        // missing one returns null.
        return _TableManager._Table_Tutorial.Where(p =>
        {
            return p.Value.Index == index;
        }).Select(c => c.Value).SingleOrDefault();
    }
    /// <summary>
    /// 튜토리얼 그룹 관련 첫번째 찾기
    /// </summary>
    /// <param name="type">튜토리얼 그룹 타입</param>
    /// <returns>튜토리얼 테이블</returns>
    public Table_Tutorial GetTableTutorialByGroupFirst(TUTORIAL_GUIDE_TYPE type)
    {
        // "First" means first in the enumeration order of _Table_Tutorial. Null when no entry has
        // this guide type.
        return _TableManager._Table_Tutorial.Where(p =>
        {
            return p.Value.Guide_Type == (int)type;
        }).Select(c => c.Value).FirstOrDefault();
    }
    /// <summary>
    /// 튜토리얼 그룹 관련 마지막 찾기
    /// </summary>
    /// <param name="type">튜토리얼 그룹 타입</param>
    /// <returns>튜토리얼 테이블</returns>
    public Table_Tutorial GetTableTutorialByGroupLast(TUTORIAL_GUIDE_TYPE type)
    {
        // "Last" means last in enumeration order, so the result depends on how _Table_Tutorial
        // orders its entries. Null when the group is empty.
        return _TableManager._Table_Tutorial.Where(p =>
        {
            return p.Value.Guide_Type == (int)type;
        }).Select(c => c.Value).LastOrDefault();
    }

    /// <summary>
    /// 튜토리얼 다이얼로그 정보 조회
    /// </summary>
    /// <param name="Dialog_Group">그룹 아이디</param>
    /// <returns>튜토리얼 대화 테이블</returns>
    public List<Table_TutorialDialog> GetTutorialDialog(string Dialog_Group)
    {
        // Returns an empty list, never null, when no dialog belongs to the group. The ==
        // comparison is ordinal and case-sensitive.
        return _TableManager._Table_TutorialDialog.Where(b => b.Value.Dialog_Group == Dialog_Group).Select(b => b.Value).ToList();
    }
    /// <summary>
    /// 전투 컷인 정보 테이블 가져오기
    /// </summary>
    /// <param name="charkey">캐릭터 키값</param>
    /// <returns>컷인 테이블</returns>
    public List<Table_BattleCutIn> GetTableBattleCutin(string charkey)
    {
        return _TableManager._Table_BattleCutIn.Where(p =>
        {
            bool result = true;
            // An entry whose CutIn_CharKey is null makes Equals throw here. A null charkey simply
            // matches nothing and yields an empty list.
            return p.Value.CutIn_CharKey.Equals(charkey) == result;
        }).Select(p => p.Value).ToList();
    }
    /// <summary>
    /// 스테이지 보상창 정보 테이블 가져오기
    /// </summary>
    /// <param name="Stage_Key">스테이지 키값</param>
    /// <returns>스테이지 보상창 테이블</returns>
    public Table_StageRewardView GetTableStageRewardView(string Stage_Key)
    {
        // The first match in enumeration order wins, so a repeated Stage_Key returns only one of
        // the entries.
        foreach (var i in _TableManager._Table_StageRewardView)
        {
            if (i.Value.Stage_Key.Equals(Stage_Key))
            {
                return i.Value;
            }
        }
        // Callers must handle null for a stage that has no reward view entry.
        return null;
    }
    /// <summary>
    /// 공지사항 표시
    /// </summary>
    /// <returns></returns>
    public List<Table_Announce> GetTableAnnounceShow()
    {
        // Only Announce_Show exactly 1 is shown. Any other value, such as 0 or 2, hides the
        // notice.
        return _TableManager._Table_Announce.Where(p => p.Value.Announce_Show == 1).Select(p => p.Value).ToList();
    }
    /// <summary>
    /// 애니메이션이벤트에 적힌대로 이벤트 이름 적용 확인
    /// </summary>
    /// <returns></returns>
    public List<Table_EventDesc> GetTableEventApply()
    {
        // Only Event_Activation exactly 1 counts as active.
        return _TableManager._Table_EventDesc.Where(p => p.Value.Event_Activation == 1).Select(p => p.Value).ToList();
    }
    #endregion
    #region property

    /// <summary>
    /// 서버로 부터 받는 자신의 사령관의 정보
    /// </summary>
    private LO_ClientNetwork.UserInfo _userInfo { get; set; }

    /// <summary>
    /// 서버로 부터 받는 계정 WID
    /// </summary>
    public ulong WID { get; set; } = 0;

    /// <summary>
    /// 계정 액세스 토큰 값
    /// </summary>
    public string FrontAccessToken { get; set; } = null;

    /// <summary>
    /// 계정 액세스 토큰 값
    /// </summary>
    public string AccessToken { get; set; } = null;

    /// <summary>
    /// 인스턴스 키 값
    /// </summary>
    public string InstantKey { get; set; } = null;

    /// <summary>
    /// 채팅 서버 Ip
    /// </summary>
    public string ChatServerIP { get; set; } = null;
       
    /// <summary>
    /// 서버로 부터 받는 배틀 서버 정보
    /// </summary>
    public LO_ClientNetwork.BattleServerResult BattleServer { get; set; } = null;

    /// <summary>
    /// 서버 리스트 정보
    /// </summary>
    public LO_ClientNetwork.ServerListResult ServerInfo { get; set; } = null;
    /// <summary>
    /// 선택한 서버 정보
    /// </summary>
    public LO_ClientNetwork.ServerInfo SelectServerInfo { get; set; } = null;

    /// <summary>
    /// 대기열 대기번호
    /// </summary>
    public ulong WaitingIndex { get; set; } = 0;
    /// <summary>
    /// 대기열 앞 인원 수
    /// </summary>
    public int WaitingPersonCount { get; set; } = 0;

    /// <summary>
    /// 채팅 서버 Port
    /// </summary>
    public int ChatServerPort { get; set; }

    /// <summary>
    /// 출석 넘버 저장
    /// </summary>
    public List<int> AttendanceType { get; set; }

    /// <summary>
    /// 메탈
    /// </summary>
    public uint Metal { get; set; }

    /// <summary>
    /// 영양소
    /// </summary>
    public uint Nutrient { get; set; }

    /// <summary>
    /// 파워
    /// </summary>
    public uint Power { get; set; }

    /// <summary>
    /// 합금
    /// </summary>
    public uint TrainingTicket { get; set; }

    /// <summary>
    /// 크리스틸
    /// </summary>
    public uint Cash { get; set; }

    /// <summary>
    /// 코인
    /// </summary>
    public uint Coin { get; set; }
    /// <summary>
    /// 요일정보
    /// </summary>
    public byte Weekday { get; set; }

    /// <summary>
    /// 메탈 컨버터
    /// </summary>
    public string ConvertMetal { 
        get
        {
            return Common.ConvertCommaNumber(Metal);
        }
    }

    /// <summary>
    /// 영양소 컨버터
    /// </summary>
    public string ConvertNutrient
    {
        get
        {
            return Common.ConvertCommaNumber(Nutrient);
        }
    }

    /// <summary>
    /// 파워 컨버터
    /// </summary>
    public string ConvertPower
    {
        get
        {
            return Common.ConvertCommaNumber(Power);
        }
    }

    /// <summary>
    /// 사령관리 이름
    /// </summary>
    public string NickName { get; set; } = string.Empty;

    /// <summary>
    /// 데이터 초기화
    /// </summary>
    public bool DataInit
    {
        get
        {
            return _init;
        }
        set
        {
            _init = value;
        }
    }
    /// <summary>
    /// 공지 리스트
    /// </summary>
    public List<GameNotice> ListGameNotice
    {
        get
        {
            return _listGameNotice;
        }
    }

    public string ShopData
    {
        get
        {
            return _shopData;
        }
    }
    public ulong Version { get; set; }
    /// <summary>
    /// The stored array itself is returned, so callers that change it change DataManager's data
    /// too.
    /// </summary>
    public ushort[] AndroidResource {
        get
        {
            return _androidResource;
        }
    }
    public ushort[] SpecialAndroidResource
    {
        get
        {
            return _SpecialandroidResource;
        }
    }
    public ushort[] EquipResource
    {
        get
        {
            return _equipResource;
        }
    }
    public byte IsMasterPCGiveToFavorPoint { get; set; }
    #endregion
}
