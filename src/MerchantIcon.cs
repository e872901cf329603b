/*
 * Opens the merchant panel when this object is clicked, unless the game is over, a card is
 * selected, a fixed event shows, or UI interaction is off.
 */
using UnityEngine;

public class MerchantIcon : MonoBehaviour
{
    private void OnMouseDown()
    {
        if (GameMgr.Instance._EventMgr.m_GameOver || GameMgr.Instance.SelectOfShowCardID != 0)
        {
            return;
        }
        // During this tutorial step a click closes the step and skips the time-scale check;
        // otherwise a non-normal time scale ignores the click.
        if (GameMgr.Instance._TutorialMgr.TutoBoxArr2[1].gameObject.activeSelf)
        {
            GameMgr.Instance._TutorialMgr.STutoExit(1, gameObject);
        }
        else if (Time.timeScale != 1f)
        {
            return;
        }
        if (GameMgr.Instance._FixEvent.gameObject.activeSelf || !GameMgr.Instance.UI_Interaction)
        {
            return;
        }
        else
        {
            GameMgr.Instance._SfxMgr.PlaySfx(64);
            GameMgr.Instance._RewardUI.m_Merchant.m_MerchantUI.IconBtn();
        }
    }
}
