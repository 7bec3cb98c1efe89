/*
 * Handles touches on a lodging character and lets the player give that character a gift. A
 * CharacterGift event stores the chosen item and its table row, decides whether it can be given,
 * makes the character blink and may open the favor window. With no gift selected, a pick shows the
 * touch bubble, plays the story and may send a favor point. With a gift, a pick checks the item
 * again and broadcasts CharacterGiftSelect. The gift reply, packet 86, clears the stored item.
 */
using UnityEngine;
using LO_ClientNetwork;
using EventSystem;

public class LodgingCharacterPick : PickableObject, EventSystem.Listener
{
    //입장한 캐릭터 정보
    private LodgingCharacter _character;

    /// <summary>
    /// Favor 표시창
    /// </summary>
    private UILogdingfavor _uiFavor;

    //선물 정보
    private ItemInfo _itemGift;
    private Table_ItemConsumable _tItemConsumableGift;

    //askec_giftsState갱신 true : 갱신함 false : 갱신하지 않음
    private bool _isSendIsGift = false;

    /// <summary>
    /// The listeners are registered here and removed in OnDestroy, so a destroyed character gets no
    /// further gift events or packets.
    /// </summary>
    void Start()
    {
        EventSystem.Handler.RegListner(this, eType.CharacterGift);
        EventManager.StartListening(this, 86, HandlePakcetGift);
    }

    void OnDestroy()
    {
        EventSystem.Handler.RemoveListner(this);
        EventManager.StopListening(this);
    }

    private void HandlePakcetGift(LO_ClientNetwork.WebResponseState obj)
    {
	    W2C_GIFT packet = obj as W2C_GIFT;

        if (packet.result.ErrorCode == (int)ERROR_CODE.SUCCESS)
        {            
            // The bubble appears only on the character the gift was given to, although every
            // listener receives the reply.
            if (packet.result.TargetPCID == _character.ClientPcInfo.PCId)
            {
                UILodgingTouch newHUDText = NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UILodgingTouch")).GetComponent<UILodgingTouch>();
                newHUDText.Target = _character.SpecialPosition.GetSpecialTransform(GlobalDefines.eCreatureSpecialPositionType._bubble);
            }
        }
                
        // Cleared whatever the error code, so the next pick takes the no-gift branch. The table
        // row stays until the next CharacterGift event.
        _itemGift = null;
    }

    /// <summary>
    /// 캐릭터 설정
    /// </summary>
    public void SetCharacter(LodgingCharacter chr)
    {
        _character = chr;
    }

    protected override void OnPick()
    {
        // With no gift held, the favor point is sent only for PCs that are in the data manager's
        // favor list and whose body type is not humanoid.
        if (_itemGift == null)
        {
            UILodgingTouch newHUDText = NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UILodgingTouch")).GetComponent<UILodgingTouch>();
            newHUDText.Target = _character.SpecialPosition.GetSpecialTransform(GlobalDefines.eCreatureSpecialPositionType._bubble);

            _character.OnBtnClickStory();

            ClientPcInfo pc = _character.GetClient();

            // 관심도 증가
            if (SingleTon<DataManager>.Instance.GetFavorPCList().Contains(_character.ClientPcInfo.PCId)
                    && _character.ClientPcInfo.PCTable.ActorBodyType != (int)ACTOR_BODY_TYPE.HUMANOID)
                LO_ClientNetwork.C2WPacket.Send_C2W_GIVE_FAVORPOINT(SingleTon<DataManager>.Instance.AccessToken,
                                                                    SingleTon<DataManager>.Instance.WID,
                                                                    _character.GetClient().PCId);
        }
        else
        {
            if (_tItemConsumableGift != null)
            {
                // The item must have an empty Usable_PC or one equal to this character's table
                // key.
                if (string.IsNullOrEmpty(_tItemConsumableGift.Usable_PC) || string.Equals(_tItemConsumableGift.Usable_PC, _character.TablePC.Key))
                {
                    // 동화인데 선물은 동화가 아닌경우
                    // 동화는 선물 비활용
                    if (_tItemConsumableGift.ItemSubType == 13 && _character.ClientPcInfo.ViewFavorPoint >= 100)
                    {
                        _character.HUDText.Add(Localization.Get("538"), Color.cyan, 1f);
                        return;
                    }

                    // This flag was computed by IsGift when the gift event arrived.
                    if (_isSendIsGift)
                    {
                        EventSystem.Handler.Broadcast(new EventSystem.Msg.CharacterGiftSelect(_character.ClientPcInfo, _character));
                    }
                }
            }
        }
    }

    /// <summary>
    /// 선물인지 확인
    /// </summary>
    private bool IsGift(Table_ItemConsumable tItemConsumableGift)
    {
        // The result is also stored in _isSendIsGift. Subtype 13 depends only on whether the body
        // type is humanoid and ignores Usable_PC. Subtype 12 fails if the skin is already owned.
        // Any other item depends only on Usable_PC.
        if (_tItemConsumableGift.ItemSubType == 13)
        {
            //동화의 선물일때 동화인 경우 가질수 있는 선물이 아님
            if (_character.TablePC.ActorBodyType == (int)ACTOR_BODY_TYPE.HUMANOID)
            {
                return _isSendIsGift = false;
            }
            else
            {
                return _isSendIsGift = true;
            }
        }

        if (string.IsNullOrEmpty(_tItemConsumableGift.Usable_PC) || string.Equals(_tItemConsumableGift.Usable_PC, _character.TablePC.Key))
        {
            //스킨인데 이미 가진 스킨인경우
            if (this._tItemConsumableGift.ItemSubType == 12 && IsHaveSkin(this._tItemConsumableGift.Key))
            {
                return _isSendIsGift = false;
            }
            return _isSendIsGift = true;
        }
        else
        {
            return _isSendIsGift = false;
        }
    }

    private bool IsHaveSkin(string skinKey)
    {
        // A missing skin list counts as not owning the skin.
        if (this._character.ClientPcInfo.HaveSkinList == null)
            return false;

        foreach (SkinInfo skin in _character.ClientPcInfo.HaveSkinList)
        {
            if (skin.SkinKeyString.Equals(skinKey))
                return true;
        }
        return false;
    }

    public void OnEvent(EventSystem.Msg.Base msg)
    {
        if (msg.Type == EventSystem.eType.CharacterGift)
        {
            EventSystem.Msg.CharacterGift cg = msg as EventSystem.Msg.CharacterGift;
            if (cg != null)
            {
                _itemGift = cg.itemInfoGift;
                _tItemConsumableGift = cg.TableItemConsumable;

                // An event whose item or table row is null acts as a deselect. The else branch
                // stops the blink, destroys the favor window and clears the send flag.
                if (_itemGift != null && _tItemConsumableGift != null)
                {
                     //선물 가능하면 빛나게 한다
                    if (IsGift(_tItemConsumableGift))
                    {
                        _character.OnBlink(true);
                    }
                    //특수 선물인 경우
                    if (IsGift(_tItemConsumableGift) && _tItemConsumableGift.ItemSubType == 13)
                    {
                        //버튼으로 꺼진 경우
                        if (_uiFavor == null)
                        {
                            _uiFavor = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UILogdingfavor")).
                                                  GetComponent<UILogdingfavor>();

                            _uiFavor.SetLodgingCharacter(_character);
                        }
                    }
                }
                else
                {
                    _character.OnBlink(false);

                    if (_uiFavor != null)
                    {
                        Destroy(_uiFavor.gameObject);
                        _uiFavor = null;
                    }

                    _isSendIsGift = false;
                }
            }
        }
    }
}
