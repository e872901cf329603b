/*
 * Turns played building cards into placed buildings and walls, and answers queries about the walls
 * and buildings already placed. Build hides the blueprint and starts the BuildC coroutine. BuildC
 * marks the card's tiles as unbuildable, plays pooled hammer and build effects at a position from
 * ReturnBuildPos, waits 3.5 seconds, then creates the prefab for the card's Index or hands walls
 * to the WallMgr. The wall helpers treat List_Wall's first element as the leftmost wall and its
 * last as the rightmost when they set scroll limits and citizen ranges. List_Building and the
 * per-type lists are shared state that the aggregate helpers sum over (GetListValue,
 * FortressUpdate, GraveyardCheck).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;

/// <summary>
/// Registers itself on GameMgr in Awake and is reached through GameMgr.Instance._BuildingMgr
/// elsewhere. The public lists hold runtime state and are hidden from the inspector. The pools,
/// Tf_Build, m_Building and m_Wall are set in the inspector.
/// </summary>
public class BuildingMgr : MonoBehaviour
{
    /// <summary>
    /// Pool of build effect objects; MakeBuildEffect takes one per call and starts it with the
    /// card's size.
    /// </summary>
    public MemoryPool Pool_BuildEffect;
    /// <summary>
    /// Pool of smoke objects; SmokeEffectC borrows one and returns it through AddObj two seconds
    /// later.
    /// </summary>
    public MemoryPool Pool_SmokeEffect;
    /// <summary>
    /// Pool of hammer effect objects; each one is started with the same size value as the matching
    /// build effect.
    /// </summary>
    public MemoryPool Pool_HammerEffect;
    /// <summary>
    /// Pool whose objects carry a BeeMgr component, used by BeeActive.
    /// </summary>
    public MemoryPool Pool_BeeMgr;

    /// <summary>
    /// Parent transform for every building that BuildC instantiates, so all placed buildings share
    /// one hierarchy root.
    /// </summary>
    public Transform Tf_Build;
    /// <summary>
    /// Building prefabs indexed by slot. BuildC maps each card Index to a fixed slot (Index 3 to
    /// slot 0, Index 19 to slot 1, Index 17 to slot 2, and so on), so reordering this array changes
    /// which prefab each card builds.
    /// </summary>
    public Building[] m_Building;
    public Wall m_Wall;

    /// <summary>
    /// Amount that fortresses currently add to the maximum population. FortressUpdate subtracts
    /// this stored value before it adds the new one, so the two updates cancel rather than stack.
    /// </summary>
    [HideInInspector]
    public int m_FortressPopNum = 0;
    [HideInInspector]
    public int m_GranaryNum = 0;

    [HideInInspector]
    public Building m_CityHall = null;
    [HideInInspector]
    public List<Building> List_Building = new List<Building>();
    [HideInInspector]
    public List<Wall> List_Wall = new List<Wall>();
    [HideInInspector]
    public List<Wall> List_BrokenWall = new List<Wall>();
    [HideInInspector]
    public List<Building> List_TaxOffice = new List<Building>();
    [HideInInspector]
    public List<Building> List_Stable = new List<Building>();
    [HideInInspector]
    public List<Building> List_BathHouse = new List<Building>();
    [HideInInspector]
    public List<Building> List_Square = new List<Building>();
    [HideInInspector]
    public List<Building> List_Carpenter = new List<Building>();
    [HideInInspector]
    public List<Building> List_Granary = new List<Building>();
    [HideInInspector]
    public List<Building> List_Storage = new List<Building>();
    [HideInInspector]
    public List<Building> List_Factory = new List<Building>();
    [HideInInspector]
    public List<Building> List_Farm = new List<Building>();
    [HideInInspector]
    public List<Building> List_Totem = new List<Building>();
    [HideInInspector]
    public List<Building> List_Wharf = new List<Building>();
    [HideInInspector]
    public List<Building> List_Bazzar = new List<Building>();
    /// <summary>
    /// Fortress buildings; the sum of their Effect_ValueA is multiplied by the army card count in
    /// FortressUpdate.
    /// </summary>
    [HideInInspector]
    public List<Building> List_Fortress = new List<Building>();
    [HideInInspector]
    public List<Building> List_University = new List<Building>();
    /// <summary>
    /// Graveyard buildings; GraveyardCheck sums their Effect_ValueA and passes the sum to the gold
    /// UI.
    /// </summary>
    [HideInInspector]
    public List<Building> List_Graveyard = new List<Building>();

    /// <summary>
    /// Admin cards in effect. DecreaseProductTime applies each card's Effect_ValueA once to every
    /// building, so two cards give each building two decreases.
    /// </summary>
    [HideInInspector]
    public List<AdminInfo> List_AdminCard = new List<AdminInfo>();

    [HideInInspector]
    public float m_RepairTime = 4f;
    /// <summary>
    /// Awake runs before any Start, so other objects can reach this manager through GameMgr in
    /// their own Start. That only works if GameMgr.Instance already exists when Awake runs.
    /// </summary>
    private void Awake()
    {
        GameMgr.Instance._BuildingMgr = this;
    }
    /// <summary>
    /// Returns true as soon as any wall lies strictly beyond posx on the requested side: greater x
    /// for right, smaller x for left. Example: with walls at x = -9 and 9, a call with right = true
    /// and posx = 6 finds 9 &gt; 6 and returns true. A call with right = true and posx = 10 finds
    /// nothing and returns false. An empty wall list always returns false.
    /// </summary>
    public bool WallExistCheck(bool right, float posx)
    {
        for (int i = 0; i< GameMgr.Instance._BuildingMgr.List_Wall.Count; i++)
        {
            if (right)
            {
                // A wall exactly at posx does not count on either side, because both comparisons
                // are strict.
                if (GameMgr.Instance._BuildingMgr.List_Wall[i].m_Tf.position.x > posx)
                    return true;
            }
            else
            {
                if(GameMgr.Instance._BuildingMgr.List_Wall[i].m_Tf.position.x < posx)
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Places a pooled hammer effect at pos with z forced to 0 and unit scale, then starts it with
    /// the given size. BuildC passes the card's Effect_ValueD as the size.
    /// </summary>
    public void HammerEffect(int size, Vector3 pos)
    {
        GameObject new_Effect = Pool_HammerEffect.GetNextObj(new Vector3(pos.x, pos.y, 0f), new Vector3(1, 1, 1f));
        HammerEft _effect = new_Effect.GetComponent<HammerEft>();
        _effect.HammerActive(size);
    }

    /// <summary>
    /// Starts SmokeEffectC on the MEC scheduler and returns at once; the smoke stays visible for
    /// two seconds.
    /// </summary>
    public void SmokeEffect(Vector3 pos)
    {
        Timing.RunCoroutine(SmokeEffectC(pos));
    }

    /// <summary>
    /// Borrows a smoke object, puts it at pos with z set to 0, and returns it to the same pool
    /// after 2 seconds of game time. The object is handed back even if another caller has moved it
    /// meanwhile.
    /// </summary>
    IEnumerator<float> SmokeEffectC(Vector3 pos)
    {
        GameObject obj = Pool_SmokeEffect.GetNextObj();
        obj.transform.position = new Vector3(pos.x, pos.y, 0);

        yield return Timing.WaitForSeconds(2f);

        Pool_SmokeEffect.AddObj(obj);
    }

    /// <summary>
    /// Takes the next pooled bee object and starts it at pos with stime; what stime controls is
    /// decided inside BeeMgr.BeeActive.
    /// </summary>
    public void BeeActive(Vector3 pos , float stime)
    {
        BeeMgr _bee = Pool_BeeMgr.GetNextObj().GetComponent<BeeMgr>();
        _bee.BeeActive(pos, stime);
    }

    /// <summary>
    /// Hides the blueprint first, then starts the build coroutine, so the preview disappears on the
    /// same frame the card is played. The building itself appears only after the coroutine's wait.
    /// </summary>
    public void Build(Card _card)
    {
        GameMgr.Instance._GroundTileMgr.ShowOffBluePrint();
        Timing.RunCoroutine(BuildC(_card));
    }
    /// <summary>
    /// Build coroutine that the MEC Timing scheduler runs. It first increments the build counter on
    /// EventMgr and disables building on the card's tiles, before any wait. The selected branch
    /// then places effects, waits 3.5 seconds and creates the result. An Index with no branch still
    /// counts as a build and blocks its tiles, but nothing is created. The tax text is refreshed at
    /// the end, after the wait.
    /// </summary>
    IEnumerator<float> BuildC(Card _card)
    {
        GameMgr.Instance._EventMgr.m_BuildNum++;

        // Copy of the card's tile list taken before the wait, so the building receives the tiles
        // the card had when it was played even if the card's own list changes during the 3.5
        // seconds.
        List<GroundTile> list_tile = new List<GroundTile>();

        

        for (int i = 0; i < _card.List_gTile.Count; i++)
        {
            // Tiles are marked unbuildable right away, so another card cannot be placed on them
            // while this build is still waiting.
            _card.List_gTile[i].BuildEnable(false);
            list_tile.Add(_card.List_gTile[i]);
        }

        // Index and Upgrade are read into locals before the wait, so BuildEffect later receives
        // the values the card had at the moment it was played.
        int m_Index = _card.m_Info.Index;
        bool m_Upgrade = _card.m_Info.Upgrade;
    
        // Every Building branch follows the same steps: compute the placement, play a hammer
        // effect there, play a build effect 0.5 below it sized by Effect_ValueD, wait 3.5 seconds,
        // instantiate the mapped prefab under Tf_Build, call BuildEffect, and add the result to
        // List_Building. Index 3 uses prefab slot 0.
        if (_card.m_Info.Index == 3)
        {
            Vector3 pos = ReturnBuildPos(_card);
            HammerEffect(_card.m_Info.Effect_ValueD, pos);
            MakeBuildEffect(new Vector3(pos.x, pos.y - 0.5f, pos.z), ReturnBuildSize(_card.m_Info));

            yield return Timing.WaitForSeconds(3.5f);

            // Instantiate already receives pos, and the next line sets the same position again as
            // a world position on the new object.
            GameObject obj = Instantiate(m_Building[0].gameObject, pos, Quaternion.identity, Tf_Build);
            obj.transform.position = new Vector3(pos.x, pos.y, pos.z);
            Building _building = obj.GetComponent<Building>();

            // Index 3 and Index 14 store the card Index in m_BuildIndex before BuildEffect runs;
            // the other branches do not set it here.
            _building.m_BuildIndex = _card.m_Info.Index;
            _building.BuildEffect(m_Index, m_Upgrade, list_tile);
            List_Building.Add(_building);
        }
        else if (_card.m_Info.Index == 14)
        {
            Vector3 pos = ReturnBuildPos(_card);
            HammerEffect(_card.m_Info.Effect_ValueD, pos);
            MakeBuildEffect(new Vector3(pos.x, pos.y - 0.5f, pos.z), ReturnBuildSize(_card.m_Info));

            yield return Timing.WaitForSeconds(3.5f);

            GameObject obj = Instantiate(m_Building[5].gameObject, pos, Quaternion.identity, Tf_Build);
            obj.transform.position = new Vector3(pos.x, pos.y, pos.z);
            Building _building = obj.GetComponent<Building>();

            _building.m_BuildIndex = _card.m_Info.Index;
            _building.BuildEffect(m_Index, m_Upgrade, list_tile);
            List_Building.Add(_building);
        }
        else if (_card.m_Info.Index == 17)
        {
            Vector3 pos = ReturnBuildPos(_card);
            HammerEffect(_card.m_Info.Effect_ValueD, pos);
            MakeBuildEffect(new Vector3(pos.x, pos.y - 0.5f, pos.z), ReturnBuildSize(_card.m_Info));

            yield return Timing.WaitForSeconds(3.5f);


            GameObject obj = Instantiate(m_Building[2].gameObject, pos, Quaternion.identity, Tf_Build);
            obj.transform.position = new Vector3(pos.x, pos.y, pos.z);
            Building _building = obj.GetComponent<Building>();

            _building.BuildEffect(m_Index, m_Upgrade, list_tile);
            List_Building.Add(_building);
        }
        else if (_card.m_Info.Index == 18)
        {
            if(_card.m_WallReady != null)
            {
                Vector3 pos = ReturnBuildPos(_card);
                WallReady _WallReady = _card.m_WallReady;
                // m_Build is set before the 3.5 second wait, so the marker is already flagged
                // while the build animation plays.
                _WallReady.m_Build = true;

                HammerEffect(_card.m_Info.Effect_ValueD, pos);
                MakeBuildEffect(new Vector3(pos.x, pos.y - 0.5f, pos.z), ReturnBuildSize(_card.m_Info));

                yield return Timing.WaitForSeconds(3.5f);

                // The side comes from the marker's x sign (positive is right), and the level is 2
                // for an upgraded card and 1 otherwise. After SetWall the marker is removed from
                // WallMgr's ready list and deactivated, so it cannot be used again.
                GameMgr.Instance._WallMgr.SetWall((_WallReady.Tf.position.x > 0 ) ? true : false, pos, _WallReady.m_TileIndex , m_Upgrade ? 2 : 1);
                GameMgr.Instance._WallMgr.List_WallReady.Remove(_WallReady);
                _WallReady.gameObject.SetActive(false);
            }
        }
        else if (_card.m_Info.Index == 19)
        {
            Vector3 pos = ReturnBuildPos(_card);
            HammerEffect(_card.m_Info.Effect_ValueD, pos);
            MakeBuildEffect(new Vector3(pos.x, pos.y - 0.5f, pos.z), ReturnBuildSize(_card.m_Info));

            yield return Timing.WaitForSeconds(3.5f);

            GameObject obj = Instantiate(m_Building[1].gameObject, pos, Quaternion.identity, Tf_Build);
            obj.transform.position = new Vector3(pos.x, pos.y, pos.z);
            Building _building = obj.GetComponent<Building>();

            _building.BuildEffect(m_Index, m_Upgrade, list_tile);
            List_Building.Add(_building);
        }
        else if (_card.m_Info.Index == 20)
        {
            Vector3 pos = ReturnBuildPos(_card);
            HammerEffect(_card.m_Info.Effect_ValueD, pos);
            MakeBuildEffect(new Vector3(pos.x, pos.y - 0.5f, pos.z), ReturnBuildSize(_card.m_Info));

            yield return Timing.WaitForSeconds(3.5f);

            GameObject obj = Instantiate(m_Building[3].gameObject, pos, Quaternion.identity, Tf_Build);
            obj.transform.position = new Vector3(pos.x, pos.y, pos.z);
            Building _building = obj.GetComponent<Building>();

            _building.BuildEffect(m_Index, m_Upgrade, list_tile);
            List_Building.Add(_building);
        }
        else if (_card.m_Info.Index == 22)
        {
            Vector3 pos = ReturnBuildPos(_card);
            HammerEffect(_card.m_Info.Effect_ValueD, pos);
            MakeBuildEffect(new Vector3(pos.x, pos.y - 0.5f, pos.z), ReturnBuildSize(_card.m_Info));

            yield return Timing.WaitForSeconds(3.5f);

            GameObject obj = Instantiate(m_Building[7].gameObject, pos, Quaternion.identity, Tf_Build);
            obj.transform.position = new Vector3(pos.x, pos.y, pos.z);
            Building _building = obj.GetComponent<Building>();

            _building.BuildEffect(m_Index, m_Upgrade, list_tile);
            List_Building.Add(_building);
        }
        else if (_card.m_Info.Index == 27)
        {
            Vector3 pos = ReturnBuildPos(_card);
            HammerEffect(_card.m_Info.Effect_ValueD, pos);
            MakeBuildEffect(new Vector3(pos.x, pos.y - 0.5f, pos.z), ReturnBuildSize(_card.m_Info));

            yield return Timing.WaitForSeconds(3.5f);

            GameObject obj = Instantiate(m_Building[4].gameObject, pos, Quaternion.identity, Tf_Build);
            obj.transform.position = new Vector3(pos.x, pos.y, pos.z);
            Building _building = obj.GetComponent<Building>();

            _building.BuildEffect(m_Index, m_Upgrade, list_tile);
            List_Building.Add(_building);
        }
        else if (_card.m_Info.Index == 36)
        {
            Vector3 pos = ReturnBuildPos(_card);
            HammerEffect(_card.m_Info.Effect_ValueD, pos);
            MakeBuildEffect(new Vector3(pos.x, pos.y - 0.5f, pos.z), ReturnBuildSize(_card.m_Info));

            yield return Timing.WaitForSeconds(3.5f);

            GameObject obj = Instantiate(m_Building[8].gameObject, pos, Quaternion.identity, Tf_Build);
            obj.transform.position = new Vector3(pos.x, pos.y, pos.z);
            Building _building = obj.GetComponent<Building>();

            _building.BuildEffect(m_Index, m_Upgrade, list_tile);
            List_Building.Add(_building);
        }
        else if (_card.m_Info.Index == 38)
        {
            Vector3 pos = ReturnBuildPos(_card);
            HammerEffect(_card.m_Info.Effect_ValueD, pos);
            MakeBuildEffect(new Vector3(pos.x, pos.y - 0.5f, pos.z), ReturnBuildSize(_card.m_Info));

            yield return Timing.WaitForSeconds(3.5f);

            GameObject obj = Instantiate(m_Building[11].gameObject, pos, Quaternion.identity, Tf_Build);
            obj.transform.position = new Vector3(pos.x, pos.y, pos.z);
            Building _building = obj.GetComponent<Building>();

            _building.BuildEffect(m_Index, m_Upgrade, list_tile);
            List_Building.Add(_building);
        }
        else if (_card.m_Info.Index == 39)
        {
            Vector3 pos = ReturnBuildPos(_card);
            HammerEffect(_card.m_Info.Effect_ValueD, pos);
            MakeBuildEffect(new Vector3(pos.x, pos.y - 0.5f, pos.z), ReturnBuildSize(_card.m_Info));

            yield return Timing.WaitForSeconds(3.5f);

            GameObject obj = Instantiate(m_Building[6].gameObject, pos, Quaternion.identity, Tf_Build);
            obj.transform.position = new Vector3(pos.x, pos.y, pos.z);
            Building _building = obj.GetComponent<Building>();

            _building.BuildEffect(m_Index, m_Upgrade, list_tile);
            List_Building.Add(_building);
        }
        else if (_card.m_Info.Index == 44)
        {
            Vector3 pos = ReturnBuildPos(_card);
            HammerEffect(_card.m_Info.Effect_ValueD, pos);
            MakeBuildEffect(new Vector3(pos.x, pos.y - 0.5f, pos.z), ReturnBuildSize(_card.m_Info));

            yield return Timing.WaitForSeconds(3.5f);

            GameObject obj = Instantiate(m_Building[21].gameObject, pos, Quaternion.identity, Tf_Build);
            obj.transform.position = new Vector3(pos.x, pos.y, pos.z);
            Building _building = obj.GetComponent<Building>();

            _building.BuildEffect(m_Index, m_Upgrade, list_tile);
            List_Building.Add(_building);
        }
        else if (_card.m_Info.Index == 46)
        {
            Vector3 pos = ReturnBuildPos(_card);
            HammerEffect(_card.m_Info.Effect_ValueD, pos);
            MakeBuildEffect(new Vector3(pos.x, pos.y - 0.5f, pos.z), ReturnBuildSize(_card.m_Info));

            yield return Timing.WaitForSeconds(3.5f);

            GameObject obj = Instantiate(m_Building[9].gameObject, pos, Quaternion.identity, Tf_Build);
            obj.transform.position = new Vector3(pos.x, pos.y, pos.z);
            Building _building = obj.GetComponent<Building>();

            _building.BuildEffect(m_Index, m_Upgrade, list_tile);
            List_Building.Add(_building);
        }
        else if (_card.m_Info.Index == 47)
        {
            Vector3 pos = ReturnBuildPos(_card);
            HammerEffect(_card.m_Info.Effect_ValueD, pos);
            MakeBuildEffect(new Vector3(pos.x, pos.y - 0.5f, pos.z), ReturnBuildSize(_card.m_Info));

            yield return Timing.WaitForSeconds(3.5f);

            GameObject obj = Instantiate(m_Building[10].gameObject, pos, Quaternion.identity, Tf_Build);
            obj.transform.position = new Vector3(pos.x, pos.y, pos.z);
            Building _building = obj.GetComponent<Building>();

            _building.BuildEffect(m_Index, m_Upgrade, list_tile);
            List_Building.Add(_building);
        }
        else if (_card.m_Info.Index == 51)
        {
            Vector3 pos = ReturnBuildPos(_card);
            HammerEffect(_card.m_Info.Effect_ValueD, pos);
            MakeBuildEffect(new Vector3(pos.x, pos.y - 0.5f, pos.z), ReturnBuildSize(_card.m_Info));

            yield return Timing.WaitForSeconds(3.5f);

            GameObject obj = Instantiate(m_Building[12].gameObject, pos, Quaternion.identity, Tf_Build);
            obj.transform.position = new Vector3(pos.x, pos.y, pos.z);
            Building _building = obj.GetComponent<Building>();

            _building.BuildEffect(m_Index, m_Upgrade, list_tile);
            List_Building.Add(_building);
        }
        else if (_card.m_Info.Index == 52)
        {
            Vector3 pos = ReturnBuildPos(_card);
            HammerEffect(_card.m_Info.Effect_ValueD, pos);
            MakeBuildEffect(new Vector3(pos.x, pos.y - 0.5f, pos.z), ReturnBuildSize(_card.m_Info));

            yield return Timing.WaitForSeconds(3.5f);

            GameObject obj = Instantiate(m_Building[13].gameObject, pos, Quaternion.identity, Tf_Build);
            obj.transform.position = new Vector3(pos.x, pos.y, pos.z);
            Building _building = obj.GetComponent<Building>();

            _building.BuildEffect(m_Index, m_Upgrade, list_tile);
            List_Building.Add(_building);
        }
        else if (_card.m_Info.Index == 53)
        {
            Vector3 pos = ReturnBuildPos(_card);
            HammerEffect(_card.m_Info.Effect_ValueD, pos);
            MakeBuildEffect(new Vector3(pos.x, pos.y - 0.5f, pos.z), ReturnBuildSize(_card.m_Info));

            yield return Timing.WaitForSeconds(3.5f);

            GameObject obj = Instantiate(m_Building[16].gameObject, pos, Quaternion.identity, Tf_Build);
            obj.transform.position = new Vector3(pos.x, pos.y, pos.z);
            Building _building = obj.GetComponent<Building>();

            _building.BuildEffect(m_Index, m_Upgrade, list_tile);
            List_Building.Add(_building);
        }
        else if (_card.m_Info.Index == 60)
        {
            Vector3 pos = ReturnBuildPos(_card);
            HammerEffect(_card.m_Info.Effect_ValueD, pos);
            MakeBuildEffect(new Vector3(pos.x, pos.y - 0.5f, pos.z), ReturnBuildSize(_card.m_Info));

            yield return Timing.WaitForSeconds(3.5f);

            GameObject obj = Instantiate(m_Building[15].gameObject, pos, Quaternion.identity, Tf_Build);
            obj.transform.position = new Vector3(pos.x, pos.y, pos.z);
            Building _building = obj.GetComponent<Building>();

            _building.BuildEffect(m_Index, m_Upgrade, list_tile);
            GameMgr.Instance._BuildingMgr.List_BathHouse.Add(_building);
            List_Building.Add(_building);
        }
        else if (_card.m_Info.Index == 61)
        {
            Vector3 pos = ReturnBuildPos(_card);
            HammerEffect(_card.m_Info.Effect_ValueD, pos);
            MakeBuildEffect(new Vector3(pos.x, pos.y - 0.5f, pos.z), ReturnBuildSize(_card.m_Info));

            yield return Timing.WaitForSeconds(3.5f);

            GameObject obj = Instantiate(m_Building[14].gameObject, pos, Quaternion.identity, Tf_Build);
            obj.transform.position = new Vector3(pos.x, pos.y, pos.z);
            Building _building = obj.GetComponent<Building>();

            _building.BuildEffect(m_Index, m_Upgrade, list_tile);
            List_Building.Add(_building);
        }
        else if (_card.m_Info.Index == 66)
        {
            Vector3 pos = ReturnBuildPos(_card);
            HammerEffect(_card.m_Info.Effect_ValueD, pos);
            MakeBuildEffect(new Vector3(pos.x, pos.y - 0.5f, pos.z), ReturnBuildSize(_card.m_Info));

            yield return Timing.WaitForSeconds(3.5f);

            GameObject obj = Instantiate(m_Building[17].gameObject, pos, Quaternion.identity, Tf_Build);
            obj.transform.position = new Vector3(pos.x, pos.y, pos.z);
            Building _building = obj.GetComponent<Building>();

            _building.BuildEffect(m_Index, m_Upgrade, list_tile);
            List_Building.Add(_building);
        }
        else if (_card.m_Info.Index == 67)
        {
            Vector3 pos = ReturnBuildPos(_card);
            HammerEffect(_card.m_Info.Effect_ValueD, pos);
            MakeBuildEffect(new Vector3(pos.x, pos.y - 0.5f, pos.z), ReturnBuildSize(_card.m_Info));

            yield return Timing.WaitForSeconds(3.5f);

            GameObject obj = Instantiate(m_Building[18].gameObject, pos, Quaternion.identity, Tf_Build);
            obj.transform.position = new Vector3(pos.x, pos.y, pos.z);
            Building _building = obj.GetComponent<Building>();

            _building.BuildEffect(m_Index, m_Upgrade, list_tile);
            List_Building.Add(_building);
        }
        else if (_card.m_Info.Index == 70)
        {
            Vector3 pos = ReturnBuildPos(_card);
            HammerEffect(_card.m_Info.Effect_ValueD, pos);
            MakeBuildEffect(new Vector3(pos.x, pos.y - 0.5f, pos.z), ReturnBuildSize(_card.m_Info));

            yield return Timing.WaitForSeconds(3.5f);

            GameObject obj = Instantiate(m_Building[19].gameObject, pos, Quaternion.identity, Tf_Build);
            obj.transform.position = new Vector3(pos.x, pos.y, pos.z);
            Building _building = obj.GetComponent<Building>();

            _building.BuildEffect(m_Index, m_Upgrade, list_tile);
            List_Building.Add(_building);
        }
        else if (_card.m_Info.Index == 75)
        {
            Vector3 pos = ReturnBuildPos(_card);
            HammerEffect(_card.m_Info.Effect_ValueD, pos);
            MakeBuildEffect(new Vector3(pos.x, pos.y - 0.5f, pos.z), ReturnBuildSize(_card.m_Info));

            yield return Timing.WaitForSeconds(3.5f);

            GameObject obj = Instantiate(m_Building[22].gameObject, pos, Quaternion.identity, Tf_Build);
            obj.transform.position = new Vector3(pos.x, pos.y, pos.z);
            Building _building = obj.GetComponent<Building>();

            _building.BuildEffect(m_Index, m_Upgrade, list_tile);
            List_Building.Add(_building);
        }
        else if (_card.m_Info.Index == 82)
        {
            Vector3 pos = ReturnBuildPos(_card);
            HammerEffect(_card.m_Info.Effect_ValueD, pos);
            MakeBuildEffect(new Vector3(pos.x, pos.y - 0.5f, pos.z), ReturnBuildSize(_card.m_Info));

            yield return Timing.WaitForSeconds(3.5f);

            GameObject obj = Instantiate(m_Building[20].gameObject, pos, Quaternion.identity, Tf_Build);
            obj.transform.position = new Vector3(pos.x, pos.y, pos.z);
            Building _building = obj.GetComponent<Building>();

            _building.BuildEffect(m_Index, m_Upgrade, list_tile);
            List_Building.Add(_building);
        }
        else if (_card.m_Info.Index == 83)
        {
            Vector3 pos = ReturnBuildPos(_card);
            HammerEffect(_card.m_Info.Effect_ValueD, pos);
            MakeBuildEffect(new Vector3(pos.x, pos.y - 0.5f, pos.z), ReturnBuildSize(_card.m_Info));

            yield return Timing.WaitForSeconds(3.5f);

            GameObject obj = Instantiate(m_Building[33].gameObject, pos, Quaternion.identity, Tf_Build);
            obj.transform.position = new Vector3(pos.x, pos.y, pos.z);
            Building _building = obj.GetComponent<Building>();

            _building.BuildEffect(m_Index, m_Upgrade, list_tile);
            List_Building.Add(_building);
        }
        else if (_card.m_Info.Index == 88)
        {
            Vector3 pos = ReturnBuildPos(_card);
            HammerEffect(_card.m_Info.Effect_ValueD, pos);
            MakeBuildEffect(new Vector3(pos.x, pos.y - 0.5f, pos.z), ReturnBuildSize(_card.m_Info));

            yield return Timing.WaitForSeconds(3.5f);

            GameObject obj = Instantiate(m_Building[26].gameObject, pos, Quaternion.identity, Tf_Build);
            obj.transform.position = new Vector3(pos.x, pos.y, pos.z);
            Building _building = obj.GetComponent<Building>();

            _building.BuildEffect(m_Index, m_Upgrade, list_tile);
            List_Building.Add(_building);
        }
        else if (_card.m_Info.Index == 100)
        {
            Vector3 pos = ReturnBuildPos(_card);
            HammerEffect(_card.m_Info.Effect_ValueD, pos);
            MakeBuildEffect(new Vector3(pos.x, pos.y - 0.5f, pos.z), ReturnBuildSize(_card.m_Info));

            yield return Timing.WaitForSeconds(3.5f);

            GameObject obj = Instantiate(m_Building[28].gameObject, pos, Quaternion.identity, Tf_Build);
            obj.transform.position = new Vector3(pos.x, pos.y, pos.z);
            Building _building = obj.GetComponent<Building>();

            _building.BuildEffect(m_Index, m_Upgrade, list_tile);
            List_Building.Add(_building);
        }
        else if (_card.m_Info.Index == 101)
        {
            Vector3 pos = ReturnBuildPos(_card);
            HammerEffect(_card.m_Info.Effect_ValueD, pos);
            MakeBuildEffect(new Vector3(pos.x, pos.y - 0.5f, pos.z), ReturnBuildSize(_card.m_Info));

            yield return Timing.WaitForSeconds(3.5f);

            GameObject obj = Instantiate(m_Building[29].gameObject, pos, Quaternion.identity, Tf_Build);
            obj.transform.position = new Vector3(pos.x, pos.y, pos.z);
            Building _building = obj.GetComponent<Building>();

            _building.BuildEffect(m_Index, m_Upgrade, list_tile);
            List_Building.Add(_building);
        }
        else if (_card.m_Info.Index == 107)
        {
            Vector3 pos = ReturnBuildPos(_card);
            HammerEffect(_card.m_Info.Effect_ValueD, pos);
            MakeBuildEffect(new Vector3(pos.x, pos.y - 0.5f, pos.z), ReturnBuildSize(_card.m_Info));

            yield return Timing.WaitForSeconds(3.5f);

            GameObject obj = Instantiate(m_Building[32].gameObject, pos, Quaternion.identity, Tf_Build);
            obj.transform.position = new Vector3(pos.x, pos.y, pos.z);
            Building _building = obj.GetComponent<Building>();

            _building.BuildEffect(m_Index, m_Upgrade, list_tile);
            List_Building.Add(_building);
        }
        else if (_card.m_Info.Index == 118)
        {
            Vector3 pos = ReturnBuildPos(_card);
            HammerEffect(_card.m_Info.Effect_ValueD, pos);
            // No 0.5 offset here. ReturnBuildPos already gives this Index its own y of -1.65
            // instead of -1.67.
            MakeBuildEffect(new Vector3(pos.x, pos.y, pos.z), ReturnBuildSize(_card.m_Info));

            yield return Timing.WaitForSeconds(3.5f);

            GameObject obj = Instantiate(m_Building[23].gameObject, pos, Quaternion.identity, Tf_Build);
            obj.transform.position = new Vector3(pos.x, pos.y, pos.z);
            Building _building = obj.GetComponent<Building>();

            _building.BuildEffect(m_Index, m_Upgrade, list_tile);
            List_Building.Add(_building);
        }
        else if (_card.m_Info.Index == 119)
        {
            Vector3 pos = ReturnBuildPos(_card);
            HammerEffect(_card.m_Info.Effect_ValueD, pos);
            MakeBuildEffect(new Vector3(pos.x, pos.y, pos.z), ReturnBuildSize(_card.m_Info));

            yield return Timing.WaitForSeconds(3.5f);

            GameObject obj = Instantiate(m_Building[24].gameObject, pos, Quaternion.identity, Tf_Build);
            obj.transform.position = new Vector3(pos.x, pos.y, pos.z);
            Building _building = obj.GetComponent<Building>();

            _building.BuildEffect(m_Index, m_Upgrade, list_tile);
            List_Building.Add(_building);
        }
        else if (_card.m_Info.Index == 122)
        {
            Vector3 pos = ReturnBuildPos(_card);
            HammerEffect(_card.m_Info.Effect_ValueD, pos);
            MakeBuildEffect(new Vector3(pos.x, pos.y - 0.5f, pos.z), ReturnBuildSize(_card.m_Info));

            yield return Timing.WaitForSeconds(3.5f);

            GameObject obj = Instantiate(m_Building[27].gameObject, pos, Quaternion.identity, Tf_Build);
            obj.transform.position = new Vector3(pos.x, pos.y, pos.z);
            Building _building = obj.GetComponent<Building>();

            _building.BuildEffect(m_Index, m_Upgrade, list_tile);
            List_Building.Add(_building);
        }
        else if (_card.m_Info.Index == 129)
        {
            // This reads the card's own m_Upgrade flag, not m_Info.Upgrade, and does so before the
            // wait. That flag decides whether the returned copy goes through SendAddUpgradeCard or
            // SendAddCard.
            bool upgrade = _card.m_Upgrade;

            Vector3 pos = ReturnBuildPos(_card);
            HammerEffect(_card.m_Info.Effect_ValueD, pos);
            MakeBuildEffect(new Vector3(pos.x, pos.y - 0.5f, pos.z), ReturnBuildSize(_card.m_Info));

            yield return Timing.WaitForSeconds(3.5f);

            GameObject obj = Instantiate(m_Building[25].gameObject, pos, Quaternion.identity, Tf_Build);
            obj.transform.position = new Vector3(pos.x, pos.y, pos.z);
            Building _building = obj.GetComponent<Building>();

            _building.BuildEffect(m_Index, m_Upgrade, list_tile);
            List_Building.Add(_building);

            // The loop runs once, so the list sent to the deck holds exactly one entry, 129.
            List<int> _sendlist = new List<int>();
            for(int i = 0; i < 1; i++)
            {
                _sendlist.Add(129);
            }
            if (upgrade)
                GameMgr.Instance._CurDeck.SendAddUpgradeCard(_sendlist);
            else
                GameMgr.Instance._CurDeck.SendAddCard(_sendlist);

        }
        else if (_card.m_Info.Index == 135)
        {
            Vector3 pos = ReturnBuildPos(_card);
            HammerEffect(_card.m_Info.Effect_ValueD, pos);
            MakeBuildEffect(new Vector3(pos.x, pos.y - 0.5f, pos.z), ReturnBuildSize(_card.m_Info));

            yield return Timing.WaitForSeconds(3.5f);

            GameObject obj = Instantiate(m_Building[30].gameObject, pos, Quaternion.identity, Tf_Build);
            obj.transform.position = new Vector3(pos.x, pos.y, pos.z);
            Building _building = obj.GetComponent<Building>();

            _building.BuildEffect(m_Index, m_Upgrade, list_tile);
            List_Building.Add(_building);
        }
        else if (_card.m_Info.Index == 139)
        {
            Vector3 pos = ReturnBuildPos(_card);
            HammerEffect(_card.m_Info.Effect_ValueD, pos);
            MakeBuildEffect(new Vector3(pos.x, pos.y - 0.5f, pos.z), ReturnBuildSize(_card.m_Info));

            yield return Timing.WaitForSeconds(3.5f);

            GameObject obj = Instantiate(m_Building[31].gameObject, pos, Quaternion.identity, Tf_Build);
            obj.transform.position = new Vector3(pos.x, pos.y, pos.z);
            Building _building = obj.GetComponent<Building>();

            _building.BuildEffect(m_Index, m_Upgrade, list_tile);
            List_Building.Add(_building);
        }
        else if (_card.m_Info.Index == 148)
        {
            Vector3 pos = ReturnBuildPos(_card);
            HammerEffect(_card.m_Info.Effect_ValueD, pos);
            MakeBuildEffect(new Vector3(pos.x, pos.y - 0.5f, pos.z), ReturnBuildSize(_card.m_Info));

            yield return Timing.WaitForSeconds(3.5f);

            GameObject obj = Instantiate(m_Building[34].gameObject, pos, Quaternion.identity, Tf_Build);
            obj.transform.position = new Vector3(pos.x, pos.y, pos.z);
            Building _building = obj.GetComponent<Building>();

            _building.BuildEffect(m_Index, m_Upgrade, list_tile);
            List_Building.Add(_building);
        }
        else if (_card.m_Info.Index == 149)
        {
            Vector3 pos = ReturnBuildPos(_card);
            HammerEffect(_card.m_Info.Effect_ValueD, pos);
            MakeBuildEffect(new Vector3(pos.x, pos.y - 0.5f, pos.z), ReturnBuildSize(_card.m_Info));

            yield return Timing.WaitForSeconds(3.5f);

            GameObject obj = Instantiate(m_Building[35].gameObject, pos, Quaternion.identity, Tf_Build);
            obj.transform.position = new Vector3(pos.x, pos.y, pos.z);
            Building _building = obj.GetComponent<Building>();

            _building.BuildEffect(m_Index, m_Upgrade, list_tile);
            List_Building.Add(_building);
        }
        else if (_card.m_Info.Index == 150)
        {
            Vector3 pos = ReturnBuildPos(_card);
            HammerEffect(_card.m_Info.Effect_ValueD, pos);
            MakeBuildEffect(new Vector3(pos.x, pos.y - 0.5f, pos.z), ReturnBuildSize(_card.m_Info));

            yield return Timing.WaitForSeconds(3.5f);

            GameObject obj = Instantiate(m_Building[36].gameObject, pos, Quaternion.identity, Tf_Build);
            obj.transform.position = new Vector3(pos.x, pos.y, pos.z);
            Building _building = obj.GetComponent<Building>();

            _building.BuildEffect(m_Index, m_Upgrade, list_tile);
            List_Building.Add(_building);
        }
        else if (_card.m_Info.Index == 155)
        {
            Vector3 pos = ReturnBuildPos(_card);
            HammerEffect(_card.m_Info.Effect_ValueD, pos);
            MakeBuildEffect(new Vector3(pos.x, pos.y - 0.5f, pos.z), ReturnBuildSize(_card.m_Info));

            yield return Timing.WaitForSeconds(3.5f);

            GameObject obj = Instantiate(m_Building[38].gameObject, pos, Quaternion.identity, Tf_Build);
            obj.transform.position = new Vector3(pos.x, pos.y, pos.z);
            Building _building = obj.GetComponent<Building>();

            _building.BuildEffect(m_Index, m_Upgrade, list_tile);
            List_Building.Add(_building);
        }
        else if (_card.m_Info.Index == 158)
        {
            Vector3 pos = ReturnBuildPos(_card);
            HammerEffect(_card.m_Info.Effect_ValueD, pos);
            MakeBuildEffect(new Vector3(pos.x, pos.y - 0.5f, pos.z), ReturnBuildSize(_card.m_Info));

            yield return Timing.WaitForSeconds(3.5f);

            GameObject obj = Instantiate(m_Building[37].gameObject, pos, Quaternion.identity, Tf_Build);
            obj.transform.position = new Vector3(pos.x, pos.y, pos.z);
            Building _building = obj.GetComponent<Building>();

            _building.BuildEffect(m_Index, m_Upgrade, list_tile);
            List_Building.Add(_building);
        }
        // Runs after the selected branch finishes, including its 3.5 second wait, so the tax
        // display only changes once the building exists. It also runs for indices that built
        // nothing.
        GameMgr.Instance._GoldUI.TaxTextUpdate();
    }
    /// <summary>
    /// Plays sound effect 50, takes a pooled build effect at pos with unit scale, and starts it
    /// with size. This overload leaves the smoke choice to EffectActive's own one-argument form.
    /// </summary>
    public void MakeBuildEffect(Vector3 pos , int size)
    {
        GameMgr.Instance._SfxMgr.PlaySfx(50);
        GameObject new_Effect = Pool_BuildEffect.GetNextObj(pos, new Vector3(1, 1, 1f));
        BuildEffect _effect = new_Effect.GetComponent<BuildEffect>();
        _effect.EffectActive(size);
    }
    /// <summary>
    /// Same as the two-argument overload, but passes an explicit smoke flag through to
    /// EffectActive.
    /// </summary>
    public void MakeBuildEffect(Vector3 pos, int size , bool smoke)
    {
        GameMgr.Instance._SfxMgr.PlaySfx(50);
        GameObject new_Effect = Pool_BuildEffect.GetNextObj(pos, new Vector3(1, 1, 1f));
        BuildEffect _effect = new_Effect.GetComponent<BuildEffect>();
        _effect.EffectActive(size, smoke);
    }
    /// <summary>
    /// Build size is simply the card's Effect_ValueD. The same value also drives the hammer effect
    /// size in BuildC.
    /// </summary>
    public int ReturnBuildSize(CardInfo _info)
    {
        return _info.Effect_ValueD;
    }
    /// <summary>
    /// Averages the world positions of the card's tiles, then overrides y and z for each known
    /// Index while keeping the averaged x. Example: tiles at x = 2 and x = 4 with Index 3 give (3,
    /// -1.67, -1). An Index not listed here returns the plain average unchanged. The card must have
    /// at least one tile, because the sum is divided by the tile count.
    /// </summary>
    public Vector3 ReturnBuildPos(Card _card)
    {
        Vector3 pos = new Vector3();
        for (int i = 0; i < _card.List_gTile.Count; i++)
        {
            pos += _card.List_gTile[i].transform.position;
        }
        // Vector3 division by the tile count divides each component, so this is the centroid of
        // the tiles.
        pos /= _card.List_gTile.Count;
        
        // Most Building indices share y = -1.67 and z = -1, so their buildings rest on the same
        // line. Only 118, 119 and 158 use a different y among the Indices that BuildC builds.
        if (_card.m_Info.Index == 3)
            pos = new Vector3(pos.x, -1.67f, -1f);
        else if (_card.m_Info.Index == 14)
            pos = new Vector3(pos.x, -1.67f, -1f);
        else if (_card.m_Info.Index == 17)
            pos = new Vector3(pos.x, -1.67f, -1f);
        else if (_card.m_Info.Index == 18)
        {
            pos = _card.m_WallReady.Tf.position;
            // Shifts the wall 0.3 further out on its side. Example: a marker at x = 5 gives x =
            // 5.3, and a marker at x = -5 gives x = -5.3. A marker at exactly x = 0 counts as left
            // and gives x = -0.3.
            pos = new Vector3(pos.x + ((pos.x > 0) ? 0.3f : -0.3f), -1.67f, -1f);
        }
        else if (_card.m_Info.Index == 19)
            pos = new Vector3(pos.x, -1.67f, -1f);
        else if (_card.m_Info.Index == 20)
            pos = new Vector3(pos.x, -1.67f, -1f);
        else if (_card.m_Info.Index == 22)
            pos = new Vector3(pos.x, -1.67f, -1f);
        else if (_card.m_Info.Index == 27)
            pos = new Vector3(pos.x, -1.67f, -1f);
        else if (_card.m_Info.Index == 36)
            pos = new Vector3(pos.x, -1.67f, -1f);
        else if (_card.m_Info.Index == 38)
            pos = new Vector3(pos.x, -1.67f, -1f);
        else if (_card.m_Info.Index == 39)
            pos = new Vector3(pos.x, -1.67f, -1f);
        else if (_card.m_Info.Index == 44)
            pos = new Vector3(pos.x, -1.67f, -1f);
        else if (_card.m_Info.Index == 46)
            pos = new Vector3(pos.x, -1.67f, -1f);
        else if (_card.m_Info.Index == 47)
            pos = new Vector3(pos.x, -1.67f, -1f);
        else if (_card.m_Info.Index == 51)
            pos = new Vector3(pos.x, -1.67f, -1f);
        else if (_card.m_Info.Index == 52)
            pos = new Vector3(pos.x, -1.67f, -1f);
        else if (_card.m_Info.Index == 53)
            pos = new Vector3(pos.x, -1.67f, -1f);
        else if (_card.m_Info.Index == 60)
            pos = new Vector3(pos.x, -1.67f, -1f);
        else if (_card.m_Info.Index == 61)
            pos = new Vector3(pos.x, -1.67f, -1f);
        else if (_card.m_Info.Index == 66)
            pos = new Vector3(pos.x, -1.67f, -1f);
        else if (_card.m_Info.Index == 67)
            pos = new Vector3(pos.x, -1.67f, -1f);
        else if (_card.m_Info.Index == 70)
            pos = new Vector3(pos.x, -1.67f, -1f);
        else if (_card.m_Info.Index == 75)
            pos = new Vector3(pos.x, -1.67f, -1f);
        else if (_card.m_Info.Index == 82)
            pos = new Vector3(pos.x, -1.67f, -1f);
        else if (_card.m_Info.Index == 83)
            pos = new Vector3(pos.x, -1.67f, -1f);
        else if (_card.m_Info.Index == 88)
            pos = new Vector3(pos.x, -1.67f, -1f);
        else if (_card.m_Info.Index == 100)
            pos = new Vector3(pos.x, -1.67f, -1f);
        else if (_card.m_Info.Index == 101)
            pos = new Vector3(pos.x, -1.67f, -1f);
        else if (_card.m_Info.Index == 107)
            pos = new Vector3(pos.x, -1.67f, -1f);
        else if (_card.m_Info.Index == 118)
            pos = new Vector3(pos.x, -1.65f, -1f);
        else if (_card.m_Info.Index == 119)
            pos = new Vector3(pos.x, -1.68f, -1f);
        else if (_card.m_Info.Index == 122)
            pos = new Vector3(pos.x, -1.67f, -1f);
        else if (_card.m_Info.Index == 129)
            pos = new Vector3(pos.x, -1.67f, -1f);
        else if (_card.m_Info.Index == 135)
            pos = new Vector3(pos.x, -1.67f, -1f);
        else if (_card.m_Info.Index == 139)
            pos = new Vector3(pos.x, -1.67f, -1f);
        else if (_card.m_Info.Index == 148)
            pos = new Vector3(pos.x, -1.67f, -1f);
        else if (_card.m_Info.Index == 149)
            pos = new Vector3(pos.x, -1.67f, -1f);
        else if (_card.m_Info.Index == 150)
            pos = new Vector3(pos.x, -1.67f, -1f);
        else if (_card.m_Info.Index == 155)
            pos = new Vector3(pos.x, -1.67f, -1f);
        else if (_card.m_Info.Index == 158)
            pos = new Vector3(pos.x, -2.83f, -1f);
        else if (_card.m_Info.Index == 43)
            pos = new Vector3(pos.x, -1.3f, -1f);
        else if (_card.m_Info.Index == 91)
            pos = new Vector3(pos.x, -1.2f, -1f);
        else if (_card.m_Info.Index == 93)
            pos = new Vector3(pos.x, -1.2f, -1f);
        else if (_card.m_Info.Index == 114)
            pos = new Vector3(pos.x, -1.3f, -1f);
        else if (_card.m_Info.Index == 116)
            pos = new Vector3(pos.x, -1.29f, -1f);
        else if (_card.m_Info.Index == 121)
            pos = new Vector3(pos.x, -1.34f, -1f);

        return pos;
    }
    /// <summary>
    /// Asks every standing wall's UI to re-evaluate its direction. WallBreakAlarm calls this first,
    /// so the surviving walls' UI reflects the new set of walls.
    /// </summary>
    public void WallUI_DirCheck()
    {
        for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_Wall.Count; i++)
        {
            GameMgr.Instance._BuildingMgr.List_Wall[i].m_WallUI.DirCheck();
        }
    }
    /// <summary>
    /// Order after a wall breaks: refresh wall UI, recompute the scroll limit on the broken wall's
    /// side, push the limits to the screen scroll, then set the citizen range. LimitUpdate comes
    /// after WallLimitCheck so that it reads the new limit.
    /// </summary>
    public void WallBreakAlarm(Wall _wall)
    {
        WallUI_DirCheck();
        WallLimitCheck(_wall);
        GameMgr.Instance._ScreenScroll.LimitUpdate();
        bool left = false;
        bool right = false;

        // Walls exactly at x = 0 set neither flag.
        for (int i = 0; i < List_Wall.Count; i++)
        {
            if (List_Wall[i].m_Tf.position.x > 0)
                right = true;
            else if (List_Wall[i].m_Tf.position.x < 0)
                left = true;
        }
        // Citizens get the span from the first to the last wall only when at least one wall stands
        // on each side; otherwise the range is (0, 0). Example: walls at -9 and 9 give
        // RunCitizen(-9, 9), while a wall only at 9 gives RunCitizen(0, 0).
        if (List_Wall.Count >= 2 && left && right)
            GameMgr.Instance._PoolMgr.RunCitizen(List_Wall[0].m_Tf.position.x, List_Wall[List_Wall.Count - 1].m_Tf.position.x);
        else
            GameMgr.Instance._PoolMgr.RunCitizen(0, 0);
    }
    /// <summary>
    /// Updates only the limit on the side of the given wall: the right limit when its x is above 0,
    /// otherwise the left. The limit is 5 beyond the outermost wall in List_Wall, with a default of
    /// ±13.8 when there are no walls or the result lands too close to the center. The wall passed
    /// in is used only for its side.
    /// </summary>
    public void WallLimitCheck(Wall _wall)
    {
        bool dir = ((_wall.m_Tf.position.x > 0) ? true : false);
        float limit = 0;

        if (dir)
        {
            if (List_Wall.Count != 0)
            {
                // Example: last wall at x = 8 gives a right limit of 13. If the last wall is at x
                // = -4, then -4 + 5 = 1 is below 2, so the limit falls back to 13.8.
                limit = List_Wall[List_Wall.Count - 1].m_Tf.position.x + 5f;
                if (limit < 2f)
                {
                    limit = 13.8f;
                }
            }
            else
                limit = 13.8f;

            GameMgr.Instance._WallMgr.m_RightLimit = limit;
        }
        else
        {
            if (List_Wall.Count != 0)
            {
                // Mirror of the right side: first wall at x = -8 gives -13. If the first wall is
                // at x = 3, then 3 - 5 = -2 is not below -2, so the limit falls back to -13.8.
                limit = List_Wall[0].m_Tf.position.x - 5f;
                if (limit > -2f)
                {
                    limit = -13.8f;
                }
            }
            else
                limit = -13.8f;

            GameMgr.Instance._WallMgr.m_LeftLimit = limit;
        }
    }
    /// <summary>
    /// Returns one more than the highest m_TileIndex among the walls on the requested side, or 0
    /// when none is found. Example: right walls with tile indices 2 and 4 give 5. No right walls
    /// give 0. A single right wall at tile index 0 also gives 0, because the increment is skipped
    /// when the maximum is 0.
    /// </summary>
    public int GetWallTileIndex(bool right)
    {
        int max = 0;
        for (int i = 0; i < List_Wall.Count; i++)
        {
            if (right)
            {
                if (List_Wall[i].m_Tf.position.x > 0 && max < List_Wall[i].m_TileIndex)
                    max = List_Wall[i].m_TileIndex;
            }
            else
            {
                if (List_Wall[i].m_Tf.position.x < 0 && max < List_Wall[i].m_TileIndex)
                    max = List_Wall[i].m_TileIndex;
            }
        }
        if (max != 0)
            ++max;

        return max;
    }
    /// <summary>
    /// Linear search by Equals. A wall not in the list is logged through Log_Controller.ErLog and
    /// yields 0, the same value as a match at the first position.
    /// </summary>
    public int GetIndexFromWallList(Wall _wall)
    {
        for(int i = 0; i < List_Wall.Count; i++)
        {
            if (List_Wall[i].Equals(_wall))
                return i;
        }

        Log_Controller.ErLog("Error : GetIndexFromWallList - 없는 Wall 입니다");
        return 0;
    }
    /// <summary>
    /// Returns the wall with the smallest Func.DistanceX to _pos, starting from the first wall and
    /// replacing it only on a strictly smaller distance, so on a tie the earlier wall in the list
    /// wins. An empty list returns null, so callers must check the result.
    /// </summary>
    public Wall GetShortestWall(Vector3 _pos)
    {
        if (List_Wall.Count != 0)
        {
            float m_dis = Func.Instance.DistanceX(_pos, List_Wall[0].m_Tf.position);
            Wall wall = List_Wall[0];

            for(int i = 1; i < List_Wall.Count; i++)
            {
                float dis = Func.Instance.DistanceX(_pos, List_Wall[i].m_Tf.position);

                if(dis < m_dis)
                {
                    wall = List_Wall[i];
                    m_dis = dis;
                }
            }
            return wall;
        }
        return null;
    }
    /// <summary>
    /// For each admin card, every building receives one SaveTimeDecrease with that card's
    /// Effect_ValueA. Example: two admin cards with values 5 and 10 give each building a call with
    /// 5 and then one with 10. Calling this again applies all the decreases again.
    /// </summary>
    public void DecreaseProductTime()
    {
        for(int i = 0; i < List_AdminCard.Count; ++i)
        {
            for (int k = 0; k < List_Building.Count; k++)
            {
                List_Building[k].SaveTimeDecrease(List_AdminCard[i]._cardInfo.Effect_ValueA);
            }
        }
    }
    /// <summary>
    /// Applies one SaveTimeDecrease of 300 to every building in List_Building.
    /// </summary>
    public void CheatBuildingTime()
    {
        for (int k = 0; k < List_Building.Count; k++)
        {
            List_Building[k].SaveTimeDecrease(300);
        }
    }
    /// <summary>
    /// For each destroyed building, the repair UI is shown only while some wall stands further out
    /// on the building's side: a building at x &gt; 0 needs a wall with a larger x, and one at x
    /// &lt;= 0 needs a wall with a smaller x. Example: a destroyed building at x = 6 with walls at
    /// -9 and 9 shows its repair UI, and tutorial step 3 is checked for it.
    /// </summary>
    public void RepairBuildingCheck()
    {
        for (int i = 0; i < List_Building.Count; i++)
        {
            if (List_Building[i].m_Destroy)
            {
                if(WallExistCheck((List_Building[i].m_Tf.position.x > 0) ? true : false, List_Building[i].m_Tf.position.x))
                {
                    GameMgr.Instance._TutorialMgr.STutoActiveCheck(3, List_Building[i].gameObject);
                    List_Building[i].m_RepairUI.gameObject.SetActive(true);
                }
                else
                {
                    // PointerUp runs before the UI is hidden, so any press in progress on the
                    // repair UI is released first.
                    List_Building[i].m_RepairUI.PointerUp();
                    List_Building[i].m_RepairUI.gameObject.SetActive(false);
                }
            }
        }
    }
    /// <summary>
    /// Single-building form of the check above. When no wall protects the building, it only hides
    /// the repair UI and does not call PointerUp.
    /// </summary>
    public void RepairBuildingCheck(Building _building)
    {
        if (_building.m_Destroy)
        {
            if (WallExistCheck((_building.m_Tf.position.x > 0) ? true : false, _building.m_Tf.position.x))
            {
                GameMgr.Instance._TutorialMgr.STutoActiveCheck(3, _building.gameObject);
                _building.m_RepairUI.gameObject.SetActive(true);
            }
            else
            {
                _building.m_RepairUI.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Sums Effect_ValueA over the given buildings; an empty list returns 0. Example: two
    /// fortresses with values 3 and 4 give 7.
    /// </summary>
    public int GetListValue(List<Building> _list)
    {
        if (_list.Count != 0)
        {
            int m_value = 0;
            for (int i = 0; i < _list.Count; i++)
            {
                m_value += _list[i].m_CardInfo.Effect_ValueA;
            }
            return m_value;
        }
        else
        {
            return 0;
        }
    }
    /// <summary>
    /// Same sum as GetListValue scaled by 0.01, turning whole-number values into a fraction.
    /// Example: values 10 and 15 give 25, returned as 0.25. An empty list returns 0.
    /// </summary>
    public float GetListPerValue(List<Building> _list)
    {
        if (_list.Count != 0)
        {
            float m_value = 0;
            for (int i = 0; i < _list.Count; i++)
            {
                m_value += _list[i].m_CardInfo.Effect_ValueA;
            }
            m_value *= 0.01f;
            return m_value;
        }
        else
        {
            return 0f;
        }
    }
    /// <summary>
    /// Removes the previous fortress contribution from the maximum population, then adds the new
    /// one. The new contribution is the fortress sum times the number of Army cards in the shown,
    /// current and drop lists. Example: a fortress sum of 2 and 3 Army cards add 6; a later call
    /// first removes those 6. Calling it repeatedly without changes leaves the total the same.
    /// </summary>
    public void FortressUpdate()
    {
        GameMgr.Instance._PopUI.MaxPopUpdate(-m_FortressPopNum);
        // Reset before counting, so m_FortressPopNum never holds a value that was already removed
        // from the population.
        m_FortressPopNum = 0;
        
        int armynum = 0;

        // Army cards are counted across all three card collections, so a card counts once for each
        // list entry it has.
        for (int i = 0; i < GameMgr.Instance._CurDeck.ShowCardList.Count; i++)
        {
            if (GameMgr.Instance._CurDeck.ShowCardList[i].m_Info.Type == CardType.Army)
            {
                armynum++;
            }
        }
        for (int i = 0; i < GameMgr.Instance._CurDeck.CurCardList.Count; i++)
        {
            if (GameMgr.Instance._CurDeck.CurCardList[i].m_Info.Type == CardType.Army)
            {
                armynum++;
            }
        }
        for (int i = 0; i < GameMgr.Instance._DropDeck.DropCardList.Count; i++)
        {
            if (GameMgr.Instance._DropDeck.DropCardList[i].m_Info.Type == CardType.Army)
            {
                armynum++;
            }
        }

        m_FortressPopNum = GetListValue(List_Fortress) * armynum;

        GameMgr.Instance._PopUI.MaxPopUpdate(m_FortressPopNum);
    }
    /// <summary>
    /// When at least one graveyard exists, sends the summed graveyard Effect_ValueA to the gold UI
    /// at the city hall position with GoldType.Except. With no graveyards nothing is sent.
    /// </summary>
    public void GraveyardCheck()
    {
        if(List_Graveyard.Count != 0)
        GameMgr.Instance._GoldUI.SetGoldValue(GetListValue(List_Graveyard), GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Except);
    }
    /// <summary>
    /// Calls BuildingGameOver on every building in List_Building. Buildings held only in the
    /// per-type lists are not reached unless they are also in List_Building.
    /// </summary>
    public void GameOverSet()
    {
        for (int i = 0; i < List_Building.Count; i++)
        {
            List_Building[i].BuildingGameOver();
        }
    }
}
