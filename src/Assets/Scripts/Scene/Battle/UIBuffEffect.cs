/*
 * Floating buff text pinned above a creature. SetBuffEffect fills in the icon, text and ids.
 * OnEnable places the text at the creature's buff anchor raised by PosY, and FixedUpdate repeats
 * this every physics step. If no creature is set when it is enabled, it ends at once. EffectEnd
 * broadcasts RemoveUIBuff and then returns the object to the UI pool.
 */
using UnityEngine;

public class UIBuffEffect : MonoBehaviour, EventSystem.Listener
{
    [SerializeField]
    private UISprite _sprIcon;

    [SerializeField]
    private UILabel _lblEffect;
    [SerializeField]
    private float _marginHeight = 0f;

    public ulong Aid { get; set; }

    public ulong BuffID { get; set; }

    public float Delay { get; set; }

	private Transform mTrans;

    private float _posY;

    public Creature creature { get; set; }

    public float PosY
    {
        get { return _posY; }
        set { _posY = value; }
    }

    private Vector3 _vDiePos;

    void Awake()
    {
        mTrans = transform;
    }

    void OnEnable()
    {
        if (creature != null)
        {
            // creature must be assigned before the object is enabled, because the first placement
            // and the DeleteCreature subscription happen only here.
            Common.SetViewPoint(creature.GetSpecialPos(GlobalDefines.eCreatureSpecialPositionType._buff), mTrans);
            Vector3 temp = mTrans.localPosition;
            temp.y += _posY;
            mTrans.localPosition = temp;
            EventSystem.Handler.RegListner(this, EventSystem.eType.DeleteCreature);
        }
        else
        {
            EffectEnd();
        }
    }

    void OnDisable()
    {
        EventSystem.Handler.RemoveListner(this);
    }

    public void SetBuffEffect(string iconName, string effect, ulong Aid, ulong BuffID)
    {
        _sprIcon.spriteName = iconName;
        _lblEffect.text = effect;
        this.Aid = Aid;
        this.BuffID = BuffID;
    }

	private bool follow = true;

	private Vector3 _followPos = new Vector3();

    

	void FixedUpdate ()
	{
	    // _followPos keeps the last anchor read, so if creature becomes null the text stays where
	    // it was.
	    if (follow && creature != null)
	    {
            _followPos = creature.GetSpecialPos(GlobalDefines.eCreatureSpecialPositionType._buff);
        }
          
	    Common.SetViewPoint(_followPos,mTrans);
        Vector3 temp = mTrans.localPosition;
        // PosY is added to local y after SetViewPoint places the transform; PosY 30 lifts it 30
        // units, which lets stacked texts sit at different heights.
        temp.y += _posY;
	    mTrans.localPosition = temp;
	}
    

    public void EffectEnd()
    {
        EventSystem.Handler.Broadcast(new EventSystem.Msg.RemoveUIBuff(this));
        
        MonoSingleton<ObjectPoolsUI>.Instance.Despawn(this.transform);
    }

    public float GetLableHeight()
    {
        // Label height plus margin, for example 24 + 6 = 30, used to space stacked effects.
        return _lblEffect.height + _marginHeight;
    }

    public void OnEvent(EventSystem.Msg.Base msg)
    {
        switch (msg.Type)
        {
            case EventSystem.eType.DeleteCreature:
                {
                    EventSystem.Msg.DeleteCreature recv = msg as EventSystem.Msg.DeleteCreature;
                    // Only the deletion of this effect's own creature, matched by Aid, records its
                    // buff anchor.
                    if (creature != null && creature.GetAid() == recv.Aid)
                    {
                        _vDiePos = creature.GetSpecialPos(GlobalDefines.eCreatureSpecialPositionType._buff);
                    }
                }
                break;
        }
    }
}
