/*
 * Map page. On wake it spawns the map background prefab, takes its MapEvent as the node manager,
 * plays the camera rotation effect, builds the nodes from the stored map data and saves the
 * player. FlagLinking, LineRoot and PlayerAtNode only forward to that manager. They are usable
 * only between Awake and HideMe, which destroys the manager and resets the camera.
 */
using DataTransfer;
using UnityEngine;

/// <summary>
/// 地图界面管理脚本
/// </summary>
public class PageMap : Page
{
    /// <summary>
    /// 不同类型的地图背景节点
    /// </summary>
    public GameObject mapBg;

    /// <summary>
    /// 关卡状态泡泡组
    /// </summary>
    public GameObject[] Icons;


    #region Methods
    static private PageMap me;
    /// <summary>
    /// 本类的实例接口
    /// </summary>
    static public PageMap Me
    {
        get
        {
            return me;
        }
    }

    //本界面的枚举类型
    public override PageTypes PageEnum
    {
        get
        {
            return PageTypes.Map;
        }
    }


    //页面管理物体的节点类
    private MapEvent nodeMgr;

    public bool FlagLinking
    {
        get
        {
            return nodeMgr.FlagLinking;
        }
    }

    public Transform LineRoot
    {
        get
        {
            return nodeMgr.lineRoot;
        }
    }

    void Awake()
    {
        InitMe();
        me = this;
        nodeMgr = Instantiate(mapBg).GetComponent<MapEvent>();
        GameMgr.Me.GameCam.ShowRotEffect();
        nodeMgr.SetupNodes(ODB.GetMapData());
        PlayerInfo.Me.SavePlayer();
    }

    public override void RefreshMe()
    {
        GameMgr.Me.ShowGuide(GuideStep.GuideMapMove);
        GameMgr.Me.GameCam.FlagCanOperate = true;
    }


    public override void HideMe()
    {
        Destroy(nodeMgr.gameObject);
        GameMgr.Me.GameCam.StickTo(null);
        // The camera is released from any followed target and returned to (0, 0, -10), so the next
        // page starts from a fixed view.
        GameMgr.Me.NowCamPos = new Vector3(0, 0, -10);
        base.HideMe();
    }

    /// <summary>
    /// 返回主页
    /// </summary>
    public void BackMain()
    {
        GameMgr.Me.ToMainPage();
    }

    /// <summary>
    /// 玩家当前所在的节点
    /// </summary>
    public MapNode PlayerAtNode
    {
        get
        {
            return nodeMgr.PlayerAtNode;
        }
    }

    #endregion
}
