/*
 * A placeholder spot for extending walls that reacts to dragged cards. WallHighlight shows its
 * arrow and glow, and raises their sorting order, when the nearest wall is within 10 units on x.
 * Trigger events only act while that arrow is enabled. A card with info Index 18, while WallMgr
 * allows extension, turns the glow green, links itself to the spot and shows the blueprint.
 * Leaving the trigger reverts the colour, hides the blueprint and clears the card's link.
 */
using UnityEngine;
using TMPro;

public class WallReady : MonoBehaviour {
    [SerializeField] private SpriteRenderer Spr_WallReady;
    [SerializeField] public SpriteRenderer Spr_Dir;
    [SerializeField] public SpriteRenderer Spr_StonePileGlow;
    [HideInInspector] public Transform Tf;
    [HideInInspector] public int m_TileIndex;

    Card m_card;
    [HideInInspector] public bool m_Build = false;
    Wall m_ShortestWall;

    void Awake()
    {
        Tf = this.transform;
    }
    /// <summary>
    /// Fills Tf when SetWallReady runs before Awake has set it.
    /// </summary>
    public void InitWallReady()
    {
        if (Tf == null)
        {
            Tf = this.transform;
        }
    }

    public void WallHighlight(bool value)
    {
        if (value)
        {
            m_ShortestWall = GameMgr.Instance._BuildingMgr.GetShortestWall(Tf.position);
            if (m_ShortestWall != null)
            {
                if (Func.Instance.DistanceX(m_ShortestWall.m_Tf.position.x, Tf.position.x) < 10)
                {
                    // Only changes state when the arrow is off, so repeated highlight calls leave
                    // the sprites as they are.
                    if (!Spr_Dir.enabled)
                    {
                        Spr_Dir.enabled = true;
                        Spr_StonePileGlow.enabled = true;
                        Spr_WallReady.sortingOrder = 59;
                        Spr_StonePileGlow.sortingOrder = 58;
                    }
                }
            }
        }
        else
        {
            Spr_Dir.enabled = false;
            Spr_StonePileGlow.enabled = false;
            // Restores the base sorting orders (5 and 4, against 59 and 58 while highlighted),
            // keeping the glow just behind the spot.
            Spr_WallReady.sortingOrder = 5;
            Spr_StonePileGlow.sortingOrder = 4;
        }
    }

    public void SetWallReady(Vector3 pos, int index)
    {
        InitWallReady();
        Tf.position = new Vector3(pos.x, 0, 0);
        m_TileIndex = index;
    }



    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!m_Build && Spr_Dir.enabled)
        {
            Card _card = collision.gameObject.GetComponent<Card>();
            if (_card == null)
            {
                return;
            }
            else
            {
                TriggerCheck(_card);
            }
        }
    }

    /// <summary>
    /// Stay repeats the Enter logic, so a card already inside is picked up once the highlight turns
    /// on.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (!m_Build && Spr_Dir.enabled)
        {
            Card _card = collision.gameObject.GetComponent<Card>();
            if (_card == null)
            {
                return;
            }
            else
            {
                TriggerCheck(_card);
            }
        }
    }

    void TriggerCheck(Card _card)
    {
        if (_card.m_Info.Index == 18 && GameMgr.Instance._WallMgr.m_ExtendEnable)
        {
            Spr_StonePileGlow.color = Collector.m_Col_Green;
            // A card keeps the first spot it linked to, even when it overlaps two spots.
            if (_card.m_WallReady == null)
                _card.m_WallReady = this;
            if (_card.m_WallReady != null)
            {
                GameMgr.Instance._GroundTileMgr.ShowUpBluePrint(_card);
            }
        }
        else
        {
            return;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        // Unlike Enter and Stay, Exit does not check m_Build.
        if (Spr_Dir.enabled)
        {
            Card _card = collision.gameObject.GetComponent<Card>();
            if (_card == null)
            {
                return;
            }
            else
            {
                if (_card.m_Info.Index == 18 && GameMgr.Instance._WallMgr.m_ExtendEnable)
                {
                    Spr_StonePileGlow.color = Collector.m_Col_Basic;
                    GameMgr.Instance._GroundTileMgr.ShowOffBluePrint();
                    _card.m_WallReady = null;
                }
                else
                {
                    return;
                }
            }
        }
    }
}
