/*
 * Sets the card to full scale on pointer enter and to 0.8 scale on pointer exit.
 */
using UnityEngine;

public class CardEvent : MonoBehaviour
{
    Transform Tf;
    void Awake()
    {
        Tf = this.transform;
    }

    public void PointerEnter()
    {
        Tf.localScale = new Vector3(1, 1, 1);
    }
    public void PointerExit()
    {
        Tf.localScale = new Vector3(0.8f, 0.8f, 0.8f);
    }
}
