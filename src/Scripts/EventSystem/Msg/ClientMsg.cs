/*
 * Each class here is an event message: it derives from Base and passes its own fixed eType to the
 * base constructor, so that tag alone tells the message kind. Payload values go in through the
 * constructor and are stored as given, with no checks, as either properties or public fields.
 * Several messages (NovelTalk, NovelBgName, NovelChocie, NovelStaticFadeInOut) also carry a
 * System.Action for the receiver to call. Messages with an empty constructor carry nothing but
 * their type tag.
 */
using LO_ClientNetwork;
using UnityEngine;

namespace EventSystem.Msg
{
    /// <summary>
    /// Pairs a character's ClientPcInfo with a favor amount; FavorPoint is a uint, so it can never
    /// be negative.
    /// </summary>
    public class CharacterGiftFavor: Base
    {
        public CharacterGiftFavor(ClientPcInfo pc, uint FavorPoint) : base(eType.CharacterGiftFavor)
        {
            this.PcInfo = pc;
            this.FavorPoint = FavorPoint;
        }
        public ClientPcInfo PcInfo { get; set; }
        public uint FavorPoint { get; set; }
    }

    public class CharacterGiftSelect : Base
    {
        /// <summary>
        /// Both references are stored as passed, and null is not rejected, so a handler that reads
        /// them must cope with null.
        /// </summary>
        public CharacterGiftSelect(ClientPcInfo ClientPc, LodgingCharacter LodgingCharacter) : base(eType.CharacterGiftSelect)
        {
            this.ClientPc = ClientPc;
            this.LodgingCharacter = LodgingCharacter;
        }
        public ClientPcInfo ClientPc { get; set; }
        public LodgingCharacter LodgingCharacter { get; set; }
    }

	/// <summary>
	/// Carries no payload; the DestoryIndicator type tag is the whole message.
	/// </summary>
	public class DestoryIndicator : Base
	{
		public DestoryIndicator() : base(eType.DestoryIndicator)
		{
		}
	}
	public class UIBattleCreatureSelect : Base
	{
		/// <summary>
		/// IsSelect tells the receiver whether the creature was selected (true) or deselected
		/// (false).
		/// </summary>
		public UIBattleCreatureSelect(bool IsSelect) : base(eType.UIBattleCreatureSelect)
		{
			this.IsSelect = IsSelect;
		}
		public bool IsSelect { get; set; }
	}
	public class BattleCutin : Base
	{
		public BattleCutin(Table_BattleCutIn tBattleCutIn, Table_CharSkin tCurrentSkin) : base(eType.BattleCutin)
		{
			this.tBattleCutIn = tBattleCutIn;
			this.tCurrentSkin = tCurrentSkin;
		}
		public Table_BattleCutIn tBattleCutIn { get; set; }
		public Table_CharSkin tCurrentSkin { get; set; }
	}
	public class BattleCutinDestroy : Base
	{
		/// <summary>
		/// The list reference itself is stored, so any later change to that list by the sender is
		/// visible to whoever handles this message.
		/// </summary>
		public BattleCutinDestroy(System.Collections.Generic.List<Character> Characters) : base(eType.BattleCutinDestroy)
		{
			this.Characters = Characters;
		}
		public System.Collections.Generic.List<Character> Characters { get; set; }
	}
	public class BattleCutinHide : Base
	{
		public BattleCutinHide() : base(eType.BattleCutinHide)
		{
		}
	}
	public class NotiReddot : Base
	{
		public NotiReddot() : base(eType.NotiReddot)
		{
		}
	}
	public class RewardItemInfo : Base
	{
		/// <summary>
		/// Amount is stored separately from the ItemInfo, so the count travels with the message and
		/// is not read from the item.
		/// </summary>
		public RewardItemInfo(LO_ClientNetwork.ItemInfo item, int amount) : base(eType.RewardItemInfo)
		{
			this.item = item;
			this.Amount = amount;
		}
		public LO_ClientNetwork.ItemInfo item { get; set; }
		public int Amount { get; set; }
	}
	public class SubwayMode : Base
	{
		public SubwayMode() : base(eType.SubwayMode) { }
	}
	public class GameSpeed : Base
	{
		/// <summary>
		/// The index is stored unchecked; this class does no range check against any speed table.
		/// </summary>
		public GameSpeed(int gameSpeedIndex) : base(eType.GameSpeed)
		{
			this.gameSpeedIndex = gameSpeedIndex;
		}
		public int gameSpeedIndex { get; set; }
	}
	public class DutaionUiUpdate : Base
	{
		public DutaionUiUpdate() : base(eType.DutaionUiUpdate) { }
	}
	public class NovelTalk : Base
	{
		public string talk;
		public string speakerName; 
		public Actor_Positions position;
		public System.Action callBack;

