using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

///Class that manages the drop deck, which is the pile of cards that have been discarded or used.
/// 
///The DropDeck class is responsible for managing the drop deck, which contains cards that have been played or discarded by the player. 
/// It keeps track of the number of cards in the drop deck, manages the position of the deck, and provides methods for updating the deck
/// and its contents.
public class DropDeck : MonoBehaviour
{
    //The TextMeshProUGUI component that displays the number of cards in the drop deck.
    public TextMeshProUGUI Tm_DropCardNum;
    
    //The current number of cards in the drop deck.
    private int m_DropCardNum;
    //The position of the drop deck on the screen.
    [HideInInspector] public Vector3 m_DropDeckPos;
    
    //The saved position of the drop deck, used when the deck is temporarily moved and needs to return to its original position.
    private Vector3 m_DropDeckPos_save;
    
    //A list of all cards are in the drop deck. 
    [HideInInspector] public List<Card> DropCardList = new List<Card>();

    // Attaches this DropDeck object to the GameMgr instance, sets the initial position of the drop deck, and sets the initial value of
    // m_DropCardNum to 0.
    // Called when the script instance is being loaded.
    void Awake()
    {
        // Registers this instance with GameMgr before any other script's Start can look it up
        // through GameMgr.Instance._DropDeck.
        GameMgr.Instance._DropDeck = this;
        m_DropDeckPos = new Vector3(880f, -470f, 0f);
        // Keeps a copy of the starting position so CamPosPlus can restore it after m_DropDeckPos
        // has been changed elsewhere.
        m_DropDeckPos_save = m_DropDeckPos;
        // SetDropCardNum adds to the count rather than assigning it, so passing 0 here only
        // refreshes the label from the default of 0 and runs DropCheck on the still-empty list.
        SetDropCardNum(0);
    }

    // sets the m_DropCardNum to the given value (adds onto the current value) and updates the Tm_DropCardNum to display the amount of cards
    // in Drop Deck, then calls DropDeckUpdate() to update the deck
    // value : the value to the set the m_DropCardNum.
    public void SetDropCardNum(int value)
    {
        // The value is a delta: SetDropCardNum(-1) after a count of 3 shows 2. Nothing here keeps
        // the count from going below zero or in step with DropCardList.Count.
        m_DropCardNum += value;
        Tm_DropCardNum.text = m_DropCardNum.ToString();
        DropDeckUpdate();
    }

    // Returns the given position unchanged.
    public Vector3 CamPos(Vector3 pos)
    {
        return pos;
    }

    //updates the DropDeck by calling DropCheck on every card in it.
    public void DropDeckUpdate()
    {
        // Walks the list by index, so DropCheck must not add cards to or remove cards from
        // DropCardList while this loop is running.
        for (int i = 0; i < DropCardList.Count; ++i)
            DropCardList[i].DropCheck();
    }

    // Resets the drop deck position to the saved position.
    public void CamPosPlus()
    {
        // CamPos hands the position back unchanged, so this just copies the saved position back.
        m_DropDeckPos = CamPos(m_DropDeckPos_save);
    }
}
