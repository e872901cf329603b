/*
 * Builds the two rows of ground tiles that run left and right from the map centre, and works out
 * which tiles a card would cover while it is being placed. Start resolves the map theme, shows its
 * scenery, starts its music, registers the component with GameMgr and then calls SetGroundTile,
 * which fills List_RTile and List_LTile with index 0 nearest the centre. During placement,
 * ActiveBuildableTile marks runs of buildable tiles as wide as the card. The three enter-check
 * methods each begin with TileExitCheck to drop the previous selection, then light and store the
 * chosen tiles in the card's List_gTile. ShowUpBluePrint and ShowOffBluePrint drive the single
 * blueprint sprite, and MakeWallReady turns on tile colliders up to a wall's position.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Both lists run outward from the centre: entry i of List_RTile sits at x = 2.1 + 0.9·i and entry
/// i of List_LTile at x = -2.1 - 0.9·i. Adjacent list indices are therefore adjacent tiles, and the
/// two lists are never joined across index 0.
/// </summary>
public class GroundTileMgr : MonoBehaviour {
    
    /// <summary>
    /// Theme chosen in the Inspector. Start replaces Random with Basic or Desert. Start keeps any
    /// other value as it is, and in that case activates neither scenery object.
    /// </summary>
    public MapThema m_MapThema;
    /// <summary>
    /// Scenery roots by theme: element 0 is shown for Basic and element 1 for Desert, so the array
    /// needs at least two entries.
    /// </summary>
    public GameObject[] Obj_MapThema;
    [SerializeField]
    GameObject pf_GroundTile;
    [SerializeField]
    int TileNum;
    [SerializeField]
    SpriteRenderer Spr_BlueBuilding;
    [HideInInspector]
    public List<GroundTile> List_RTile = new List<GroundTile>();
    [HideInInspector]
    public List<GroundTile> List_LTile = new List<GroundTile>();
    [HideInInspector]
    public int m_BgmIndex;

    /// <summary>
    /// Set to true by MakeWallReady when a requested wall index falls outside its accepted range.
    /// Nothing in this class sets them back to false.
    /// </summary>
    bool m_LastRightWall = false, m_LastLeftWall = false;
    
    /// <summary>
    /// Cached transform of this object, used as the parent of every instantiated tile.
    /// </summary>
    Transform m_Tf;

    /// <summary>
    /// The order of steps matters here. The registration comes first because the music branch reads
    /// the theme back through GameMgr.Instance._GroundTileMgr. m_Tf must be cached before
    /// SetGroundTile parents the tiles to it.
    /// </summary>
    void Start () {
        GameMgr.Instance._GroundTileMgr = this;
        if(m_MapThema == MapThema.Random)
        {
            // Range(0, 10) with int arguments yields 0 to 9. Values 0 to 5 (six of ten) give Basic
            // and 6 to 9 give Desert, a 60/40 split.
            if(UnityEngine.Random.Range(0,10) < 6)
            {
                m_MapThema = MapThema.Basic;
            }
            else
            {
                m_MapThema = MapThema.Desert;
            }
        }
        // Only the scenery object for the resolved theme is left active, and the other one is
        // switched off.
        if(m_MapThema == MapThema.Basic)
        {
            Obj_MapThema[0].gameObject.SetActive(true);
            Obj_MapThema[1].gameObject.SetActive(false);
        }
        else if(m_MapThema == MapThema.Desert)
        {
            Obj_MapThema[0].gameObject.SetActive(false);
            Obj_MapThema[1].gameObject.SetActive(true);
        }

        // The same theme test drives the music. A theme other than Basic or Desert starts no track
        // and leaves m_BgmIndex unchanged.
        if(GameMgr.Instance._GroundTileMgr.m_MapThema == MapThema.Basic)
        {
            m_BgmIndex = 0;
            GameMgr.Instance._BgmMgr.PlaySoundLoop(0, 1.0f);
        }
        else if (GameMgr.Instance._GroundTileMgr.m_MapThema == MapThema.Desert)
        {
            m_BgmIndex = 5;
            GameMgr.Instance._BgmMgr.PlaySoundLoop(5, 1.0f);
        }
        
        // The tiles are created only after this call, so on the first Start Map_CameraSetting runs
        // while both lists are still empty.
        GameMgr.Instance._ScreenScroll.Map_CameraSetting();
        m_Tf = this.transform;
        SetGroundTile();
    }

    /// <summary>
    /// Places TileNum tiles on each side at y = -1.45, stepping 0.9 units outward from x = ±2.1,
    /// which leaves a 4.2-unit gap around x = 0. For i = 3 the right tile lands at 2.1 + 2.7 = 4.8
    /// and the left tile at -4.8. A second call appends another TileNum tiles to each list at the
    /// same positions.
    /// </summary>
    public void SetGroundTile()
    {
        float mPos_x = 2.1f;
        float mPos_y = -1.45f;

        // The same position goes to Instantiate and to InitTile, so each tile is told the position
        // it was created at.
        for(int i=0; i<TileNum; i++)
        {
            GameObject tile = Instantiate(pf_GroundTile, new Vector3(mPos_x + i * 0.9f, mPos_y, 0), Quaternion.identity, m_Tf);
            GroundTile mtileData = tile.GetComponent<GroundTile>();
            // Right tiles are initialised with their list index i.
            mtileData.InitTile(i, new Vector3(mPos_x + i * 0.9f, mPos_y, 0));
            List_RTile.Add(mtileData);
            // Each new tile is marked buildable straight away through SetTileLock, which reads the
            // tile just added to the list.
            SetTileLock(true, i);
        }
        // The left row starts mirrored at -2.1 and steps in the negative x direction.
        mPos_x = -2.1f;
        for (int i = 0; i < TileNum; i++)
        {
            GameObject tile = Instantiate(pf_GroundTile, new Vector3(mPos_x - i * 0.9f, mPos_y, 0), Quaternion.identity, m_Tf);
            GroundTile mtileData = tile.GetComponent<GroundTile>();
            // Left tiles receive -i, so left tile 3 gets -3, while index 0 on both sides passes 0.
            mtileData.InitTile(- i, new Vector3(mPos_x - i * 0.9f, mPos_y, 0));
            List_LTile.Add(mtileData);
            SetTileLock(false, i);
        }
    }

    /// <summary>
    /// Places one wall on each side at tile 8 of that side's list, passing 8 and 1 on to
    /// WallMgr.SetWall. Both lists need more than eight tiles, or the indexer throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public void MakeStartWall()
    {
        GameMgr.Instance._WallMgr.SetWall(true, List_RTile[8].m_Tf.position, 8, 1);
        GameMgr.Instance._WallMgr.SetWall(false, List_LTile[8].m_Tf.position, 8, 1);
    }

    /// <summary>
    /// Enables the box colliders of the tiles inside a wall position on one side and hands the
    /// position of tile index to WallMgr.SetWallReady. Example: right = true and index = 5 turns on
    /// colliders for right tiles 0 to 4 and passes right tile 5's position together with 5.
    /// </summary>
    public void MakeWallReady(bool right, int index)
    {
        // The bound uses List_RTile.Count for either side. SetGroundTile builds both lists to
        // TileNum, so the counts agree after it. An index of 83 or more goes to the else branch
        // even when a tile exists there.
        if (List_RTile.Count > index && index <= 82)
        {
            if (right)
            {
                // The loop stops before index, so tile index itself keeps its collider state. A
                // negative index passes the range test and skips the loop, but the indexer then
                // throws.
                for (int i = 0; i < index; i++)
                {
                    List_RTile[i].m_BoxCollider.enabled = true;
                }
                GameMgr.Instance._WallMgr.SetWallReady(List_RTile[index].m_Tf.position, index);
            }
            else
            {
                for (int i = 0; i < index; i++)
                {
                    List_LTile[i].m_BoxCollider.enabled = true;
                }
                GameMgr.Instance._WallMgr.SetWallReady(List_LTile[index].m_Tf.position, index);
            }
        }
        else
        {
            // Out-of-range index: the side's last-wall flag is set, every collider on that side is
            // enabled, and the index is then logged through Log_Controller.
            if (right)
            {
                m_LastRightWall = true;
                // The loop covers the whole list, so every collider on the right side is on after
                // this branch.
                for (int i = 0; i < List_RTile.Count; i++)
                {
                    List_RTile[i].m_BoxCollider.enabled = true;
                }
            }
            else
            {
                m_LastLeftWall = true;
                for (int i = 0; i < List_LTile.Count; i++)
                {
                    List_LTile[i].m_BoxCollider.enabled = true;
                }
            }

            Log_Controller.Log("Error : MakeWallReady - index Number is over Tile Count - " + index);
        }
    }

    /// <summary>
    /// Sets m_BuildEnable to true on tile index of the chosen side, and no path here sets it to
    /// false. An index outside the list throws ArgumentOutOfRangeException.
    /// </summary>
    public void SetTileLock(bool right, int index)
    {
        if (right)
        {
            List_RTile[index].m_BuildEnable = true;
        }
        else
        {
            List_LTile[index].m_BuildEnable = true;
        }
    }

    /// <summary>
    /// With enable true, shows Obj_Buildable on each tile that belongs to at least one run of num
    /// consecutive tiles on one side whose IsBuildEnable calls all return true. A num outside 1 to
    /// 4 shows nothing, and runs never cross from one list to the other. Enabling never hides a
    /// marker, so markers from an earlier call stay visible unless a call with enable false comes
    /// in between.
    /// </summary>
    public void ActiveBuildableTile(bool enable, int num)
    {
        if(enable)
        {
            // Each i is the first tile of a candidate window i to i + num - 1, and overlapping
            // windows simply switch the same marker on again. Example: num = 3 with the pattern
            // buildable, buildable, not, buildable, buildable, buildable. Only the window starting
            // at 3 qualifies, so tiles 3, 4 and 5 are marked and tiles 0 and 1 are not.
            for (int i = 0; i < List_LTile.Count; i++)
            {
                if (num == 1)
                {
                    if (List_LTile[i].IsBuildEnable())
                    {
                        List_LTile[i].Obj_Buildable.SetActive(enable);
                    }
                }
                else if(num == 2 && i + num - 1 < List_LTile.Count)
                {
                    // The i + num - 1 < Count test in the branch condition keeps i + 1 inside the
                    // list before it is read.
                    if (List_LTile[i].IsBuildEnable() && List_LTile[i+1].IsBuildEnable())
                    {
                        List_LTile[i].Obj_Buildable.SetActive(enable);
                        List_LTile[i + 1].Obj_Buildable.SetActive(enable);
                    }
                }
                else if (num == 3 && i + num - 1 < List_LTile.Count)
                {
                    if (List_LTile[i].IsBuildEnable() && List_LTile[i + 1].IsBuildEnable() && List_LTile[i + 2].IsBuildEnable())
                    {
                        List_LTile[i].Obj_Buildable.SetActive(enable);
                        List_LTile[i + 1].Obj_Buildable.SetActive(enable);
                        List_LTile[i + 2].Obj_Buildable.SetActive(enable);
                    }
                }
                else if (num == 4 && i + num - 1 < List_LTile.Count && List_LTile[i].IsBuildEnable() && List_LTile[i + 1].IsBuildEnable() && List_LTile[i + 2].IsBuildEnable() && List_LTile[i + 3].IsBuildEnable())
                {
                    // For num 4 the bound and the four IsBuildEnable tests share one condition. &&
                    // short-circuits, so the neighbours are read only after the bound holds.
                    List_LTile[i].Obj_Buildable.SetActive(enable);
                    List_LTile[i + 1].Obj_Buildable.SetActive(enable);
                    List_LTile[i + 2].Obj_Buildable.SetActive(enable);
                    List_LTile[i + 3].Obj_Buildable.SetActive(enable);
                }
            }
            // The right list is scanned the same way, independently of the left one.
            for (int i = 0; i < List_RTile.Count; i++)
            {
                if (num == 1)
                {
                    if (List_RTile[i].IsBuildEnable())
                    {
                        List_RTile[i].Obj_Buildable.SetActive(enable);
                    }
                }
                else if (num == 2 && i + num - 1 < List_RTile.Count)
                {
                    if (List_RTile[i].IsBuildEnable() && List_RTile[i+1].IsBuildEnable())
                    {
                        List_RTile[i].Obj_Buildable.SetActive(enable);
                        List_RTile[i + 1].Obj_Buildable.SetActive(enable);
                    }
                }
                else if (num == 3 && i + num - 1 < List_RTile.Count)
                {
                    if (List_RTile[i].IsBuildEnable() && List_RTile[i + 1].IsBuildEnable() && List_RTile[i + 2].IsBuildEnable())
                    {
                        List_RTile[i].Obj_Buildable.SetActive(enable);
                        List_RTile[i + 1].Obj_Buildable.SetActive(enable);
                        List_RTile[i + 2].Obj_Buildable.SetActive(enable);
                    }
                }
                else if (num == 4 && i + num - 1 < List_RTile.Count && List_RTile[i].IsBuildEnable() && List_RTile[i + 1].IsBuildEnable() && List_RTile[i + 2].IsBuildEnable() && List_RTile[i + 3].IsBuildEnable())
                {
                    List_RTile[i].Obj_Buildable.SetActive(enable);
                    List_RTile[i + 1].Obj_Buildable.SetActive(enable);
                    List_RTile[i + 2].Obj_Buildable.SetActive(enable);
                    List_RTile[i + 3].Obj_Buildable.SetActive(enable);
                }
            }
        }
        else
        {
            // Hides every marker on both sides whatever num is.
            for (int i = 0; i < List_LTile.Count; i++)
            {
                List_LTile[i].Obj_Buildable.SetActive(false);
            }
            for (int i = 0; i < List_RTile.Count; i++)
            {
                List_RTile[i].Obj_Buildable.SetActive(false);
            }
        }
    }

    // 건설 준비 Mouse Enter
    public bool TileEnterCheck(Card _card, GroundTile tile)
    {
        // 밖
        TileExitCheck(_card, tile);

        // TileExitCheck has just cleared the card's previous selection and hidden the blueprint,
        // so each call starts from an empty List_gTile. A card whose m_Info.Index is 18 never
        // selects anything here and gets false. Otherwise Effect_ValueD gives the footprint width,
        // from 1 to 4. The branches below try layouts around the hovered tile and require
        // IsBuildEnable on every neighbour used, while the hovered tile itself is added without a
        // test of its own. The first layout that fits is highlighted and stored, and true is
        // returned.
        if (_card.m_Info.Index == 18)   // 바리스타
        {
            return false;
        }
        else if(_card.m_Info.Effect_ValueD == 1)
        {
            // The list was emptied by TileExitCheck, so a width-1 card always selects the hovered
            // tile and returns true.
            if (_card.List_gTile.Count == 0 && !_card.List_gTile.Contains(tile))
            {
                tile.Img_SelectBox.enabled = true;
                _card.List_gTile.Add(tile);
                return true;
            }
        }
        else if (_card.m_Info.Effect_ValueD == 2)
        {
            // Width 2. The side is found by list membership and FindIndex locates the tile by
            // reference. The outward neighbour fi + 1 is preferred over fi - 1 toward the centre.
            // Example: fi = 0 with tile 1 not buildable fails both tests, since there is no inward
            // neighbour, and falls through to return false.
            if (List_LTile.Contains(tile))
            {
                int fi = List_LTile.FindIndex(t => t == tile);

                // The outward neighbour fi + 1 is read only when it lies inside the list.
                if (fi + 1 < List_LTile.Count && List_LTile[fi + 1].IsBuildEnable())
                {
                    tile.Img_SelectBox.enabled = true;
                    List_LTile[fi + 1].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile); _card.List_gTile.Add(List_LTile[fi + 1]);
                    return true;
                }
                else if(fi > 0 && List_LTile[fi - 1].IsBuildEnable())
                {
                    tile.Img_SelectBox.enabled = true;
                    List_LTile[fi - 1].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile); _card.List_gTile.Add(List_LTile[fi - 1]);
                    return true;
                }
            }
            else if (List_RTile.Contains(tile))
            {
                // The right list uses the same order of preference: outward neighbour first, then
                // inward.
                int fi = List_RTile.FindIndex(t => t == tile);

                if (fi + 1 < List_RTile.Count && List_RTile[fi + 1].IsBuildEnable())
                {
                    tile.Img_SelectBox.enabled = true;
                    List_RTile[fi + 1].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile); _card.List_gTile.Add(List_RTile[fi + 1]);
                    return true;
                }
                else if(fi > 0 && List_RTile[fi - 1].IsBuildEnable())
                {
                    tile.Img_SelectBox.enabled = true;
                    List_RTile[fi - 1].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile); _card.List_gTile.Add(List_RTile[fi - 1]);
                    return true;
                }
            }
        }
        // Width 3 tries a centred layout (fi - 1 to fi + 1), then outward (fi to fi + 2), then
        // inward (fi - 2 to fi). Effect_ValueD matches at most one of these blocks, so a failed
        // width-2 attempt does not continue into this one.
        if (_card.m_Info.Effect_ValueD == 3)
        {
            if (List_LTile.Contains(tile))
            {
                // Example with 10 tiles and fi = 9. The centred test fails because fi + 1 is 10
                // and the outward test fails because Count - fi is 1. The inward test then selects
                // tiles 9, 8 and 7 if 8 and 7 are buildable.
                int fi = List_LTile.FindIndex(t => t == tile);
                // 양 옆 빌드가능 / 빌드 가능 칸 / 두 칸 / 세 칸 / 네 칸
                if (fi >= 1 && fi + 1 < List_LTile.Count && List_LTile[fi + 1].IsBuildEnable() && List_LTile[fi - 1].IsBuildEnable())
                {
                    tile.Img_SelectBox.enabled = true;
                    List_LTile[fi + 1].Img_SelectBox.enabled = true;
                    List_LTile[fi - 1].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile); _card.List_gTile.Add(List_LTile[fi + 1]); _card.List_gTile.Add(List_LTile[fi - 1]);
                    return true;
                }
                else if(List_LTile.Count >= 3 && List_LTile.Count -fi >= 3 && List_LTile[fi + 1].IsBuildEnable() && List_LTile[fi + 2].IsBuildEnable())
                {
                    // Count - fi >= 3 is the same as fi + 2 < Count, which keeps both outward
                    // reads in range.
                    tile.Img_SelectBox.enabled = true;
                    List_LTile[fi + 1].Img_SelectBox.enabled = true;
                    List_LTile[fi + 2].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile); _card.List_gTile.Add(List_LTile[fi + 1]); _card.List_gTile.Add(List_LTile[fi + 2]);
                    return true;
                }
                else if(fi >= 2 && List_LTile[fi - 1].IsBuildEnable() && List_LTile[fi - 2].IsBuildEnable())
                {
                    // fi >= 2 keeps fi - 2 at 0 or above.
                    tile.Img_SelectBox.enabled = true;
                    List_LTile[fi - 1].Img_SelectBox.enabled = true;
                    List_LTile[fi - 2].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile); _card.List_gTile.Add(List_LTile[fi - 1]); _card.List_gTile.Add(List_LTile[fi - 2]);
                    return true;
                }
                
            }
            else if (List_RTile.Contains(tile))
            {
                // The right list tries the same three layouts in the same order.
                int fi = List_RTile.FindIndex(t => t == tile);
                // 양 옆 빌드가능 / 빌드 가능 칸 / 두 칸 / 세 칸 / 네 칸
                if (fi >= 1 && fi + 1 < List_RTile.Count && List_RTile[fi + 1].IsBuildEnable() && List_RTile[fi - 1].IsBuildEnable())
                {
                    tile.Img_SelectBox.enabled = true;
                    List_RTile[fi + 1].Img_SelectBox.enabled = true;
                    List_RTile[fi - 1].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile); _card.List_gTile.Add(List_RTile[fi + 1]); _card.List_gTile.Add(List_RTile[fi - 1]);
                    return true;
                }
                else if (List_RTile.Count >= 3 && List_RTile.Count - fi >= 3 && List_RTile[fi + 1].IsBuildEnable() && List_RTile[fi + 2].IsBuildEnable())
                {
                    tile.Img_SelectBox.enabled = true;
                    List_RTile[fi + 1].Img_SelectBox.enabled = true;
                    List_RTile[fi + 2].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile); _card.List_gTile.Add(List_RTile[fi + 1]); _card.List_gTile.Add(List_RTile[fi + 2]);
                    return true;
                }
                else if (fi >= 2 && List_RTile[fi - 1].IsBuildEnable() && List_RTile[fi - 2].IsBuildEnable())
                {
                    tile.Img_SelectBox.enabled = true;
                    List_RTile[fi - 1].Img_SelectBox.enabled = true;
                    List_RTile[fi - 2].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile); _card.List_gTile.Add(List_RTile[fi - 1]); _card.List_gTile.Add(List_RTile[fi - 2]);
                    return true;
                }

            }
        }
        // Width 4 prefers a straight run. It tries outward fi to fi + 3, then inward fi - 3 to fi,
        // then one tile inward with two outward, then two inward with one outward.
        if (_card.m_Info.Effect_ValueD == 4)
        {
            if (List_LTile.Contains(tile))
            {
                // Example with fi = 1 and 10 tiles. The outward run 1 to 4 is tried first. If it
                // fails, the inward run needs fi >= 3 and is skipped. The layout 0 to 3 is tried
                // next, and the fi >= 2 layout is skipped as well.
                int fi = List_LTile.FindIndex(t => t == tile);
                // 빌드가능 칸 / 오른쪽
                if (fi + 3 < List_LTile.Count && List_LTile[fi + 1].IsBuildEnable() && List_LTile[fi + 2].IsBuildEnable() && List_LTile[fi + 3].IsBuildEnable())
                {
                    tile.Img_SelectBox.enabled = true;
                    List_LTile[fi + 1].Img_SelectBox.enabled = true;
                    List_LTile[fi + 2].Img_SelectBox.enabled = true;
                    List_LTile[fi + 3].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile); _card.List_gTile.Add(List_LTile[fi + 1]); _card.List_gTile.Add(List_LTile[fi + 2]); _card.List_gTile.Add(List_LTile[fi + 3]);
                    return true;
                }
                // 빌드가능 칸 / 왼쪽
                else if (fi >= 3 && List_LTile[fi - 1].IsBuildEnable() && List_LTile[fi - 2].IsBuildEnable() && List_LTile[fi - 3].IsBuildEnable())
                {
                    tile.Img_SelectBox.enabled = true;
                    List_LTile[fi - 1].Img_SelectBox.enabled = true;
                    List_LTile[fi - 2].Img_SelectBox.enabled = true;
                    List_LTile[fi - 3].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile); _card.List_gTile.Add(List_LTile[fi - 1]); _card.List_gTile.Add(List_LTile[fi - 2]); _card.List_gTile.Add(List_LTile[fi - 3]);
                    return true;
                }
                // 양 옆 빌드 가능
                else if (fi >= 1 && fi + 2 < List_LTile.Count && List_LTile[fi + 1].IsBuildEnable() && List_LTile[fi - 1].IsBuildEnable() && List_LTile[fi + 2].IsBuildEnable())
                {
                    tile.Img_SelectBox.enabled = true;
                    List_LTile[fi + 1].Img_SelectBox.enabled = true;
                    List_LTile[fi - 1].Img_SelectBox.enabled = true;
                    List_LTile[fi + 2].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile); _card.List_gTile.Add(List_LTile[fi + 1]); _card.List_gTile.Add(List_LTile[fi - 1]); _card.List_gTile.Add(List_LTile[fi + 2]);
                    return true;
                }
                else if (fi >= 2 && fi + 1 < List_LTile.Count && List_LTile[fi + 1].IsBuildEnable() && List_LTile[fi - 1].IsBuildEnable() && List_LTile[fi - 2].IsBuildEnable())
                {
                    tile.Img_SelectBox.enabled = true;
                    List_LTile[fi + 1].Img_SelectBox.enabled = true;
                    List_LTile[fi - 1].Img_SelectBox.enabled = true;
                    List_LTile[fi - 2].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile); _card.List_gTile.Add(List_LTile[fi + 1]); _card.List_gTile.Add(List_LTile[fi - 1]); _card.List_gTile.Add(List_LTile[fi - 2]);
                    return true;
                }

            }
            else if (List_RTile.Contains(tile))
            {
                // Right-list version of the width-4 layouts. In its third layout the tiles go into
                // List_gTile in the order fi, fi + 1, fi + 2, fi - 1.
                int fi = List_RTile.FindIndex(t => t == tile);

                if (fi + 3 < List_RTile.Count && List_RTile[fi + 1].IsBuildEnable() && List_RTile[fi + 2].IsBuildEnable() && List_RTile[fi + 3].IsBuildEnable())
                {
                    tile.Img_SelectBox.enabled = true;
                    List_RTile[fi + 1].Img_SelectBox.enabled = true;
                    List_RTile[fi + 2].Img_SelectBox.enabled = true;
                    List_RTile[fi + 3].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile); _card.List_gTile.Add(List_RTile[fi + 1]); _card.List_gTile.Add(List_RTile[fi + 2]); _card.List_gTile.Add(List_RTile[fi + 3]);
                    return true;
                }
                else if (fi >= 3 && List_RTile[fi - 1].IsBuildEnable() && List_RTile[fi - 2].IsBuildEnable() && List_RTile[fi - 3].IsBuildEnable())
                {
                    tile.Img_SelectBox.enabled = true;
                    List_RTile[fi - 1].Img_SelectBox.enabled = true;
                    List_RTile[fi - 2].Img_SelectBox.enabled = true;
                    List_RTile[fi - 3].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile); _card.List_gTile.Add(List_RTile[fi - 1]); _card.List_gTile.Add(List_RTile[fi - 2]); _card.List_gTile.Add(List_RTile[fi - 3]);
                    return true;
                }
                else if (fi >= 1 && fi + 2 < List_RTile.Count && List_RTile[fi + 1].IsBuildEnable() && List_RTile[fi - 1].IsBuildEnable() && List_RTile[fi + 2].IsBuildEnable())
                {
                    tile.Img_SelectBox.enabled = true;
                    List_RTile[fi + 1].Img_SelectBox.enabled = true;
                    List_RTile[fi + 2].Img_SelectBox.enabled = true;
                    List_RTile[fi - 1].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile); _card.List_gTile.Add(List_RTile[fi + 1]); _card.List_gTile.Add(List_RTile[fi + 2]); _card.List_gTile.Add(List_RTile[fi - 1]);
                    return true;
                }
                else if (fi >= 2 && fi + 1 < List_RTile.Count && List_RTile[fi + 1].IsBuildEnable() && List_RTile[fi - 1].IsBuildEnable() && List_RTile[fi - 2].IsBuildEnable())
                {
                    tile.Img_SelectBox.enabled = true;
                    List_RTile[fi + 1].Img_SelectBox.enabled = true;
                    List_RTile[fi - 1].Img_SelectBox.enabled = true;
                    List_RTile[fi - 2].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile); _card.List_gTile.Add(List_RTile[fi + 1]); _card.List_gTile.Add(List_RTile[fi - 1]); _card.List_gTile.Add(List_RTile[fi - 2]);
                    return true;
                }

            }
        }
        // Reached when no layout fits, when the tile is in neither list, or when Effect_ValueD is
        // not 1 to 4. The selection stays empty and the blueprint stays hidden.
        return false;
    }

    /// <summary>
    /// Counterpart of TileEnterCheck for footprints whose neighbours are not buildable. Every
    /// neighbour it uses must return false from IsBuildEnable. It has no Index 18 case and covers
    /// widths 1 to 4. Like the other checks, it first clears the previous selection with
    /// TileExitCheck.
    /// </summary>
    public bool OutTileEnterCheck(Card _card, GroundTile tile)
    {
        // 밖
        TileExitCheck(_card, tile);
        if (_card.m_Info.Effect_ValueD == 1)
        {
            if (_card.List_gTile.Count == 0 && !_card.List_gTile.Contains(tile))
            {
                tile.Img_SelectBox.enabled = true;
                _card.List_gTile.Add(tile);
                return true;
            }
        }
        else if (_card.m_Info.Effect_ValueD == 2)
        {
            // Width 2: the outward neighbour is tried first, then the inward one, and each must be
            // non-buildable.
            if (List_LTile.Contains(tile))
            {
                int fi = List_LTile.FindIndex(t => t == tile);

                if (fi + 1 < List_LTile.Count && !List_LTile[fi + 1].IsBuildEnable())
                {
                    tile.Img_SelectBox.enabled = true;
                    List_LTile[fi + 1].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile);       _card.List_gTile.Add(List_LTile[fi + 1]);
                    return true;
                }
                else if (fi > 0 && !List_LTile[fi - 1].IsBuildEnable())
                {
                    tile.Img_SelectBox.enabled = true;
                    List_LTile[fi - 1].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile); _card.List_gTile.Add(List_LTile[fi - 1]);
                    return true;
                }
            }
            else if (List_RTile.Contains(tile))
            {
                int fi = List_RTile.FindIndex(t => t == tile);

                if (fi + 1 < List_RTile.Count && !List_RTile[fi + 1].IsBuildEnable())
                {
                    tile.Img_SelectBox.enabled = true;
                    List_RTile[fi + 1].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile);       _card.List_gTile.Add(List_RTile[fi + 1]);
                    return true;
                }
                else if (fi > 0 && !List_RTile[fi - 1].IsBuildEnable())
                {

                    tile.Img_SelectBox.enabled = true;
                    List_RTile[fi - 1].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile); _card.List_gTile.Add(List_RTile[fi - 1]);
                    return true;
                }
            }
        }
        else if (_card.m_Info.Effect_ValueD == 3)
        {
            if (List_LTile.Contains(tile))
            {
                int fi = List_LTile.FindIndex(t => t == tile);

                // For fi of 1 or more only the centred layout is tried, because the outward layout
                // hangs on the else of fi >= 1 and is reached only for fi = 0. Example: fi = 5
                // with tile 4 buildable and tiles 6 and 7 not. The centred test fails, the outward
                // run 5 to 7 is never tried, and the method returns false.
                if (fi >= 1)
                {
                    if (fi + 1 < List_LTile.Count && !List_LTile[fi + 1].IsBuildEnable() && !List_LTile[fi - 1].IsBuildEnable())
                    {
                        tile.Img_SelectBox.enabled = true;
                        List_LTile[fi + 1].Img_SelectBox.enabled = true;
                        List_LTile[fi - 1].Img_SelectBox.enabled = true;
                        _card.List_gTile.Add(tile); _card.List_gTile.Add(List_LTile[fi + 1]); _card.List_gTile.Add(List_LTile[fi - 1]);
                        return true;
                    }
                }
                else if (List_LTile.Count >= 3 && List_LTile.Count - fi >= 3 && !List_LTile[fi + 1].IsBuildEnable() && !List_LTile[fi + 2].IsBuildEnable())
                {
                    tile.Img_SelectBox.enabled = true;
                    List_LTile[fi + 1].Img_SelectBox.enabled = true;
                    List_LTile[fi + 2].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile); _card.List_gTile.Add(List_LTile[fi + 1]); _card.List_gTile.Add(List_LTile[fi + 2]);
                    return true;
                }
            }
            else if (List_RTile.Contains(tile))
            {
                // The right list uses the same nesting on fi >= 1.
                int fi = List_RTile.FindIndex(t => t == tile);

                if (fi >= 1)
                {
                    if (fi + 1 < List_RTile.Count && !List_RTile[fi + 1].IsBuildEnable() && !List_RTile[fi - 1].IsBuildEnable())
                    {
                        tile.Img_SelectBox.enabled = true;
                        List_RTile[fi + 1].Img_SelectBox.enabled = true;
                        List_RTile[fi - 1].Img_SelectBox.enabled = true;
                        _card.List_gTile.Add(tile); _card.List_gTile.Add(List_RTile[fi + 1]); _card.List_gTile.Add(List_RTile[fi - 1]);
                        return true;
                    }
                }
                else if (List_RTile.Count >= 3 && List_RTile.Count - fi >= 3 && !List_RTile[fi + 1].IsBuildEnable() && !List_RTile[fi + 2].IsBuildEnable())
                {
                    tile.Img_SelectBox.enabled = true;
                    List_RTile[fi + 1].Img_SelectBox.enabled = true;
                    List_RTile[fi + 2].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile); _card.List_gTile.Add(List_RTile[fi + 1]); _card.List_gTile.Add(List_RTile[fi + 2]);
                    return true;
                }
            }
        }
        // Width 4 here tries the mixed layouts first: fi - 1 to fi + 2, then fi - 2 to fi + 1,
        // then the outward run fi to fi + 3, then the inward run fi - 3 to fi. Example with fi = 0
        // and 10 tiles: the first two need fi >= 1 and fi >= 2, so the outward run 0 to 3 is the
        // first one tested.
        if (_card.m_Info.Effect_ValueD == 4)
        {
            if (List_LTile.Contains(tile))
            {
                int fi = List_LTile.FindIndex(t => t == tile);
                // 오른쪽
                if (fi >= 1 && fi + 2 < List_LTile.Count && !List_LTile[fi + 1].IsBuildEnable() && !List_LTile[fi - 1].IsBuildEnable() && !List_LTile[fi + 2].IsBuildEnable())
                {
                    tile.Img_SelectBox.enabled = true;
                    List_LTile[fi + 1].Img_SelectBox.enabled = true;
                    List_LTile[fi - 1].Img_SelectBox.enabled = true;
                    List_LTile[fi + 2].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile); _card.List_gTile.Add(List_LTile[fi + 1]); _card.List_gTile.Add(List_LTile[fi - 1]); _card.List_gTile.Add(List_LTile[fi + 2]);
                    return true;
                }
                // 왼쪽
                else if (fi >= 2 && fi + 1 < List_LTile.Count && !List_LTile[fi + 1].IsBuildEnable() && !List_LTile[fi - 1].IsBuildEnable() && !List_LTile[fi - 2].IsBuildEnable())
                {
                    tile.Img_SelectBox.enabled = true;
                    List_LTile[fi + 1].Img_SelectBox.enabled = true;
                    List_LTile[fi - 1].Img_SelectBox.enabled = true;
                    List_LTile[fi - 2].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile); _card.List_gTile.Add(List_LTile[fi + 1]); _card.List_gTile.Add(List_LTile[fi - 1]); _card.List_gTile.Add(List_LTile[fi - 2]);
                    return true;
                }

                else if (fi + 3 < List_LTile.Count && !List_LTile[fi + 1].IsBuildEnable() && !List_LTile[fi + 2].IsBuildEnable() && !List_LTile[fi + 3].IsBuildEnable())
                {
                    tile.Img_SelectBox.enabled = true;
                    List_LTile[fi + 1].Img_SelectBox.enabled = true;
                    List_LTile[fi + 2].Img_SelectBox.enabled = true;
                    List_LTile[fi + 3].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile); _card.List_gTile.Add(List_LTile[fi + 1]); _card.List_gTile.Add(List_LTile[fi + 2]); _card.List_gTile.Add(List_LTile[fi + 3]);
                    return true;
                }
                else if (fi >= 3 && !List_LTile[fi - 1].IsBuildEnable() && !List_LTile[fi - 2].IsBuildEnable() && !List_LTile[fi - 3].IsBuildEnable())
                {
                    tile.Img_SelectBox.enabled = true;
                    List_LTile[fi - 1].Img_SelectBox.enabled = true;
                    List_LTile[fi - 2].Img_SelectBox.enabled = true;
                    List_LTile[fi - 3].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile); _card.List_gTile.Add(List_LTile[fi - 1]); _card.List_gTile.Add(List_LTile[fi - 2]); _card.List_gTile.Add(List_LTile[fi - 3]);
                    return true;
                }

            }
            else if (List_RTile.Contains(tile))
            {
                // Right-list version with the same four layouts in the same order.
                int fi = List_RTile.FindIndex(t => t == tile);

                if (fi >= 1 && fi + 2 < List_RTile.Count && !List_RTile[fi + 1].IsBuildEnable() && !List_RTile[fi - 1].IsBuildEnable() && !List_RTile[fi + 2].IsBuildEnable())
                {
                    tile.Img_SelectBox.enabled = true;
                    List_RTile[fi + 1].Img_SelectBox.enabled = true;
                    List_RTile[fi + 2].Img_SelectBox.enabled = true;
                    List_RTile[fi - 1].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile); _card.List_gTile.Add(List_RTile[fi + 1]); _card.List_gTile.Add(List_RTile[fi + 2]); _card.List_gTile.Add(List_RTile[fi - 1]);
                    return true;
                }
                else if (fi >= 2 && fi + 1 < List_RTile.Count && !List_RTile[fi + 1].IsBuildEnable() && !List_RTile[fi - 1].IsBuildEnable() && !List_RTile[fi - 2].IsBuildEnable())
                {
                    tile.Img_SelectBox.enabled = true;
                    List_RTile[fi + 1].Img_SelectBox.enabled = true;
                    List_RTile[fi - 1].Img_SelectBox.enabled = true;
                    List_RTile[fi - 2].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile);       _card.List_gTile.Add(List_RTile[fi + 1]); _card.List_gTile.Add(List_RTile[fi - 1]); _card.List_gTile.Add(List_RTile[fi - 2]);
                    return true;
                }
                else if (fi + 3 < List_RTile.Count && !List_RTile[fi + 1].IsBuildEnable() && !List_RTile[fi + 2].IsBuildEnable() && !List_RTile[fi + 3].IsBuildEnable())
                {
                    tile.Img_SelectBox.enabled = true;
                    List_RTile[fi + 1].Img_SelectBox.enabled = true;
                    List_RTile[fi + 2].Img_SelectBox.enabled = true;
                    List_RTile[fi + 3].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile); _card.List_gTile.Add(List_RTile[fi + 1]); _card.List_gTile.Add(List_RTile[fi + 2]); _card.List_gTile.Add(List_RTile[fi + 3]);
                    return true;
                }
                else if (fi >= 3 && !List_RTile[fi - 1].IsBuildEnable() && !List_RTile[fi - 2].IsBuildEnable() && !List_RTile[fi - 3].IsBuildEnable())
                {
                    tile.Img_SelectBox.enabled = true;
                    List_RTile[fi - 1].Img_SelectBox.enabled = true;
                    List_RTile[fi - 2].Img_SelectBox.enabled = true;
                    List_RTile[fi - 3].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile); _card.List_gTile.Add(List_RTile[fi - 1]); _card.List_gTile.Add(List_RTile[fi - 2]); _card.List_gTile.Add(List_RTile[fi - 3]);
                    return true;
                }

            }
        }

        // Reached when no layout matched, when the tile is in neither list, or when Effect_ValueD
        // is outside 1 to 4.
        return false;
    }

    /// <summary>
    /// Footprint selection that ignores buildability, so only the list bounds decide which layout
    /// is used and any tile with enough neighbours succeeds. It handles widths 1 to 5. As in the
    /// other checks, TileExitCheck runs first, and the first layout whose indices fit is
    /// highlighted and stored in List_gTile.
    /// </summary>
    public bool AllTileEnterCheck(Card _card, GroundTile tile)
    {
        // 밖
        TileExitCheck(_card, tile);
        if (_card.m_Info.Effect_ValueD == 1)
        {
            if (_card.List_gTile.Count == 0 && !_card.List_gTile.Contains(tile))
            {
                tile.Img_SelectBox.enabled = true;
                _card.List_gTile.Add(tile);
                return true;
            }
        }
        else if (_card.m_Info.Effect_ValueD == 2)
        {
            // Width 2 takes fi + 1 whenever it exists and otherwise fi - 1, so it fails only on a
            // list holding a single tile.
            if (List_LTile.Contains(tile))
            {
                int fi = List_LTile.FindIndex(t => t == tile);

                if (List_LTile.Count > fi + 1)
                {
                    tile.Img_SelectBox.enabled = true;
                    List_LTile[fi + 1].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile); _card.List_gTile.Add(List_LTile[fi + 1]);
                    return true;
                }
                else if (fi - 1 >= 0)
                {
                    tile.Img_SelectBox.enabled = true;
                    List_LTile[fi - 1].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile); _card.List_gTile.Add(List_LTile[fi - 1]);
                    return true;
                }
            }
            else if (List_RTile.Contains(tile))
            {
                int fi = List_RTile.FindIndex(t => t == tile);

                if (List_RTile.Count > fi + 1)
                {
                    tile.Img_SelectBox.enabled = true;
                    List_RTile[fi + 1].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile);       _card.List_gTile.Add(List_RTile[fi + 1]);
                    return true;
                }
                else if (fi - 1 >= 0)
                {

                    tile.Img_SelectBox.enabled = true;
                    List_RTile[fi - 1].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile); _card.List_gTile.Add(List_RTile[fi - 1]);
                    return true;
                }
            }
        }
        else if (_card.m_Info.Effect_ValueD == 3)
        {
            // Width 3. For fi of 1 or more only the centred layout is considered, with the bound
            // fi + 1 < Count. fi = 0 uses the outward run, which needs at least three tiles.
            // Example with 10 tiles: fi = 9 passes fi >= 1 and fails fi + 1 < 10. The nested test
            // leaves no other layout, so it returns false.
            if (List_LTile.Contains(tile))
            {
                int fi = List_LTile.FindIndex(t => t == tile);

                if (fi >= 1)
                {
                    if (List_LTile.Count > fi + 1)
                    {
                        tile.Img_SelectBox.enabled = true;
                        List_LTile[fi + 1].Img_SelectBox.enabled = true;
                        List_LTile[fi - 1].Img_SelectBox.enabled = true;
                        _card.List_gTile.Add(tile); _card.List_gTile.Add(List_LTile[fi + 1]); _card.List_gTile.Add(List_LTile[fi - 1]);
                        return true;
                    }
                }
                else if (List_LTile.Count - fi >= 3)
                {
                    tile.Img_SelectBox.enabled = true;
                    List_LTile[fi + 1].Img_SelectBox.enabled = true;
                    List_LTile[fi + 2].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile); _card.List_gTile.Add(List_LTile[fi + 1]); _card.List_gTile.Add(List_LTile[fi + 2]);
                    return true;
                }
            }
            else if (List_RTile.Contains(tile))
            {
                int fi = List_RTile.FindIndex(t => t == tile);

                if (fi >= 1)
                {
                    if (List_RTile.Count > fi + 1)
                    {
                        tile.Img_SelectBox.enabled = true;
                        List_RTile[fi + 1].Img_SelectBox.enabled = true;
                        List_RTile[fi - 1].Img_SelectBox.enabled = true;
                        _card.List_gTile.Add(tile); _card.List_gTile.Add(List_RTile[fi + 1]); _card.List_gTile.Add(List_RTile[fi - 1]);
                        return true;
                    }
                }
                else if (List_RTile.Count - fi >= 3)
                {
                    tile.Img_SelectBox.enabled = true;
                    List_RTile[fi + 1].Img_SelectBox.enabled = true;
                    List_RTile[fi + 2].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile); _card.List_gTile.Add(List_RTile[fi + 1]); _card.List_gTile.Add(List_RTile[fi + 2]);
                    return true;
                }
            }
        }
        else if (_card.m_Info.Effect_ValueD == 4)
        {
            // Width 4 order: fi - 1 to fi + 2, then fi - 2 to fi + 1, then outward fi to fi + 3,
            // then inward fi - 3 to fi. Example with 10 tiles and fi = 9: the first three need
            // Count above 11, 10 and 12 and fail, so the inward run 6 to 9 is chosen.
            if (List_LTile.Contains(tile))
            {
                int fi = List_LTile.FindIndex(t => t == tile);

                if (fi >= 1 && List_LTile.Count > fi + 2)
                {
                    tile.Img_SelectBox.enabled = true;
                    List_LTile[fi + 1].Img_SelectBox.enabled = true;
                    List_LTile[fi - 1].Img_SelectBox.enabled = true;
                    List_LTile[fi + 2].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile); _card.List_gTile.Add(List_LTile[fi + 1]); _card.List_gTile.Add(List_LTile[fi - 1]); _card.List_gTile.Add(List_LTile[fi + 2]);
                    return true;
                }
                else if (fi >= 2 && List_LTile.Count > fi + 1)
                {
                    tile.Img_SelectBox.enabled = true;
                    List_LTile[fi + 1].Img_SelectBox.enabled = true;
                    List_LTile[fi - 1].Img_SelectBox.enabled = true;
                    List_LTile[fi - 2].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile); _card.List_gTile.Add(List_LTile[fi + 1]); _card.List_gTile.Add(List_LTile[fi - 1]); _card.List_gTile.Add(List_LTile[fi - 2]);
                    return true;
                }

                else if (List_LTile.Count > fi + 3)
                {
                    tile.Img_SelectBox.enabled = true;
                    List_LTile[fi + 1].Img_SelectBox.enabled = true;
                    List_LTile[fi + 2].Img_SelectBox.enabled = true;
                    List_LTile[fi + 3].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile); _card.List_gTile.Add(List_LTile[fi + 1]); _card.List_gTile.Add(List_LTile[fi + 2]); _card.List_gTile.Add(List_LTile[fi + 3]);
                    return true;
                }
                else if (fi >= 3)
                {
                    tile.Img_SelectBox.enabled = true;
                    List_LTile[fi - 1].Img_SelectBox.enabled = true;
                    List_LTile[fi - 2].Img_SelectBox.enabled = true;
                    List_LTile[fi - 3].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile); _card.List_gTile.Add(List_LTile[fi - 1]); _card.List_gTile.Add(List_LTile[fi - 2]); _card.List_gTile.Add(List_LTile[fi - 3]);
                    return true;
                }

            }
            else if (List_RTile.Contains(tile))
            {
                // Right list, same order. Here the first layout stores its tiles as fi, fi + 1, fi
                // + 2, fi - 1.
                int fi = List_RTile.FindIndex(t => t == tile);

                if (fi >= 1 && List_RTile.Count > fi + 2)
                {
                    tile.Img_SelectBox.enabled = true;
                    List_RTile[fi + 1].Img_SelectBox.enabled = true;
                    List_RTile[fi + 2].Img_SelectBox.enabled = true;
                    List_RTile[fi - 1].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile); _card.List_gTile.Add(List_RTile[fi + 1]); _card.List_gTile.Add(List_RTile[fi + 2]); _card.List_gTile.Add(List_RTile[fi - 1]);
                    return true;
                }
                else if (fi >= 2 && List_RTile.Count > fi + 1)
                {
                    tile.Img_SelectBox.enabled = true;
                    List_RTile[fi + 1].Img_SelectBox.enabled = true;
                    List_RTile[fi - 1].Img_SelectBox.enabled = true;
                    List_RTile[fi - 2].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile); _card.List_gTile.Add(List_RTile[fi + 1]); _card.List_gTile.Add(List_RTile[fi - 1]); _card.List_gTile.Add(List_RTile[fi - 2]);
                    return true;
                }
                else if (List_RTile.Count > fi + 3)
                {
                    tile.Img_SelectBox.enabled = true;
                    List_RTile[fi + 1].Img_SelectBox.enabled = true;
                    List_RTile[fi + 2].Img_SelectBox.enabled = true;
                    List_RTile[fi + 3].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile); _card.List_gTile.Add(List_RTile[fi + 1]); _card.List_gTile.Add(List_RTile[fi + 2]); _card.List_gTile.Add(List_RTile[fi + 3]);
                    return true;
                }
                else if (fi >= 3)
                {
                    tile.Img_SelectBox.enabled = true;
                    List_RTile[fi - 1].Img_SelectBox.enabled = true;
                    List_RTile[fi - 2].Img_SelectBox.enabled = true;
                    List_RTile[fi - 3].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile); _card.List_gTile.Add(List_RTile[fi - 1]); _card.List_gTile.Add(List_RTile[fi - 2]); _card.List_gTile.Add(List_RTile[fi - 3]);
                    return true;
                }

            }
        }
        else if (_card.m_Info.Effect_ValueD == 5)
        {
            // Width 5 layouts in order: fi - 1 to fi + 3, then fi - 2 to fi + 2, then outward fi
            // to fi + 4, then inward fi - 4 to fi. Example with 10 tiles: fi = 0 skips the first
            // two and takes 0 to 4. fi = 7 fails the first, which needs Count above 10, and then
            // takes 5 to 9 through the second.
            if (List_LTile.Contains(tile))
            {
                int fi = List_LTile.FindIndex(t => t == tile);

                if (fi >= 1 && List_LTile.Count > fi + 3)
                {
                    tile.Img_SelectBox.enabled = true;
                    List_LTile[fi - 1].Img_SelectBox.enabled = true;
                    List_LTile[fi + 1].Img_SelectBox.enabled = true;
                    List_LTile[fi + 2].Img_SelectBox.enabled = true;
                    List_LTile[fi + 3].Img_SelectBox.enabled = true;
                    // The hovered tile goes in first, followed by the others in the order they
                    // were highlighted.
                    _card.List_gTile.Add(tile);
                    _card.List_gTile.Add(List_LTile[fi - 1]);
                    _card.List_gTile.Add(List_LTile[fi + 1]);
                    _card.List_gTile.Add(List_LTile[fi + 2]);
                    _card.List_gTile.Add(List_LTile[fi + 3]);
                    return true;
                }
                else if (fi >= 2 && List_LTile.Count > fi + 2)
                {
                    tile.Img_SelectBox.enabled = true;
                    List_LTile[fi - 1].Img_SelectBox.enabled = true;
                    List_LTile[fi - 2].Img_SelectBox.enabled = true;
                    List_LTile[fi + 1].Img_SelectBox.enabled = true;
                    List_LTile[fi + 2].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile);
                    _card.List_gTile.Add(List_LTile[fi - 1]);
                    _card.List_gTile.Add(List_LTile[fi - 2]);
                    _card.List_gTile.Add(List_LTile[fi + 1]);
                    _card.List_gTile.Add(List_LTile[fi + 2]);
                    return true;
                }

                else if (List_LTile.Count > fi + 4)
                {
                    tile.Img_SelectBox.enabled = true;
                    List_LTile[fi + 1].Img_SelectBox.enabled = true;
                    List_LTile[fi + 2].Img_SelectBox.enabled = true;
                    List_LTile[fi + 3].Img_SelectBox.enabled = true;
                    List_LTile[fi + 4].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile);
                    _card.List_gTile.Add(List_LTile[fi + 1]);
                    _card.List_gTile.Add(List_LTile[fi + 2]);
                    _card.List_gTile.Add(List_LTile[fi + 3]);
                    _card.List_gTile.Add(List_LTile[fi + 4]);
                    return true;
                }
                else if (fi >= 4)
                {
                    tile.Img_SelectBox.enabled = true;
                    List_LTile[fi - 1].Img_SelectBox.enabled = true;
                    List_LTile[fi - 2].Img_SelectBox.enabled = true;
                    List_LTile[fi - 3].Img_SelectBox.enabled = true;
                    List_LTile[fi - 4].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile);
                    _card.List_gTile.Add(List_LTile[fi - 1]);
                    _card.List_gTile.Add(List_LTile[fi - 2]);
                    _card.List_gTile.Add(List_LTile[fi - 3]);
                    _card.List_gTile.Add(List_LTile[fi - 4]);
                    return true;
                }

            }
            else if (List_RTile.Contains(tile))
            {
                // Right-list version that tries the same four width-5 layouts in the same order.
                int fi = List_RTile.FindIndex(t => t == tile);

                if (fi >= 1 && List_RTile.Count > fi + 3)
                {
                    tile.Img_SelectBox.enabled = true;
                    List_RTile[fi - 1].Img_SelectBox.enabled = true;
                    List_RTile[fi + 1].Img_SelectBox.enabled = true;
                    List_RTile[fi + 2].Img_SelectBox.enabled = true;
                    List_RTile[fi + 3].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile);
                    _card.List_gTile.Add(List_RTile[fi - 1]);
                    _card.List_gTile.Add(List_RTile[fi + 1]);
                    _card.List_gTile.Add(List_RTile[fi + 2]);
                    _card.List_gTile.Add(List_RTile[fi + 3]);
                    return true;
                }
                else if (fi >= 2 && List_LTile.Count > fi + 2)
                {
                    tile.Img_SelectBox.enabled = true;
                    List_RTile[fi - 1].Img_SelectBox.enabled = true;
                    List_RTile[fi - 2].Img_SelectBox.enabled = true;
                    List_RTile[fi + 1].Img_SelectBox.enabled = true;
                    List_RTile[fi + 2].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile);
                    _card.List_gTile.Add(List_RTile[fi - 1]);
                    _card.List_gTile.Add(List_RTile[fi - 2]);
                    _card.List_gTile.Add(List_RTile[fi + 1]);
                    _card.List_gTile.Add(List_RTile[fi + 2]);
                    return true;
                }

                else if (List_RTile.Count > fi + 4)
                {
                    tile.Img_SelectBox.enabled = true;
                    List_RTile[fi + 1].Img_SelectBox.enabled = true;
                    List_RTile[fi + 2].Img_SelectBox.enabled = true;
                    List_RTile[fi + 3].Img_SelectBox.enabled = true;
                    List_RTile[fi + 4].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile);
                    _card.List_gTile.Add(List_RTile[fi + 1]);
                    _card.List_gTile.Add(List_RTile[fi + 2]);
                    _card.List_gTile.Add(List_RTile[fi + 3]);
                    _card.List_gTile.Add(List_RTile[fi + 4]);
                    return true;
                }
                else if (fi >= 4)
                {
                    tile.Img_SelectBox.enabled = true;
                    List_RTile[fi - 1].Img_SelectBox.enabled = true;
                    List_RTile[fi - 2].Img_SelectBox.enabled = true;
                    List_RTile[fi - 3].Img_SelectBox.enabled = true;
                    List_RTile[fi - 4].Img_SelectBox.enabled = true;
                    _card.List_gTile.Add(tile);
                    _card.List_gTile.Add(List_RTile[fi - 1]);
                    _card.List_gTile.Add(List_RTile[fi - 2]);
                    _card.List_gTile.Add(List_RTile[fi - 3]);
                    _card.List_gTile.Add(List_RTile[fi - 4]);
                    return true;
                }

            }
        }
        // Reached when nothing fits, when the tile is in neither list, or when Effect_ValueD is
        // not 1 to 5.
        return false;
    }

    /// <summary>
    /// Undoes the current selection. It turns off the select box of every tile stored in the card's
    /// List_gTile, empties the list and hides the blueprint. Each enter check calls it first, so a
    /// new selection replaces the old one instead of adding to it.
    /// </summary>
    public void TileExitCheck(Card _card, GroundTile tile)
    {
        for (int i = 0; i < _card.List_gTile.Count; i++)
        {
            _card.List_gTile[i].Img_SelectBox.enabled = false;
        }
        _card.List_gTile.Clear();
        ShowOffBluePrint();
    }

    /// <summary>
    /// Shows the blueprint sprite for a card at the position BuildingMgr.ReturnBuildPos returns.
    /// Sprite, flip and position are set only on a call that finds the sprite hidden, and later
    /// calls change nothing while it stays enabled. The one exception is a card with Index 14,
    /// which keeps updating flipX. ShowOffBluePrint, directly or through TileExitCheck, has to run
    /// before a different card's blueprint can be loaded.
    /// </summary>
    public void ShowUpBluePrint(Card _card)
    {
        if(!Spr_BlueBuilding.enabled)
        {
            // ReturnBuildPos is asked only during set-up, so the position stays fixed for as long
            // as the blueprint stays visible.
            Vector3 pos = GameMgr.Instance._BuildingMgr.ReturnBuildPos(_card);

            // Index 14 uses the image name without a _1 or _2 suffix. It pins y to -1.36 instead
            // of the returned y, and flips when the position is left of x = 0.
            if(_card.m_Info.Index == 14)
            {
                Spr_BlueBuilding.sprite = Func.Instance.LoadSprite("GameScene/Map/Building/Build" + _card.m_Info.ImageIndex);
                pos = new Vector3(pos.x, -1.36f, 0);
                Spr_BlueBuilding.flipX = pos.x < 0 ? true : false;
            }
            else if (_card.m_Info.Index == 18)
            {
                // Index 18 picks its sprite by m_Info.Upgrade and flips on the opposite test, when
                // x is above 0.
                if (!_card.m_Info.Upgrade)
                {
                    Spr_BlueBuilding.sprite = Func.Instance.LoadSprite("GameScene/Map/Building/Build18_1_0");
                }
                else
                {
                    Spr_BlueBuilding.sprite = Func.Instance.LoadSprite("GameScene/Map/Building/Build18_2_0");
                }
                Spr_BlueBuilding.flipX = pos.x > 0 ? true : false;
            }
            else if (_card.m_Info.Index == 3)
            {
                // Index 3 reads the card's own m_Upgrade rather than m_Info.Upgrade, and never
                // flips.
                if (!_card.m_Upgrade)
                {
                    Spr_BlueBuilding.sprite = Func.Instance.LoadSprite("GameScene/Map/Building/Build3_1_0");
                }
                else
                {
                    Spr_BlueBuilding.sprite = Func.Instance.LoadSprite("GameScene/Map/Building/Build3_2_0");
                }
                Spr_BlueBuilding.flipX = false;
            }
            else if (_card.m_Info.Index == 43)  // 쿠개
            {
                // Index 43 and the branches after it, down to 116, each load one fixed sprite with
                // no upgrade variant and clear flipX.
                Spr_BlueBuilding.sprite = Func.Instance.LoadSprite("GameScene/Object/Bomb_Barrel");
                Spr_BlueBuilding.flipX = false;
            }
            else if (_card.m_Info.Index == 91)  // 파이레
            {
                Spr_BlueBuilding.sprite = Func.Instance.LoadSprite("GameScene/Effect/FireBlueprint");
                Spr_BlueBuilding.flipX = false;
            }
            else if (_card.m_Info.Index == 93)  // 에이드
            {
                Spr_BlueBuilding.sprite = Func.Instance.LoadSprite("GameScene/Object/ElectricObject");
                Spr_BlueBuilding.flipX = false;
            }
            else if (_card.m_Info.Index == 114)  // 트레사
            {
                Spr_BlueBuilding.sprite = Func.Instance.LoadSprite("GameScene/Object/Strike_Stone");
                Spr_BlueBuilding.flipX = false;
            }
            else if (_card.m_Info.Index == 116)  // 데이지
            {
                Spr_BlueBuilding.sprite = Func.Instance.LoadSprite("GameScene/Unit/ExUnit/Vine/Vine");
                Spr_BlueBuilding.flipX = false;
            }
            else if (_card.m_Info.Index == 118)  // 제니
            {
                // Index 118, and 119 below, choose the sprite by m_Info.Upgrade. flipX is cleared
                // and then set from pos.x < 0, so only the second assignment takes effect.
                if (!_card.m_Info.Upgrade)
                {
                    Spr_BlueBuilding.sprite = Func.Instance.LoadSprite("GameScene/Map/Building/Build118");
                }
                else
                {
                    Spr_BlueBuilding.sprite = Func.Instance.LoadSprite("GameScene/Map/Building/Build118_2");
                }
                Spr_BlueBuilding.flipX = false;
                Spr_BlueBuilding.flipX = pos.x < 0 ? true : false;
            }
            else if (_card.m_Info.Index == 119)  // 이날
            {
                if (!_card.m_Info.Upgrade)
                {
                    Spr_BlueBuilding.sprite = Func.Instance.LoadSprite("GameScene/Map/Building/Build119_1");
                }
                else
                {
                    Spr_BlueBuilding.sprite = Func.Instance.LoadSprite("GameScene/Map/Building/Build119_2");
                }
                Spr_BlueBuilding.flipX = false;
                Spr_BlueBuilding.flipX = pos.x < 0 ? true : false;
            }
            else if (_card.m_Info.Index == 121)  // 드리퍼
            {
                if (!_card.m_Info.Upgrade)
                {
                    // Index 121 has upgrade variants but no flip.
                    Spr_BlueBuilding.sprite = Func.Instance.LoadSprite("GameScene/Object/Egg_1");
                }
                else
                {
                    Spr_BlueBuilding.sprite = Func.Instance.LoadSprite("GameScene/Object/Egg_2");
                }
                Spr_BlueBuilding.flipX = false;
            }
            else if (_card.m_Info.Index == 158)   // 돋친벽 건설이미지
            {
                // Index 158 does not assign flipX, so the flip keeps the value left by the
                // previous blueprint.
                if (_card.m_Info.Upgrade)
                {
                    Spr_BlueBuilding.sprite = Func.Instance.LoadSprite("GameScene/Map/Building/Build158_2");
                }
                else
                {
                    Spr_BlueBuilding.sprite = Func.Instance.LoadSprite("GameScene/Map/Building/Build158_1");
                }
            }
            else
            {
                // Every other card builds the path from ImageIndex plus _1, or _2 when the card's
                // m_Upgrade is set. With an ImageIndex of 7 the path for an unupgraded card is
                // GameScene/Map/Building/Build7_1.
                if (!_card.m_Upgrade)
                {
                    Spr_BlueBuilding.sprite = Func.Instance.LoadSprite("GameScene/Map/Building/Build" + _card.m_Info.ImageIndex + "_1");
                }
                else
                {
                    Spr_BlueBuilding.sprite = Func.Instance.LoadSprite("GameScene/Map/Building/Build" + _card.m_Info.ImageIndex + "_2");
                }
                Spr_BlueBuilding.flipX = false;
            }
            // The position is applied as a local position with z fixed at -0.5, whatever z
            // ReturnBuildPos gave. The y is the returned one, except for Index 14.
            Spr_BlueBuilding.transform.localPosition = new Vector3(pos.x, pos.y, -0.5f);
            Spr_BlueBuilding.enabled = true;
        }
        else if(_card.m_Info.Index == 14)
        {
            // While the blueprint is shown, Index 14 re-evaluates its flip on every call from the
            // card's transform rather than from the build position.
            Spr_BlueBuilding.flipX = _card.m_Tf.position.x < 0 ? true : false;
        }
    }

    /// <summary>
    /// Hiding the sprite is also what lets the next ShowUpBluePrint call reload the sprite and
    /// position.
    /// </summary>
    public void ShowOffBluePrint()
    {
        Spr_BlueBuilding.enabled = false;
    }

    /// <summary>
    /// Reports whether a blueprint is currently shown, read straight from the sprite's enabled
    /// flag.
    /// </summary>
    public bool BluePrintCheck()
    {
        return Spr_BlueBuilding.enabled;
    }

    /// <summary>
    /// Hides the blueprint and calls InfoReset on every tile of both lists. Tile state is reset
    /// through each tile's InfoReset rather than by fields set here.
    /// </summary>
    public void ShowOffAllTile()
    {
        Spr_BlueBuilding.enabled = false;
        for (int i=0; i < List_RTile.Count; i++)
        {
            List_RTile[i].InfoReset();
        }
        for (int i = 0; i < List_LTile.Count; i++)
        {
            List_LTile[i].InfoReset();
        }
    }
}