		/// <summary>
		/// callBack defaults to null, so a receiver has to test it before calling it.
		/// </summary>
		public NovelTalk(string talk, string speakerName, Actor_Positions position, System.Action callBack = null) : base(eType.NovelTalk)
		{
			this.talk = talk;
			this.speakerName = speakerName;
			this.position = position;
			this.callBack = callBack;
		}
	}
	public class NovelTalkFinish : Base
	{
		public NovelTalkFinish() : base(eType.NovelTalkFinish) { }
	}

	public class NovelBgName : Base
	{
		public string bgName;
		public string bgDesc;
		public System.Action callback;

		/// <summary>
		/// Unlike NovelTalk, callback has no default and must be passed, but null is still
		/// accepted.
		/// </summary>
		public NovelBgName(string bgName, string bgDesc, System.Action callback) : base(eType.NovelBgName)
		{
			this.bgName = bgName;
			this.bgDesc = bgDesc;
			this.callback = callback;
		}
	}

	public class NovelChocie : Base
	{
		public System.Collections.Generic.List<string> name;
		public System.Collections.Generic.List<string> dest;
		public System.Collections.Generic.List<int> endAction;
		public System.Action callback;

		/// <summary>
		/// The three lists are stored as given; nothing checks that they are non-null or of equal
		/// length, so a receiver that indexes them together must not assume either.
		/// </summary>
		public NovelChocie(System.Collections.Generic.List<string> name, System.Collections.Generic.List<string> dest, System.Collections.Generic.List<int> endAction, System.Action callback) : base(eType.NovelChocie)
		{
			this.name = name;
			this.dest = dest;
			this.endAction = endAction;
			this.callback = callback;
		}
	}
	public class NovelStaticFadeInOut : Base
	{
		public byte fadeInOut;
		public float fadeInOutTime;
		public System.Action callback;

		/// <summary>
		/// callback is optional and defaults to null; fadeInOutTime is stored as given with no
		/// limit on its range.
		/// </summary>
		public NovelStaticFadeInOut(byte fadeInOut, float fadeInOutTime, System.Action callback = null) : base(eType.NovelStaticFadeInOut)
		{
			this.fadeInOut = fadeInOut;
			this.fadeInOutTime = fadeInOutTime;
			this.callback = callback;
		}
	}

	public class LodginZoomOut : Base
	{
		public LodginZoomOut() : base(eType.LodginZoomOut)
		{

		}
	}

	public class GoogleBindSuccess : Base
	{
		public GoogleBindSuccess() : base(eType.GoogleBindSuccess) { }
	}

	public class BattleBottomOff : Base
	{
		public BattleBottomOff() : base(eType.BattleBottomOff) { }
	}

	public class BattleBottomOn : Base
	{
		public BattleBottomOn() : base(eType.BattleBottomOn) { }
	}

	public class MissionStart : Base
	{
		public MissionStart() : base(eType.MissionStart) { }
	}
	public class BattleFree : Base
	{
		public BattleFree() : base(eType.BattleFree) { }
	}

	public class TutorialDialogStop : Base
	{
		public TutorialDialogStop() : base(eType.TutorialDialogStop) { }
	}
	public class TutorialGuideUiShow : Base
	{
		/// <summary>
		/// index is stored without any range check.
		/// </summary>
		public TutorialGuideUiShow(int index) : base(eType.TutorialGuideUiShow)
		{
			this.index = index;
		}
		public int index { get; set; }
	}
	public class LobbyActorShow : Base
	{
		public LobbyActorShow() : base(eType.LobbyActorShow) { }
	}
}
