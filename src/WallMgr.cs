/*
 * Places and tracks defensive walls on both sides of the origin, treating x > 0 as the right side
 * and everything else as the left. SetWall builds a wall, claims ground tiles between it and the
 * inner wall through WallTileAdd, and adds it to BuildingMgr's shared wall list, which is
 * re-sorted by x after each add. It then recomputes that side's limit and spawns a pooled wall
 * line. The limits feed ScreenScroll and WallSafeCheck. LastWallCheck, WallLineCheck and
 * RepairEnableCheck all index the sorted list, so neighbouring indices are neighbouring walls.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;

public class WallMgr : MonoBehaviour {

    /// <summary>
    /// Filled only by SetWallReady in this class.
    /// </summary>
    [HideInInspector] public List<WallReady> List_WallReady = new List<WallReady>();
    /// <summary>
    /// Re-sorted by x each time BuildWallLine adds a line.
    /// </summary>
    [HideInInspector] public List<WallLine> List_WallLine = new List<WallLine>();
    [SerializeField] private GameObject pf_Wall;
    [SerializeField] private GameObject pf_WallReady;
    [SerializeField] public MemoryPool Pool_WallLine;
    [SerializeField] private MemoryPool Pool_Torch;

    public bool m_Strong = false;

    /// <summary>
    /// Outer x bounds of the walled area, each set 5 units beyond the outermost wall on its side by
    /// WallLimitUpdate.
    /// </summary>
    [HideInInspector] public float m_RightLimit, m_LeftLimit;
    /// <summary>
    /// Latches once a wall is built more than 36 units from the origin, so fixed event 5 fires at
    /// most once per instance.
    /// </summary>
    bool m_ThirdWall = false;
    [HideInInspector] public bool m_FirstWallCheck = false;
    [HideInInspector] public bool m_ExtendEnable = true;


    void Awake ()
    {
        // Registers with the GameMgr singleton so other managers can reach this one.
        GameMgr.Instance._WallMgr = this;
        m_FirstWallCheck = false;
    }

    /// <summary>
    /// Marks tiles Index-1 and Index on both sides as built on. Then, on the wall's side only, it
    /// gives the wall every buildable tile not yet marked as built on, from BuildingMgr's wall tile
    /// index up to Index-2, and turns off building on those tiles. Example: start index 3 and Index
    /// 8 examine tiles 3 to 6.
    /// </summary>
    public void WallTileAdd(Wall _wall, Vector3 pos, int Index)
    {
        if (Index + 1 < GameMgr.Instance._GroundTileMgr.List_LTile.Count)
        {
            GameMgr.Instance._GroundTileMgr.List_LTile[Index - 1].m_BuildingCheck = true;
            GameMgr.Instance._GroundTileMgr.List_LTile[Index].m_BuildingCheck = true;

            GameMgr.Instance._GroundTileMgr.List_RTile[Index - 1].m_BuildingCheck = true;
            GameMgr.Instance._GroundTileMgr.List_RTile[Index].m_BuildingCheck = true;
        }
        // A wall at exactly x 0 counts as left.
        bool right = (pos.x > 0) ? true : false;
        if (right)
        {

            for (int i = GameMgr.Instance._BuildingMgr.GetWallTileIndex(right); i < Index - 1; i++)
            {
                if (GameMgr.Instance._GroundTileMgr.List_RTile[i].m_BuildEnable)
                {
                    if (!GameMgr.Instance._GroundTileMgr.List_RTile[i].m_BuildingCheck)
                    {
                        GameMgr.Instance._GroundTileMgr.List_RTile[i].m_BuildEnable = false;
                        // The Contains test keeps a tile from being listed twice when the same
                        // wall passes through again.
                        if (!_wall.List_Tile.Contains(GameMgr.Instance._GroundTileMgr.List_RTile[i]))
                            _wall.List_Tile.Add(GameMgr.Instance._GroundTileMgr.List_RTile[i]);
                    }
                }

            }
        }
        else
        {
            for (int i = GameMgr.Instance._BuildingMgr.GetWallTileIndex(right); i < Index - 1; i++)
            {
                if (GameMgr.Instance._GroundTileMgr.List_LTile[i].m_BuildEnable)
                {
                    if (!GameMgr.Instance._GroundTileMgr.List_LTile[i].m_BuildingCheck)
                    {
                        GameMgr.Instance._GroundTileMgr.List_LTile[i].m_BuildEnable = false;
                        if (!_wall.List_Tile.Contains(GameMgr.Instance._GroundTileMgr.List_LTile[i]))
                            _wall.List_Tile.Add(GameMgr.Instance._GroundTileMgr.List_LTile[i]);
                    }
                }

            }
        }

        // Sets the back-reference for every tile the wall owns, including tiles added earlier.
        for (int i = 0; i < _wall.List_Tile.Count; i++)
        {
            _wall.List_Tile[i].m_MasterWall = _wall;
        }
    }

    /// <summary>
    /// Collects walls that are right of the origin but closer to it than the given wall, and
    /// disables building on every tile they own. When the given wall is at x &lt;= 0, the filter
    /// selects nothing, so no tile changes.
    /// </summary>
    public void WallRepair(Wall _wall)
    {
        List<Wall> _list = new List<Wall>();
        bool right = (_wall.m_Tf.position.x > 0) ? true : false;
        float _wallPos;
        for(int i = 0; i < GameMgr.Instance._BuildingMgr.List_Wall.Count; i++)
        {
            _wallPos = GameMgr.Instance._BuildingMgr.List_Wall[i].m_Tf.position.x;
            if(right && _wallPos > 0)
            {
                if(_wall.m_Tf.position.x > _wallPos)
                {
                    _list.Add(GameMgr.Instance._BuildingMgr.List_Wall[i]);
                }
            }
        }
        for(int i = 0; i < _list.Count; i++)
        {
            for (int j = 0; j < _list[i].List_Tile.Count; j++)
            {
                _list[i].List_Tile[j].m_BuildEnable = false;
            }
        }
    }

    public void SetWall(bool right, Vector3 pos, int Index, int level)
    {
        GameObject Obj_Wall;

        // Passes Index + 10 and the side to the ground tile manager before the wall itself exists.
        GameMgr.Instance._GroundTileMgr.MakeWallReady(right, Index + 10);

        if (!m_ThirdWall)
        {
            // Example: pos.x of -40 gives 40 > 36, so the flag sets and event 5 is called with
            // 1.5f.
            if(Func.Instance.Abs(pos.x) > 36f)            
            {
                m_ThirdWall = true;
                GameMgr.Instance._EventMgr.m_FixEvent.EventCall(5, 1.5f);
            }
        }

        Obj_Wall = Instantiate(pf_Wall, new Vector3(pos.x, 0, 0), Quaternion.identity);
        Obj_Wall.transform.SetParent(this.transform);

        Wall wall = Obj_Wall.GetComponent<Wall>();
        wall.InitWall();
        wall.m_TileIndex = Index;


        if (right)
        {
            // The torch sits 4 units outward and the wall 0.5 inward. For pos.x 20 on the right,
            // the torch is at 24 and the wall at 19.5.
            GameObject g = Pool_Torch.GetNextObj(new Vector3(pos.x + 4, -1.03f, 0));
            wall.m_Tf.position = new Vector3(pos.x - 0.5f, -1.67f, -0.4f);
        }
        else
        {
            GameObject g2 = Pool_Torch.GetNextObj(new Vector3(pos.x - 4, -1.03f, 0));
            wall.m_Tf.position = new Vector3(pos.x + 0.5f, -1.67f, -0.4f);
        }

        WallTileAdd(wall, pos, Index);
        wall.m_WallType = (right) ? WallType.RightWall : WallType.LeftWall;
        wall.SetFlip(right);
        wall.SetInfo();
        wall.SetLevel(level);
        GameMgr.Instance._BuildingMgr.List_Wall.Add(wall);

        // Ascending x: the leftmost wall is at index 0 and the rightmost is last.
        GameMgr.Instance._BuildingMgr.List_Wall.Sort(delegate (Wall w1, Wall w2) { return w1.m_Tf.position.x.CompareTo(w2.m_Tf.position.x); });

        if(right)
        {
            // When the new right wall is the outermost one, it is last after sorting, and Count-2
            // is its inner neighbour. Example: walls at -14, 12, 20 make 12 the front-wall holder.
            if(wall.m_Tf.position.x > 13)
            {
                GameMgr.Instance._BuildingMgr.List_Wall[GameMgr.Instance._BuildingMgr.List_Wall.Count - 2].m_FrontWall = wall;
            }
        }
        else
        {
            // Mirror case: when the new wall is leftmost at index 0, index 1 is its inner
            // neighbour.
            if (wall.m_Tf.position.x < -13)
            {
                GameMgr.Instance._BuildingMgr.List_Wall[1].m_FrontWall = wall;
            }
        }
        WallLimitUpdate(right);
        BuildWallLine(wall.m_Tf.position.x);
        Log_Controller.Log("RightLimit : " + m_RightLimit + " / LeftLimit : " + m_LeftLimit);
    }

    /// <summary>
    /// Finds the largest x for the right side or the smallest x for the left across all walls, then
    /// adds a 5 unit margin. Example: walls at -18, 12, 25 give a right limit of 30 and a left
    /// limit of -23. Only the requested side's limit changes.
    /// </summary>
    public void WallLimitUpdate(bool right)
    {
        for(int i = 0; i < GameMgr.Instance._BuildingMgr.List_Wall.Count; i++)
        {
            if (right)
            {
                if (i == 0)
                {
                    m_RightLimit = GameMgr.Instance._BuildingMgr.List_Wall[i].m_Tf.position.x;
                }
                else
                {
                    if (m_RightLimit < GameMgr.Instance._BuildingMgr.List_Wall[i].m_Tf.position.x)
                    {
                        m_RightLimit = GameMgr.Instance._BuildingMgr.List_Wall[i].m_Tf.position.x;
                    }
                }
            }
            else
            {
                if (i == 0)
                {
                    m_LeftLimit = GameMgr.Instance._BuildingMgr.List_Wall[i].m_Tf.position.x;
                }
                else
                {
                    if (m_LeftLimit > GameMgr.Instance._BuildingMgr.List_Wall[i].m_Tf.position.x)
                    {
                        m_LeftLimit = GameMgr.Instance._BuildingMgr.List_Wall[i].m_Tf.position.x;
                    }
                }
            }
        }

        if(right)
        {
            m_RightLimit += 5;
        }
        else
        {
            m_LeftLimit -= 5;
        }

        // Pushes the new bounds to ScreenScroll.
        LimitUpdate();
    }

    /// <summary>
    /// Both comparisons are strict, so an x equal to a limit counts as outside.
    /// </summary>
    public bool WallSafeCheck(float pos_x)
    {
        if(pos_x > m_LeftLimit && pos_x < m_RightLimit)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void SetWallReady(Vector3 pos, int index)
    {
        // Spawned at z -0.02, but WallReady.SetWallReady then resets z to 0.
        GameObject ready = Instantiate(pf_WallReady, new Vector3(pos.x, 0, -0.02f), Quaternion.identity);
        ready.transform.SetParent(this.transform);

        WallReady wallReady = ready.GetComponent<WallReady>();
        wallReady.SetWallReady(pos, index);
        List_WallReady.Add(wallReady);
    }
    public void LimitUpdate()
    {
        GameMgr.Instance._ScreenScroll.LimitUpdate();
    }

    /// <summary>
    /// True only when at least one wall lies on each side. A wall at exactly 0 counts for neither
    /// side.
    /// </summary>
    public bool WallSafe()
    {
        bool right = false, left = false;
        for(int i = 0; i < GameMgr.Instance._BuildingMgr.List_Wall.Count; i++)
        {
            if(!right)
            {
                if(GameMgr.Instance._BuildingMgr.List_Wall[i].m_Tf.position.x > 0)
                {
                    right = true;
                }
            }
            if (!left)
            {
                if (GameMgr.Instance._BuildingMgr.List_Wall[i].m_Tf.position.x < 0)
                {
                    left = true;
                }
            }
        }
        if (right && left)
            return true;
        else
            return false;
    }

    public void BuildWallLine(float x)
    {
        // Offsets the line inward from the wall. Example: x 20 gives 15.6 and x -20 gives -15.2.
        float Pos = (x > 0) ? x - 4.4f : x + 4.8f;
        GameObject wallLineObj = Pool_WallLine.GetNextObj();
        WallLine wallLine = wallLineObj.GetComponent<WallLine>();
        List_WallLine.Add(wallLine);
        List_WallLine.Sort(delegate (WallLine w1, WallLine w2) { return w1.Tf.position.x.CompareTo(w2.Tf.position.x); });
        wallLine.SetWallLine(Pos);
    }

    /// <summary>
    /// True only when exactly one wall is on that side. It returns false as soon as a second wall
    /// is counted.
    /// </summary>
    public bool LastWallCheck(bool right)
    {
        int _count = 0;
        for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_Wall.Count; i++)
        {
            if(right ? GameMgr.Instance._BuildingMgr.List_Wall[i].m_Tf.position.x > 0 : GameMgr.Instance._BuildingMgr.List_Wall[i].m_Tf.position.x < 0)
            {
                if (++_count > 1)
                    return false;
            }

        }
        if(_count == 1)
            return true;
        else
            return false;

    }

    /// <summary>
    /// Breaks wall lines lying strictly between the wall at _wallIndex and its inner neighbour,
    /// with the inner bound clamped to 0. Example: right walls at 12 and 25 with the index of 25
    /// give the range (12, 25). If both bounds stay 0, as for a right wall at index 0, nothing
    /// breaks.
    /// </summary>
    public void WallLineCheck(int _wallIndex)
    {
        float left_x = 0;
        float right_x = 0;

        if(_wallIndex <= GameMgr.Instance._BuildingMgr.List_Wall.Count)
        {
            if (GameMgr.Instance._BuildingMgr.List_Wall[_wallIndex].m_Tf.position.x > 0)
            {
                if (_wallIndex != 0)
                {
                    right_x = GameMgr.Instance._BuildingMgr.List_Wall[_wallIndex].m_Tf.position.x;
                    left_x = GameMgr.Instance._BuildingMgr.List_Wall[_wallIndex - 1].m_Tf.position.x;
                    if (left_x < 0)
                        left_x = 0;
                }
            }
            else
            {
                if (GameMgr.Instance._BuildingMgr.List_Wall.Count != 1)
                {
                    right_x = GameMgr.Instance._BuildingMgr.List_Wall[_wallIndex + 1].m_Tf.position.x;
                    left_x = GameMgr.Instance._BuildingMgr.List_Wall[_wallIndex].m_Tf.position.x;
                    if (right_x > 0)
                        right_x = 0;
                }
            }
        }
        if (left_x != 0 || right_x != 0)
        {
            for (int i = 0; i < List_WallLine.Count; i++)
            {
                if(left_x < List_WallLine[i].Tf.position.x && List_WallLine[i].Tf.position.x < right_x)
                {
                    List_WallLine[i--].BreakWallLine();
                }
            }
        }
    }

    /// <summary>
    /// A wall can be repaired when it is the only wall on its side, or when its inner neighbour has
    /// m_Repair false. The inner neighbour is index-1 on the right and index+1 on the left.
    /// Whatever the result, it also hides the repair UI of every broken wall farther out on the
    /// same side.
    /// </summary>
    public bool RepairEnableCheck(Wall _wall)
    {
        bool _repair = false;
        bool right = (_wall.m_Tf.position.x > 0) ? true : false;
        if(LastWallCheck(right))
        {
            _repair = true;
        }
        else
        {
            int _index = GameMgr.Instance._BuildingMgr.GetIndexFromWallList(_wall);
            if (right)
            {
                if (!GameMgr.Instance._BuildingMgr.List_Wall[_index - 1].m_Repair)
                {
                    _repair = true;
                }
                else
                {
                    _repair = false;
                }
            }
            else
            {
                if (!GameMgr.Instance._BuildingMgr.List_Wall[_index + 1].m_Repair)
                {
                    _repair = true;
                }
                else
                {
                    _repair = false;
                }
            }
        }
        for(int i = 0; i < GameMgr.Instance._BuildingMgr.List_BrokenWall.Count; i++)
        {
            if(right)
            {
                if(_wall.m_Tf.position.x < GameMgr.Instance._BuildingMgr.List_BrokenWall[i].m_Tf.position.x)
                {
                    GameMgr.Instance._BuildingMgr.List_BrokenWall[i].m_WallUI.m_RepairUI.gameObject.SetActive(false);
                }
            }
            else
            {
                if (_wall.m_Tf.position.x > GameMgr.Instance._BuildingMgr.List_BrokenWall[i].m_Tf.position.x)
                {
                    GameMgr.Instance._BuildingMgr.List_BrokenWall[i].m_WallUI.m_RepairUI.gameObject.SetActive(false);
                }
            }
        }
        return _repair;
    }
}
