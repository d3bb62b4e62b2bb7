/*
 * Runs the world map: builds node and line objects from saved map data and player state, moves the
 * player token along paths, and applies scripted trigger events. SetupNodes must run after
 * PlayerInfo holds its data: it instantiates the nodes, links them by ID and places the player at
 * the saved node. A tap handled in Update picks a node, and FindPath does a breadth-first search
 * over clear links. Update then walks the returned stack one node at a time, and ReachNodeEvent
 * hands pending events to GameMgr or opens the node's menu. Trigger handlers write node, line,
 * particle and shop state back into PlayerInfo and the lists here, and most clear
 * GameMgr.Me.FlagScripting when done. F4 toggles an edit mode that reveals everything, links nodes
 * by dragging between them, and saves or reloads the map through ODB.
 */
using System.Collections;
using System.Collections.Generic;
using OGameA;
using UnityEngine;
using DataTransfer;

public class MapEvent : MonoBehaviour
{
    /// <summary>
    /// Token speed in map units per second; at 60 frames per second a frame moves 5/60, about 0.083
    /// units.
    /// </summary>
    public const int PlayerMoveSpd = 5;
    private MapNode playerAtNode;  // 玩家目前所在的节点

    public MapNode PlayerAtNode
    {
        get { return playerAtNode; }
    }
    private MapNode targetNode;    // 玩家正在移向的节点
    /// <summary>
    /// Node prefabs indexed by MapNodeInfo.TypeCode; SetupNodes instantiates Icons[TypeCode] for
    /// each node, so the array needs an entry for every type code the data uses.
    /// </summary>
    public GameObject[] Icons;

    private Transform tm;
    public Transform lineRoot;
    public Transform nodeRoot;
    /// <summary>
    /// Ends of the current touch or link: set on touch down and touch up in Update, overwritten by
    /// the int overload of LinkNode, and reset to the player's node after a teleport.
    /// </summary>
    public MapNode startNode;
    public MapNode endNode;
    /// <summary>
    /// Prefab for a link; each instance carries a LineCtr that the private LinkNode sets up.
    /// </summary>
    public GameObject LinkLine;

    public Transform PlayerNode;
    public SpriteRenderer PlayerImg;

    /// <summary>
    /// Keyed by node ID; X is the display state read by GetNodeState, and Y is carried over
    /// unchanged when HideNode sets X to -1. It is bound lazily to PlayerInfo's list in SetupNodes.
    /// </summary>
    public Dictionary<int, int2> nodeStateList;
    /// <summary>
    /// Keyed by line ID; 0 hides a line and 1 shows it, as written by CloseLine and ShowLine and
    /// read when edit mode ends.
    /// </summary>
    public Dictionary<int, int> lineStateList;
    /// <summary>
    /// Map effects addressed by index; the indices stored in PlayerInfo.ParticleStateList are the
    /// ones that stay active, as restored in Awake.
    /// </summary>
    public List<GameObject> mapParticles;

    public Transform Tm
    {
        get { return tm; }
    }

