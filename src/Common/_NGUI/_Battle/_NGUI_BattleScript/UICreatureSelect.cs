/*
 * Pops up a per-creature action menu with position-change, recovery and info buttons.
 * SetCreatureSelect keeps only one menu open through the static inst, binds the creature and
 * callback, and hides the recovery entry (_goMenu[1]) when HP is full or the creature is a PC on
 * the friend list. Each button clears inst, reports its choice through the callback once, and
 * destroys the menu. Start places the menu at the creature's special position and re-checks full
 * HP after fast-restore packets.
 */
using System;
using System.Linq;
using UnityEngine;
using LO_ClientNetwork;

public class UICreatureSelect : MonoBehaviour
{
    public enum SQUADCHANGETYPE
    {
        POS,
        RECOVERY,
        INFO
    }
    [SerializeField]
    GlobalDefines.eCreatureSpecialPositionType _spPosType;

    [SerializeField]
    GameObject[] _goMenu;

    Creature _creature = null;

    /// <summary>
    /// Holds the most recently opened menu; opening another one destroys it.
    /// </summary>
    static UICreatureSelect inst;

    Transform mTrans;

    System.Action<int> callbackOK;

    public Creature creature 
    {
        get { return _creature; }
        set { _creature = value; }
    }

    void Start()
    {
        mTrans = this.transform;
        // Start reads creature, so SetCreatureSelect has to be called before the menu's first
        // frame.
        Common.SetViewPoint(this.creature.GetSpecialPos(_spPosType), mTrans);

        Vector3 p = mTrans.localPosition;
        mTrans.localPosition = p;
        EventManager.BattleStartListening(this, (uint)PACKETID.S2C_FAST_PCRESTORE, HandlerPakcetFastPcRestore);
    }

    void OnDestroy()
    {
        EventManager.StopListening(this);
    }

    public void SetCreatureSelect(Creature creture, System.Action<int> callbackOK)
    {
        if (inst != null)
        {
            GameObject.Destroy(inst.gameObject);
        }

        inst = this;

        _creature = creture;

        this.callbackOK = callbackOK;
        EventSystem.Handler.Broadcast(new EventSystem.Msg.CreatureGridOff());

        MonoSingleton<BattleManager>.Instance.SelectChangeCharacter = null;

        // All entries are shown first, and the rules below then hide the recovery entry.
        Array.ForEach(_goMenu, g => g.SetActive(true));
        
        if (creature.GetCurrentHP() == creature.GetMaxHP())
        {
            _goMenu[1].SetActive(false);
        }


        Character chr = creature as Character;
        if(chr != null && SingleTon<GameManager>.Instance.PCEnterFriendList.Find(p => p.PCId == chr.GetPcID()) != null)
        {
            _goMenu[1].SetActive(false);
        }

        
    }
    /// <summary>
    /// 팀변경 버튼
    /// </summary>
    public void OnBtnMoveSquadPos()
    {
        inst = null;

        if (callbackOK != null)
        {
            callbackOK(2);
            callbackOK = null;
        }

        GameObject.Destroy(this.gameObject);

        EventSystem.Handler.Broadcast(new EventSystem.Msg.CreatureGridOff());

        var list = MonoSingleton<StageMapData>.Instance.GetAllPCSwapnTrasnform();

        // 스왑 가능 위치 on
        var swapList = MonoSingleton<StageMapData>.Instance.GetSwapnTransform();

        // Swap targets are every swap point except the creature's own line slot and any point
        // whose MoveCreature is this creature, turned into 0-based grid indices (slot 3 becomes
        // index 2).
        var blankGrid = swapList.Where(s => s.GetComponent<LineData>().LineSlot != _creature.LineSpot && s.GetComponent<LineData>().MoveCreature != _creature).Select(s => s.GetComponent<LineData>().LineSlot - 1).ToList();

        EventSystem.Handler.Broadcast(new EventSystem.Msg.CreatureGridChange(blankGrid));

        // 자리 변경 해당 ID 전달
        MonoSingleton<BattleManager>.Instance.SelectChangeCharacter = _creature as Character;

    }
    /// <summary>
    /// 회복버튼
    /// </summary>
    public void OnBtnRecovery()
    {
        inst = null;

        if (callbackOK != null)
        {
            callbackOK(0);
            callbackOK = null;
        }

        GameObject.Destroy(this.gameObject);
    }

    /// <summary>
    /// 정보버튼
    /// </summary>
    public void OnBtnInfo()
    {
        inst = null;

        if (callbackOK != null)
        {
            callbackOK(1);
            callbackOK = null;
        }

        GameObject.Destroy(this.gameObject);
    }

    void HandlerPakcetFastPcRestore(IPacketHandler obj)
    {
        S2C_FAST_PCRESTORE pkt = obj as S2C_FAST_PCRESTORE;
        if (pkt.nErrCode == (int)ERROR_CODE.SUCCESS)
        {
            // A successful fast restore can leave HP full, and in that case the recovery entry is
            // hidden.
            if (creature.GetCurrentHP() == creature.GetMaxHP())
            {
                _goMenu[1].SetActive(false);
            }
        }
    }
}
