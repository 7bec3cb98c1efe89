/*
 * Shows the popup that announces a newly created robot. A render texture loaded from Resources
 * becomes both the target of a dedicated camera and the image of a UI texture, so the 2D character
 * loaded under that camera appears inside the panel. SetResultPC fills in the name, role, dialog
 * line and rank sprites, and plays the join voice. Closing with escape switches the main view to
 * the PC mail view, falling back to the equipment view.
 */
using UnityEngine;
using EventSystem;

public class Panel_RobotCreateResult : Panel_Base
{
    /// <summary>
    /// Shared render texture asset. OnDestroy only drops this reference.
    /// </summary>
    RenderTexture pcRenderTexture;
    [SerializeField]
    Camera _targetCamera;
    [SerializeField]
    UITexture _texAndroid;
    [SerializeField]
    UILabel[] _lblPCName;
    [SerializeField]
    UILabel _lblEpicRole;
    [SerializeField]
    UILabel _lblBotRole;
    [SerializeField]
    UILabel _lblTalk;
    [SerializeField]
    UISprite _sprRank;
    [SerializeField]
    UISprite _sprRankGlow;

    public override void Start()
    {
        Show(true, false, false);

        KeyListener.GetClass().AddPopupObj(gameObject);

        pcRenderTexture = Resources.Load("Texture/CharacterRenderTexture_Left", typeof(RenderTexture)) as RenderTexture;

        _targetCamera.targetTexture = pcRenderTexture;
        _texAndroid.mainTexture = pcRenderTexture;
    }

    protected override void OnDestroy()
    {
        pcRenderTexture = null;
    }

    public override void OnEscBack(System.Action callbackEscBack)
    {
        // Falls back to the equipment view when switching to the PC view returns false.
        if (SingleTon<GameManager>.Instance.SetMailViewPc() == false)
        {
            SingleTon<GameManager>.Instance.SetMailViewEquip();
        }

        base.OnEscBack(callbackEscBack);
    }

    public void SetResultPC(LO_ClientNetwork.PCInfo pcInfo)
    {
        // Looks up the player's own client-side copy of the created PC by its id and reads its
        // static table row.
        ClientPcInfo clientPc = SingleTon<DataManager>.Instance.GetMyPCClient(pcInfo.PCId);

        Table_PC tablePC = clientPc.PCTable;

        foreach( UILabel name in _lblPCName)
        {
            name.text = tablePC.Name;
        }        
        _lblBotRole.text = ((ROLE_TYPE)tablePC.RoleType).ToString();
        _lblTalk.text = tablePC.DialogJoin;

        // Loads the character as a child of the render camera's transform, which is why it appears
        // in _texAndroid.
        SingleTon<ResourceManager>.Instance.LoadCharacter2D(Common.GetPCCharacter2d(clientPc), _targetCamera.transform, true);
        string strName = Common.GetGradeUnitCreateSpriteName((ROLE_TYPE)tablePC.RoleType, pcInfo.Grade );
        _sprRank.spriteName = strName;
        // The glow sprite uses the rank sprite's name with "_glow" appended. MakePixelPerfect then
        // resizes both sprites to their native size.
        _sprRankGlow.spriteName = strName + "_glow";
        _sprRank.MakePixelPerfect();
        _sprRankGlow.MakePixelPerfect();

        GameSoundManager.Instance.PlayVoice(tablePC.Key, GlobalDefines.VOICETYPE.JOIN, 1, 0, true);
    }
}
