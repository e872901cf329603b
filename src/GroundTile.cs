/*
 * A ground tile reacts to a dragged Card overlapping it and asks GroundTileMgr to show a blueprint
 * when the placement checks pass. The physics callbacks and the public TriggerCheck/TriggerExit
 * share the same logic; the public pair takes a GameObject, so callers can run it without a
 * physics event. The tile caches the first card it sees in _card, and exit or InfoReset clears it.
 * Two paths run: build cards on a free ground tile use TileEnterCheck, while a fixed set of card
 * indexes uses AllTileEnterCheck and needs at least one wall to exist.
 */
using System;
using UnityEngine;

public class GroundTile : MonoBehaviour
{
    public SpriteRenderer Img_SelectBox;
    public GameObject Obj_Buildable;
    public BoxCollider2D m_BoxCollider;
    [HideInInspector]
    public Transform m_Tf;
    /// <summary>
    /// True means the tile is not free: BuildEnable(true) sets it false, and IsBuildEnable reports
    /// true only while it is false.
    /// </summary>
    public bool m_BuildEnable;
    public bool m_BuildingCheck;

    [HideInInspector]
    public int m_Index;
    [HideInInspector]
    public TileType m_TileType;
    [HideInInspector]
    public Wall m_MasterWall;
    private Card _card;

    private void Awake()
    {
        m_Tf = transform;
    }

    public void InitTile(int index, Vector3 pos)
    {
        m_Index = index;
        // The z is forced to -0.1 whatever pos.z holds.
        m_Tf.localPosition = new Vector3(pos.x, pos.y, -0.1f);
        // The collider is fetched here; Awake only caches the transform.
        m_BoxCollider = GetComponent<BoxCollider2D>();
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        // Once a card is cached, a new collider is not inspected and the checks below run against
        // the cached card.
        if (_card == null)
        {
            _card = collision.gameObject.GetComponent<Card>();
            if (_card == null)
            {
                return;
            }
        }
        if (!m_BuildEnable)
        {
            // A card held below Defines.GroundHeight triggers nothing.
            if (_card.m_Tf.localPosition.y < Defines.GroundHeight)
            {
                return;
            }
            // Only a Build card that has no building yet, over a Ground tile, goes to
            // TileEnterCheck.
            if (_card.m_Info.Type.Equals(CardType.Build) && m_TileType.Equals(TileType.Ground) && _card.m_Building == null)
            {
                if (GameMgr.Instance._GroundTileMgr.TileEnterCheck(_card, this))
                {
                    GameMgr.Instance._GroundTileMgr.ShowUpBluePrint(_card);
                }
            }
        }

        if (_card.m_Tf.localPosition.y < Defines.GroundHeight)
        {
            return;
        }
        // These indexes skip the m_BuildEnable and tile-type tests and are checked against all
        // tiles through AllTileEnterCheck.
        if (_card.m_Info.Index == 43 || _card.m_Info.Index == 91 || _card.m_Info.Index == 114 || _card.m_Info.Index == 116 || _card.m_Info.Index == 121)
        {
            // With no walls built, no blueprint is shown for these cards.
            if (GameMgr.Instance._BuildingMgr.List_Wall.Count == 0)
            {
                return;
            }

            if (GameMgr.Instance._GroundTileMgr.AllTileEnterCheck(_card, this))
            {
                GameMgr.Instance._GroundTileMgr.ShowUpBluePrint(_card);
            }
        }
    }

