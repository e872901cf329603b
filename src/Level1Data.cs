/*
 * A serializable key and text pair. Unity serializes the private fields through SerializeField,
 * and the properties expose them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

[Serializable]
public class Level1Data
{
    [SerializeField]
    private int key;
    public int Key
    {
        get { return key; }
        set { key = value; }
    }

    [SerializeField]
    private string data;
    public string Data
    {
        get { return data; }
        set { data = value; }
    }
}