    /// <summary>
    /// Lines without an entry count as state 0, the same value CloseLine stores, so an unknown line
    /// is hidden when edit mode ends.
    /// </summary>
    private int GetLineState(int lineID)
    {
        if (lineStateList.ContainsKey(lineID))
        {
            return lineStateList[lineID];
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Returns only X of the stored pair; nodes with no entry get -1, the value HideNode writes.
    /// </summary>
    private int GetNodeState(int nodeID)
    {
        if (nodeStateList.ContainsKey(nodeID))
        {
            return nodeStateList[nodeID].X;
        }
        else
        {
            return -1;
        }
    }

    /// <summary>
    /// Toggled by F4 in Update; while true, dragging between nodes links them, and F10, F11 and
    /// Delete act on the map.
    /// </summary>
    private bool flagEditMode;
    /// <summary>
    /// Set in Awake to the instance being awakened; Me gives triggers and other managers their
    /// access to it.
    /// </summary>
    private static MapEvent me;
    public static MapEvent Me
    {
        get { return me; }
    }

    /// <summary>
    /// Counts ShowNodeMenu calls; MoveToNode zeroes it when asked to walk to a different node.
    /// </summary>
    private int nodeMenuShowCt = 0;

    /// <summary>
    /// Registers the singleton and restores which map effects are active: index i is shown only
    /// when PlayerInfo's particle list contains i, and null slots are skipped.
    /// </summary>
    void Awake()
    {
        me = this;
        tm = transform;
        tm.localPosition = Vector3.zero;
        nowPos = Vector3.zero;

        flagEditMode = false;

        var list = PlayerInfo.Me.ParticleStateList;
        for (int i = 0; i < mapParticles.Count; i++)
        {
            if (mapParticles[i] != null)
            {
                if (list.Contains(i))
                {
                    mapParticles[i].SetActive(true);
                }
                else
                {
                    mapParticles[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// 依据地图节点信息创建节点，请插入PlayerInfo之后
    /// </summary>
    public void SetupNodes(List<MapNodeInfo> nodes)
    {
        // Old objects are destroyed first so SetupNodes can run again, as the F11 reload does,
        // without leaving previous nodes and lines behind; Destroy takes effect at the end of the
        // frame, but the lists are cleared at once.
        for (int i = 0; i < mapNodes.Count; i++)
        {
            Destroy(mapNodes[i].gameObject);
        }
        mapNodes.Clear();

        for (int i = 0; i < lineNodes.Count; ++i)
        {
            Destroy(lineNodes[i].gameObject);
        }
        lineNodes.Clear();

        // Bound only while still null, so state tables already assigned are kept across reloads.
        if (lineStateList == null)
        {
            lineStateList = PlayerInfo.Me.LineStateList;
        }
        if (nodeStateList == null)
        {
            nodeStateList = PlayerInfo.Me.NodeStateList;
        }

        MapNode mpnTmp;
        // The saved player position is matched by node name, not by ID.
        string _posNodeName = PlayerInfo.Me.PosNodeName;

        PlayerImg.sprite = ResPool.Me.MapCharaIcons[PlayerInfo.Me.NowPickedChara];

        for (int i = 0; i < nodes.Count; i++)
        {
            // TypeCode picks the prefab; InitMe receives the node data, the parent transform and
            // the node's saved state.
            mpnTmp = Instantiate(Icons[nodes[i].TypeCode]).GetComponent<MapNode>();
            mpnTmp.InitMe(nodes[i], nodeRoot, GetNodeState(nodes[i].ID));

            // At the player's node, the token is placed slightly in front on z. Both current and
            // target node are set to this node, so Update sees no movement, and the camera is
            // centred there.
            if (nodes[i].NodeName == _posNodeName)
            {
                PlayerNode.localPosition = nodes[i].Pos + new Vector3(0, 0, -6);
                playerAtNode = mpnTmp;
                targetNode = mpnTmp;
                PlayerInfo.Me.PosNode = playerAtNode;
                GameMgr.Me.SetMapMode(nodes[i].Pos + new Vector3(0, 0, -5));
                GameMgr.Me.NowCamPos = PlayerNode.localPosition;
            }
            mapNodes.Add(mpnTmp);

            // Nodes listed as new replay their highlight animation on each rebuild until
            // ReachNodeEvent or HideNode removes them from newNodeList.
            if (PlayerInfo.Me.newNodeList.Contains(mpnTmp.ID))
            {
                mpnTmp.ShowNodeAni();
            }
        }

        int start;
        int lineID = 0;
        // Each node's Links holds neighbour IDs that are also used as indices into mapNodes, so
        // node IDs must equal their position in the list; the first -1 ends a node's links. lineID
        // advances only when LinkNode creates a line, so line IDs, and the states looked up for
        // them, follow creation order.
        for (int i = 0; i < nodes.Count; ++i)
        {
            start = nodes[i].ID;
            for (int j = 0; j < nodes[i].Links.Length; j++)
            {
                if (nodes[i].Links[j] > -1)
                {
                    LinkNode(start, nodes[i].Links[j], ref lineID, GetLineState(lineID));
                }
                else
                {
                    break;
                }
            }
        }

        // A pending level result runs the current node's pass-level events once; the ID is reset
        // to -1 so a later rebuild does not repeat them.
        if (PlayerInfo.Me.LastPassLevelID != -1)
        {
            LevelResultEvent();
            PlayerInfo.Me.LastPassLevelID = -1;
        }
    }

    /// <summary>
    /// 触发器事件
    /// </summary>
    public void HideMapParticle(int[] index)
    {
        // Each index is removed from the saved list, so Awake keeps the effect hidden next time,
        // and the effect is deactivated.
        for (int i = 0; i < index.Length; i++)
        {
            if (PlayerInfo.Me.ParticleStateList.Contains(index[i]))
            {
                PlayerInfo.Me.ParticleStateList.Remove(index[i]);
            }
            mapParticles[index[i]].SetActive(false);
        }

        GameMgr.Me.FlagScripting = false;
    }

    /// <summary>
    /// 触发器事件
    /// </summary>
    public void ShowMapParticle(int[] index)
    {

        // Each index is added to the saved list at most once, so Awake reactivates the effect next
        // time.
        for (int i = 0; i < index.Length; i++)
        {
            if (!PlayerInfo.Me.ParticleStateList.Contains(index[i]))
            {
                PlayerInfo.Me.ParticleStateList.Add(index[i]);
            }
            mapParticles[index[i]].SetActive(true);
        }

        GameMgr.Me.FlagScripting = false;
    }

    /// <summary>
    /// 触发器事件
    /// </summary>
    public void ShowNode(int[] nodeID)
    {
        // Walks mapNodes once with a cursor into nodeID, so the IDs must be given in the same
        // order as the nodes appear in mapNodes; ncounter only advances on a match. Example: with
        // nodes 0 to 5 and nodeID {2, 4}, matches occur at i = 2 and i = 4, ncounter reaches 2 and
        // the loop breaks.
        int ncounter = 0;
        for (int i = 0; i < mapNodes.Count; ++i)
        {
            if (mapNodes[i].ID == nodeID[ncounter])
            {
                mapNodes[i].NodePopOut();
                // A node seen for the first time gets its highlight animation and a new mark; a
                // known node just has its state reset to (0, 0).
                if (!PlayerInfo.Me.NodeStateList.ContainsKey(nodeID[ncounter]))
                {
                    mapNodes[i].ShowNodeAni();
                    PlayerInfo.Me.newNodeList.Add(nodeID[ncounter]);
                    PlayerInfo.Me.NodeStateList.Add(nodeID[ncounter], new int2(0, 0));
                }
                else
                {
                    PlayerInfo.Me.NodeStateList[nodeID[ncounter]] = new int2(0, 0);
                }
                ++ncounter;
                if (ncounter == nodeID.Length)
                {
                    break;
                }
            }
        }

        SoundMnger.Me.PlaySoundEffect(53);

        GameMgr.Me.FlagScripting = false;
    }

    /// <summary>
    /// 触发器事件
    /// </summary>
    public void HideNode(int[] nodeID)
    {
        // Same ordered cursor walk as in ShowNode.
        int ncounter = 0;
        for (int i = 0; i < mapNodes.Count; ++i)
        {
            if (mapNodes[i].ID == nodeID[ncounter])
            {
                // State -1 matches what GetNodeState reports for unknown nodes; the stored Y is
                // carried over and only X changes.
                mapNodes[i].SetNodeState(-1);
                mapNodes[i].HideNodeAni();
                PlayerInfo.Me.newNodeList.Remove(mapNodes[i].ID);
                if (PlayerInfo.Me.NodeStateList.ContainsKey(nodeID[ncounter]))
                {
                    var state = PlayerInfo.Me.NodeStateList[nodeID[ncounter]];
                    PlayerInfo.Me.NodeStateList[nodeID[ncounter]] = new int2(-1, state.Y);
                }
                ++ncounter;
                if (ncounter == nodeID.Length)
                {
                    break;
                }
            }
        }

        GameMgr.Me.FlagScripting = false;
    }

    /// <summary>
    /// 触发器事件
    /// </summary>
    public void ShowLine(int[] lineID)
    {
        // Ordered cursor walk as in ShowNode; the indexer assignment adds or overwrites the line
        // state, with 1 meaning shown. CloseLine below is the same walk storing 0.
        int ncounter = 0;
        for (int i = 0; i < lineNodes.Count; ++i)
        {
            if (lineNodes[i].LineID == lineID[ncounter])
            {
                lineNodes[i].ShowWay(playerAtNode, 1);
                //更改状态
                PlayerInfo.Me.LineStateList[lineID[ncounter]] = 1;
                ++ncounter;
                if (ncounter == lineID.Length)
                {
                    break;
                }
            }
        }
        SoundMnger.Me.PlaySoundEffect(54);
        GameMgr.Me.FlagScripting = false;
    }

    /// <summary>
    /// 触发器事件
    /// </summary>
    public void CloseLine(int[] lineID)
    {
        int ncounter = 0;
        for (int i = 0; i < lineNodes.Count; ++i)
        {
            if (lineNodes[i].LineID == lineID[ncounter])
            {
                lineNodes[i].HideLink();
                //更改状态
                PlayerInfo.Me.LineStateList[lineID[ncounter]] = 0;
                ++ncounter;
                if (ncounter == lineID.Length)
                {
                    break;
                }
            }
        }

        GameMgr.Me.FlagScripting = false;
    }

    public int NodeMenuShowCt
    {
        get { return nodeMenuShowCt; }
    }

    /// <summary>
    /// True unless the last touch began away from every node.
    /// </summary>
    public bool FlagLinking
    {
        get
        { return !flagDrag; }
    }

    private Vector3 firstDownPos;

    private Vector3 nowPos;
    private Vector3 tarPos;

    private bool flagDrag;
    private LineCtr nowPickLine;

    public Rect MapRect = new Rect(-16, -20, 32, 40);
    /// <summary>
    /// Filled by SetupNodes in input order; the indices taken by LinkNode, GetNodeUiPosition and
    /// MoveToGuideLevel refer to this list.
    /// </summary>
    private List<MapNode> mapNodes = new List<MapNode>();
    private List<LineCtr> lineNodes = new List<LineCtr>();

    void Update()
    {
        // Input is read only while the camera allows it; the token movement below runs regardless.
        if (InputMgr.NowTouchCount > 0 && GameMgr.Me.GameCam.FlagCanOperate)
        {
            Ray _nowRay = GameMgr.Me.GetTouchRay(InputMgr.SecNowPos(0));
            // On touch down, a press on a node picks it as startNode and clears flagDrag; when
            // several boxes are hit, the last in list order wins. A line picked here stays picked
            // until another line is hit or Delete removes it.
            if (InputMgr.SecStep(0) == TouchStep.FirstDown)
            {
                firstDownPos = GameMgr.Me.GetTouchScrPt(InputMgr.SecNowPos(0));
                flagDrag = true;

                for (int i = 0; i < mapNodes.Count; i++)
                {
                    if (mapNodes[i].BBox.IntersectRay(_nowRay))
                    {
                        startNode = mapNodes[i];
                        flagDrag = false;
                    }
                }

                RaycastHit _hitInfo;
                for (int i = 0; i < lineNodes.Count; i++)
                {
                    if (lineNodes[i].bbox.Raycast(_nowRay, out _hitInfo, 10000))
                    {
                        nowPickLine = lineNodes[i];
                    }
                }

            }

            // On touch up over a node, outside UI, the same node as on touch down counts as a tap
            // and starts a walk. A different node in edit mode is linked to startNode with line ID
            // 0 and state 1.
            if (InputMgr.SecStep(0) == TouchStep.LastUp && GameMgr.Me.GameCam.FlagCanOperate)
            {
                for (int i = 0; i < mapNodes.Count; i++)
                {
                    if (mapNodes[i].BBox.IntersectRay(_nowRay) && !InputMgr.FlagTouchedInUI)
                    {
                        endNode = mapNodes[i];
                        if (endNode == startNode)
                        {
                            MoveToNode(endNode);
                        }
                        else if (flagEditMode)
                        {
                            //添加连线
                            LinkNode(0, 1);
                        }
                    }
                }
            }

        }

        // While walking, the token moves toward targetNode in the XY plane at PlayerMoveSpd and
        // snaps to the node once the remaining distance is below one frame's step. Example: with
        // 0.3 units left, 5 units per second and a 0.1 s frame, the step is 0.5, so the token
        // snaps.
        if (targetNode != playerAtNode)
        {
            Vector3 v = targetNode.Pos - PlayerNode.localPosition;
            v.z = 0;
            float vlen = v.magnitude;
            float movelen = PlayerMoveSpd * Time.deltaTime;
            v.Normalize();
            if (vlen < movelen)
            {
                PlayerNode.localPosition = targetNode.Pos + new Vector3(0, 0, -1);
                playerAtNode = targetNode;
                // If the stack holds more nodes, the token continues to the next without stopping;
                // otherwise the walk ends, the loop sound stops, the camera is released and
                // arrival events run.
                if (movePath.Count > 0)
                {
                    targetNode = movePath.Pop();
                    PlayerInfo.Me.PosNode = playerAtNode;
                }
                else
                {
                    flagMoving = false;
                    SoundMnger.Me.StopLoop(55);
                    GameMgr.Me.GameCam.StickTo(null);
                    PlayerInfo.Me.PosNode = playerAtNode;
                    ReachNodeEvent();
                }
            }
            else
            {
                PlayerNode.localPosition += (v * movelen);
            }
        }

        // F4 is ignored while the current node is animating.
        if (Input.GetKeyUp(KeyCode.F4) && !playerAtNode.FlagInAni)
        {
            flagEditMode = !flagEditMode;
            //切换编辑状态则显示或隐藏所有节点，以及连接线的状态
            if (flagEditMode)
            {
                for (int i = 0; i < mapNodes.Count; i++)
                {
                    mapNodes[i].NodePopOut();
                }
                for (int i = 0; i < lineNodes.Count; i++)
                {
                    // Edit mode shows every line with 0.5 instead of the normal 1, drawn from each
                    // line's own start node.
                    lineNodes[i].ShowWay(lineNodes[i].startNode, 0.5f);
                }
            }
            else
            {
                // Leaving edit mode restores each node and line from the saved state tables.
                for (int i = 0; i < mapNodes.Count; i++)
                {
                    mapNodes[i].SetNodeState(GetNodeState(mapNodes[i].ID));
                }
                for (int i = 0; i < lineNodes.Count; i++)
                {
                    if (GetLineState(lineNodes[i].LineID) == 0)
                    {
                        lineNodes[i].HideLink();
                    }
                    else
                    {
                        lineNodes[i].ShowWay(lineNodes[i].startNode, 1);
                    }
                }
            }
        }

        if (flagEditMode)
        {

            // F10 writes the current scene to the database, F11 rebuilds the map from it, and
            // Delete removes the last picked line.
            if (Input.GetKeyUp(KeyCode.F10))
            {
                SaveNodeToDB();
            }

            if (Input.GetKeyUp(KeyCode.F11))
            {
                SetupNodes(ODB.GetMapData());
            }

            if (Input.GetKeyUp(KeyCode.Delete) && nowPickLine != null)
            {
                lineNodes.Remove(nowPickLine);
                nowPickLine.Dislink();
                nowPickLine = null;
            }
        }
    }


    /// <summary>
    /// Parallel lists: entry i of ShopItemList is an ID whose kind is ShopTypeList[i], 0 for a
    /// weapon and 1 for an item. Both are recreated on each ReachNodeEvent, which must run before
    /// the shop triggers add to them.
    /// </summary>
    private List<int> shopIdList;
    public List<int> ShopItemList
    {
        get { return shopIdList; }
    }
    private List<int> shopTypeList;
    public List<int> ShopTypeList
    {
        get { return shopTypeList; }
    }
    /// <summary>
    /// 触发器事件
    /// </summary>
    public void ShopAddWeapon(int[] wpID)
    {
        for (int i = 0; i < wpID.Length; i++)
        {
            shopIdList.Add(wpID[i]);
            shopTypeList.Add(0);
        }
        GameMgr.Me.FlagScripting = false;
    }

    /// <summary>
    /// 触发器事件
    /// </summary>
    public void ShopAddItem(int[] itemID)
    {
        for (int i = 0; i < itemID.Length; i++)
        {
            shopIdList.Add(itemID[i]);
            shopTypeList.Add(1);
        }
        GameMgr.Me.FlagScripting = false;
    }
    /// <summary>
    /// Opens the talk page and shows only the first ID.
    /// </summary>
    public void Talk(int[] id)
    {
        UiMgr.Me.ShowPage(PageTypes.Talk, PageShiftType.AddExclusive);
        PageTalk.Me.Spd = 0.03f;
        PageTalk.Me.ShowTalk(id[0]);
    }

    /// <summary>
    /// 在到达节点触发的事件
    /// </summary>
    public void ReachNodeEvent()
    {
        // On arrival, nodes with a type other than 1 and 2 (Level and Boss in SaveNodeToDB) lose
        // their new mark and animation; those two types keep it.
        if (playerAtNode.TypeCode != 1 && playerAtNode.TypeCode != 2)
        {
            playerAtNode.HideNodeAni();
            PlayerInfo.Me.newNodeList.Remove(playerAtNode.ID);
        }

        var evTmp = playerAtNode.nodeEvents;
        var clist = new List<GameEvent>();

        // Shop contents start empty at every arrival, so only this node's triggers fill them.
        shopIdList = new List<int>();
        shopTypeList = new List<int>();

        // Collects the uncompleted events meant to fire on arrival; with none, the node menu opens
        // at once, otherwise GameMgr takes the list.
        for (int n = 0; n < evTmp.Count; n++)
        {
            if (evTmp[n].When == EventCheckTime.Immediately && !PlayerInfo.Me.FlagEventComplete(evTmp[n].NodeID, evTmp[n].ID))
            {
                clist.Add(evTmp[n]);
            }
        }
        if (clist.Count == 0)
        {
            ShowNodeMenu();
        }
        else
        {
            GameMgr.Me.EventList = clist;
        }
    }

    public void ShowNodeMenu()
    {
        
        nodeMenuShowCt++;
        // Type 0 opens the village page and types 1 and 2 the level info page; type 3 and any
        // other code open nothing.
        switch (playerAtNode.TypeCode)
        {
            case 0:
                UiMgr.Me.ShowPage(PageTypes.Village, PageShiftType.AddExclusive);
                break;
            case 1:
            case 2:
                UiMgr.Me.ShowPage(PageTypes.LevelInfo, PageShiftType.AddExclusive);
                break;
            case 3:
                break;
            default:
                break;
        }
        
        Debug.Log(nodeMenuShowCt);
    }

    public void LevelResultEvent()
    {

        // Collects the current node's uncompleted pass-level events and hands them to GameMgr even
        // when the list is empty, also clearing FlagShowNodeMenu.
        var evTmp = playerAtNode.nodeEvents;
        var clist = new List<GameEvent>();
        for (int n = 0; n < evTmp.Count; n++)
        {
            if (evTmp[n].When == EventCheckTime.PassLevel && !PlayerInfo.Me.FlagEventComplete(evTmp[n].NodeID, evTmp[n].ID))
            {
                clist.Add(evTmp[n]);
            }
        }
        GameMgr.Me.EventList = clist;
        GameMgr.Me.FlagShowNodeMenu = false;
    }

    /// <summary>
    /// Links startNode and endNode both ways and creates the line object. When
    /// startNode.AddLinkNode refuses, nothing else happens and false is returned, so SetupNodes
    /// does not use up a line ID.
    /// </summary>
    private bool LinkNode(int lineID, int lineState)
    {
        if (!startNode.AddLinkNode(endNode))
        {
            return false;
        }
        endNode.AddLinkNode(startNode);
        LineCtr _tmpLine = Instantiate(LinkLine).GetComponent<LineCtr>();
        _tmpLine.SetupMe(lineID, startNode, endNode, lineState);
        lineNodes.Add(_tmpLine);
        return true;
    }

    /// <summary>
    /// Resolves both ends as indices into mapNodes, then advances lineID only when a line was made.
    /// </summary>
    public void LinkNode(int startIndex, int endIndex, ref int lineID, int lineState)
    {
        startNode = mapNodes[startIndex];
        endNode = mapNodes[endIndex];
        if (LinkNode(lineID, lineState))
            ++lineID;
    }

    /// <summary>
    /// Tapping the player's own node reruns the arrival event instead of walking. Otherwise an
    /// empty path means the node is unreachable and nothing moves; for a found path, the first node
    /// is popped here and Update consumes the rest.
    /// </summary>
    public void MoveToNode(MapNode newPos)
    {
        if (playerAtNode == newPos)
        {
            ReachNodeEvent();
            return;
        }

        nodeMenuShowCt = 0;

        movePath = FindPath(playerAtNode, newPos);
        if (movePath.Count > 0)
        {
            GameMgr.Me.GameCam.StickTo(PlayerNode);
            targetNode = movePath.Pop();
            flagMoving = true;

            SoundMnger.Me.PlaySoundEffectLoop(55);
        }
    }

    private bool flagMoving;

    Stack<MapNode> movePath;

    private PathItem GetPathItem(MapNode n, int pIdx)
    {
        return new PathItem()
        {
            ParentIndex = pIdx,
            NowNode = n
        };
    }

    /// <summary>
    /// Breadth-first search over links whose way is clear. mnList is the queue, pathTree holds one
    /// entry per queue slot with its parent's slot index, and checked_list marks expanded nodes.
    /// The returned stack excludes sNode: its top is the first step and its bottom is tNode, and it
    /// is empty when tNode is unreachable.
    /// </summary>
    public Stack<MapNode> FindPath(MapNode sNode, MapNode tNode)
    {
        Stack<MapNode> _path = new Stack<MapNode>();

        List<MapNode> mnList = new List<MapNode>();
        List<PathItem> pathTree = new List<PathItem>();

        List<MapNode> checked_list = new List<MapNode>();

        // A clear direct link to tNode returns a one-node path at once.
        for (int n = 0; n < sNode.links.Count; ++n)
        {
            if (!sNode.CheckWayClear(sNode.links[n]))
            {
                continue;
            }
            if (sNode.links[n] == tNode && sNode.CheckWayClear(sNode.links[n]))
            {
                _path.Push(tNode);
                return _path;
            }
            mnList.Add(sNode.links[n]);
            // First-ring entries get parent -1.
            pathTree.Add(GetPathItem(sNode.links[n], -1));
        }

        int ncounter = 0;
        if (mnList.Count == 0)
        {
            return _path;
        }
        MapNode dot = mnList[ncounter];

        // Example: for sNode–A–B–tNode, the queue becomes A, B, tNode with parents -1, 0 and 1;
        // the loop stops at tNode with ncounter 2.
        while (ncounter < mnList.Count)
        {
            if (dot == tNode)
            {
                break;
            }
            for (int j = 0; j < dot.links.Count; ++j)
            {
                if (!checked_list.Contains(dot.links[j]) && dot.CheckWayClear(dot.links[j]))
                {
                    mnList.Add(dot.links[j]);
                    pathTree.Add(GetPathItem(dot.links[j], ncounter));
                }
            }
            checked_list.Add(dot);
            ++ncounter;
            // If the queue is exhausted without reaching tNode, there is no path.
            if (ncounter < mnList.Count)
            {
                dot = mnList[ncounter];
            }
            else
            {
                return _path;
            }
        }

        // A first-ring tNode has already returned above.
        if (pathTree[ncounter].ParentIndex == -1)
        {
            return _path;
        }
        // Parents are pushed after tNode, so popping yields A, B, tNode in walking order for the
        // example above.
        _path.Push(tNode);
        PathItem pItem = pathTree[pathTree[ncounter].ParentIndex];

        while (pItem != null)
        {
            _path.Push(pItem.NowNode);
            if (pItem.ParentIndex != -1)
            {
                pItem = pathTree[pItem.ParentIndex];
            }
            else
            {
                break;
            }
        }

        return _path;
    }

    /// <summary>
    /// 触发器事件
    /// </summary>
    public void TeleportTo(int[] nodeID)
    {
        // Only the first ID is used; the search over mapNodes stops at the first node with that
        // ID.
        for (int i = 0; i < mapNodes.Count; ++i)
        {
            if (mapNodes[i].ID == nodeID[0])
            {
                StartCoroutine(UpdateTeleport(mapNodes[i]));
                break;
            }
        }
    }

    /// <summary>
    /// Runs three timed phases of 0.5 s each. First, an effect plays at the old node and, after
    /// 0.25 s, the token moves far off-screen; second, the camera glides from the old to the new
    /// position; third, the token is placed at the target with a second effect. timeTeleport.x is
    /// the elapsed time and y the phase length.
    /// </summary>
    IEnumerator UpdateTeleport(MapNode tn)
    {
        fromPos = playerAtNode.Pos;
        tarPos = tn.Pos;
        GameObject efx = Instantiate(ResPool.Me.MapEfxList[0]);
        efx.transform.SetParent(playerAtNode.transform);
        efx.transform.localPosition = new Vector3(0, 0.8f, -1);
        Destroy(efx, 1);

        timeTeleport.x = 0;
        timeTeleport.y = 0.5f;
        bool flagNeedMove = true;
        while (timeTeleport.x < timeTeleport.y)
        {
            timeTeleport.x += Time.deltaTime;
            if (timeTeleport.x > timeTeleport.y / 2)
            {
                PlayerNode.localPosition = new Vector3(-990, -999, -999);
                flagNeedMove = false;
            }
            yield return new WaitForSeconds(Time.deltaTime);
        }

        timeTeleport.x = 0;
        timeTeleport.y = 0.5f;
        while (timeTeleport.x < timeTeleport.y)
        {
            timeTeleport.x += Time.deltaTime;
            GameMgr.Me.NowCamPos = Vector3.Lerp(fromPos, tarPos, GD.GetInterRate(timeTeleport, 1));
            yield return new WaitForSeconds(Time.deltaTime);
        }

        // Clearing the stored path and setting targetNode to the new node keep Update from
        // resuming an earlier walk.
        playerAtNode = tn;
        PlayerNode.localPosition = tn.Pos;

        startNode = playerAtNode;
        targetNode = playerAtNode;

        if (movePath != null)
            movePath.Clear();
        endNode = playerAtNode;
        tarPos = playerAtNode.Pos;
        nowPos = tarPos;

        efx = Instantiate(ResPool.Me.MapEfxList[0]);
        efx.transform.SetParent(playerAtNode.transform);
        efx.transform.localPosition = new Vector3(0, 0.8f, -1);
        Destroy(efx, 1);

        timeTeleport.x = 0;
        timeTeleport.y = 0.5f;
        while (timeTeleport.x < timeTeleport.y)
        {
            timeTeleport.x += Time.deltaTime;
            yield return new WaitForSeconds(Time.deltaTime);
        }
        // The saved position and the scripting flag are updated only after the final phase.
        PlayerInfo.Me.PosNode = playerAtNode;
        GameMgr.Me.FlagScripting = false;
    }
    private Vector2 timeTeleport;
    private Vector3 fromPos;

    /// <summary>
    /// Rebuilds map data from the scene. Every transform under this object whose name starts with
    /// Level, Village, Boss or Event and has a MapNode gets type 1, 0, 2 or 3 and its sibling index
    /// as ID.
    /// </summary>
    public void SaveNodeToDB()
    {
        //把MapNode提取出来然后调用ODB存入数据库
        Transform[] tms;
        tms = tm.GetComponentsInChildren<Transform>();

        List<MapNodeInfo> mplist = new List<MapNodeInfo>();
        List<MapNode> mnlist = new List<MapNode>();
        MapNodeInfo _tmpNode;

        var strTmp = "";
        int eventNodeCT = 0;
        for (int i = 0; i < tms.Length; i++)
        {
            strTmp = tms[i].name;
            MapNode mpTmp;
            if (strTmp.Length >= 5 && strTmp.Substring(0, 5) == "Level")
            {
                mpTmp = tms[i].gameObject.GetComponent<MapNode>();

                if (mpTmp == null)
                {
                    continue;
                }
                mpTmp.ID = mpTmp.transform.GetSiblingIndex();
                mpTmp.TypeCode = 1;
                mnlist.Add(mpTmp);
                ++eventNodeCT;
            }
            else if (strTmp.Length >= 7 && strTmp.Substring(0, 7) == "Village")
            {
                mpTmp = tms[i].gameObject.GetComponent<MapNode>();

                if (mpTmp == null)
                {
                    continue;
                }
                mpTmp.ID = mpTmp.transform.GetSiblingIndex();
                mpTmp.TypeCode = 0;
                mnlist.Add(mpTmp);
                ++eventNodeCT;
            }
            else if (strTmp.Length >= 4 && strTmp.Substring(0, 4) == "Boss")
            {
                mpTmp = tms[i].gameObject.GetComponent<MapNode>();

                if (mpTmp == null)
                {
                    continue;
                }
                mpTmp.ID = mpTmp.transform.GetSiblingIndex();
                mpTmp.TypeCode = 2;
                mnlist.Add(mpTmp);
                ++eventNodeCT;
            }
            else if (strTmp.Length >= 5 && strTmp.Substring(0, 5) == "Event")
            {
                mpTmp = tms[i].gameObject.GetComponent<MapNode>();

                if (mpTmp == null)
                {
                    continue;
                }
                mpTmp.ID = mpTmp.transform.GetSiblingIndex();
                mpTmp.TypeCode = 3;
                mnlist.Add(mpTmp);
                ++eventNodeCT;
            }
        }

        MapNode mp;
        int evID = 0;
        // Events are cleared and rewritten node by node; evID is the running count of events saved
        // so far and is passed as each node's starting offset. Example: nodes with 2 and 3 events
        // get offsets 0 and 2.
        ODB.ClearEvents();
        for (int i = 0; i < mnlist.Count; i++)
        {
            mp = mnlist[i];
            _tmpNode.ID = mp.ID;
            _tmpNode.NodeName = mp.NodeName;
            _tmpNode.NodeDesc = mp.NodeDesc;
            _tmpNode.Pos = mp.Pos;
            _tmpNode.TypeCode = mp.TypeCode;
            _tmpNode.LevelID = mp.LevelID;
            // Only the first four links are stored; free slots hold -1, the marker that ends a
            // node's links in SetupNodes.
            _tmpNode.Links = new int[4];
            _tmpNode.Links[0] = -1;
            _tmpNode.Links[1] = -1;
            _tmpNode.Links[2] = -1;
            _tmpNode.Links[3] = -1;
            if (mp.links.Count > 0)
            {
                _tmpNode.Links[0] = mp.links[0].ID;
                if (mp.links.Count > 1)
                {
                    _tmpNode.Links[1] = mp.links[1].ID;
                    if (mp.links.Count > 2)
                    {
                        _tmpNode.Links[2] = mp.links[2].ID;
                        if (mp.links.Count > 3)
                        {
                            _tmpNode.Links[3] = mp.links[3].ID;
                        }
                    }
                }
            }
            ODB.SaveNodeEvents(_tmpNode.ID, evID, mp.nodeEvents);
            evID += mp.nodeEvents.Count;
            // MapNodeInfo is a value type here, since its fields are set on an unassigned local,
            // so Add stores a copy; Links gets a fresh array on each pass.
            mplist.Add(_tmpNode);
        }

        ODB.SaveMapData(mplist);
    }

    /// <summary>
    /// 获取导航用坐标(传入节点序号)
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public Vector3 GetNodeUiPosition(int index)
    {
        // Converts a node's position, taken relative to the camera's NowPos, into pixels from
        // screen centre on a 1920×1080 layout. Example: viewport (0.75, 0.5) becomes (480, 0).
        Vector3 _tmpv3 = mapNodes[index].Pos - GameMgr.Me.GameCam.NowPos;
        _tmpv3 = GameMgr.Me.GameCam.CameraObj.WorldToViewportPoint(_tmpv3);
        _tmpv3.x -= 0.5f;
        _tmpv3.y -= 0.5f;
        _tmpv3.x *= 1920;
        _tmpv3.y *= 1080;

        return _tmpv3;
    }

    /// <summary>
    /// 玩家移动到导引关卡
    /// </summary>
    /// <param name="index"></param>
    public void MoveToGuideLevel(int index)
    {
        // The index is a position in mapNodes, not a node ID.
        MoveToNode(mapNodes[index]);
    }

}