    public void TriggerCheck(GameObject obj)
    {
        if (_card == null)
        {
            // Runs the same steps as OnTriggerEnter2D, but for an object handed in directly.
            _card = obj.GetComponent<Card>();
            if (_card == null)
            {
                return;
            }
        }
        if (!m_BuildEnable)
        {
            if (_card.m_Tf.localPosition.y < Defines.GroundHeight)
            {
                return;
            }
            if (_card.m_Info.Type.Equals(CardType.Build) && m_TileType.Equals(TileType.Ground) && _card.m_Building == null)
            {
                if (GameMgr.Instance._GroundTileMgr.TileEnterCheck(_card, this))
                {
                    GameMgr.Instance._GroundTileMgr.ShowUpBluePrint(_card);
                }
            }
        }

        if (_card.m_Tf.localPosition.y < Defines.GroundHeight)
        {
            return;
        }
        if (_card.m_Info.Index == 43 || _card.m_Info.Index == 91 || _card.m_Info.Index == 114 || _card.m_Info.Index == 116 || _card.m_Info.Index == 121)
        {
            if (GameMgr.Instance._BuildingMgr.List_Wall.Count == 0)
            {
                return;
            }

            if (GameMgr.Instance._GroundTileMgr.AllTileEnterCheck(_card, this))
            {
                GameMgr.Instance._GroundTileMgr.ShowUpBluePrint(_card);
            }
        }
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        // Stay never picks up a card; it only repeats the checks for a cached one on each physics
        // step while the overlap lasts.
        if (_card == null)
        {
            return;
        }
        if (!m_BuildEnable)
        {
            if (_card.m_Tf.localPosition.y < Defines.GroundHeight)
            {
                return;
            }
            if (_card.m_Info.Type.Equals(CardType.Build) && m_TileType.Equals(TileType.Ground) && _card.m_Building == null)
            {
                if (GameMgr.Instance._GroundTileMgr.TileEnterCheck(_card, this))
                {
                    GameMgr.Instance._GroundTileMgr.ShowUpBluePrint(_card);
                }
            }
        }

        if (_card.m_Tf.localPosition.y < Defines.GroundHeight)
        {
            return;
        }
        if (_card.m_Info.Index == 43 || _card.m_Info.Index == 91 || _card.m_Info.Index == 114 || _card.m_Info.Index == 116 || _card.m_Info.Index == 121)
        {
            if (GameMgr.Instance._BuildingMgr.List_Wall.Count == 0)
            {
                return;
            }

            if (GameMgr.Instance._GroundTileMgr.AllTileEnterCheck(_card, this))
            {
                GameMgr.Instance._GroundTileMgr.ShowUpBluePrint(_card);
            }
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        // Any collider leaving clears the cached card, whichever object it was.
        if (_card != null)
        {
            if (!m_BuildEnable)
            {
                // Leaving hides the select box and reports through TileExitCheck. Unlike entry,
                // this does not check the card's height or whether it already has a building.
                if (Img_SelectBox.enabled == true)
                {
                    Img_SelectBox.enabled = false;
                }

                if (_card.m_Info.Type.Equals(CardType.Build) && m_TileType.Equals(TileType.Ground))
                {
                    GameMgr.Instance._GroundTileMgr.TileExitCheck(_card, this);
                }
            }

            if (_card.m_Info.Index == 43 || _card.m_Info.Index == 91 || _card.m_Info.Index == 114 || _card.m_Info.Index == 116 || _card.m_Info.Index == 121)
            {
                if (Img_SelectBox.enabled == true)
                {
                    Img_SelectBox.enabled = false;
                }

                GameMgr.Instance._GroundTileMgr.TileExitCheck(_card, this);
            }
            // Clearing the card lets the next entering collider be cached afresh.
            _card = null;
        }
    }

    public void TriggerExit(GameObject obj)
    {
        // Same steps as OnTriggerExit2D, for an object handed in directly.
        if (_card != null)
        {
            if (!m_BuildEnable)
            {
                if (Img_SelectBox.enabled == true)
                {
                    Img_SelectBox.enabled = false;
                }

                if (_card.m_Info.Type.Equals(CardType.Build) && m_TileType.Equals(TileType.Ground))
                {
                    GameMgr.Instance._GroundTileMgr.TileExitCheck(_card, this);
                }
            }

            if (_card.m_Info.Index == 43 || _card.m_Info.Index == 91 || _card.m_Info.Index == 114 || _card.m_Info.Index == 116 || _card.m_Info.Index == 121)
            {
                if (Img_SelectBox.enabled == true)
                {
                    Img_SelectBox.enabled = false;
                }

                GameMgr.Instance._GroundTileMgr.TileExitCheck(_card, this);
            }
            _card = null;
        }
    }

    public bool IsBuildEnable()
    {
        // Free only when the flag is false and the collider is still enabled.
        if (m_BuildEnable == false && m_BoxCollider.enabled == true)
        {
            return true;
        }
        return false;
    }

    public void BuildEnable(bool value)
    {
        if (value)
        {
            m_BuildingCheck = false;
            m_BuildEnable = false;
        }
        else
        {
            m_BuildingCheck = true;
            m_BuildEnable = true;
        }
        // The select box is hidden in both cases.
        Img_SelectBox.enabled = false;
    }

    public bool TileSelfCheck()
    {
        // Delegates to WallSafeCheck using the tile's world x.
        if (GameMgr.Instance._WallMgr.WallSafeCheck(m_Tf.position.x))
        {
            return true;
        }
        return false;
    }

    //객체 비우기 (다시 카드에서 빠져나가서 검토할때)
    public void InfoReset()
    {
        // Only drops the cached card; unlike the exit path, it neither hides the select box nor
        // notifies GroundTileMgr.
        _card = null;
    }
}
