using System;

/// <summary>
/// Per-card statistics saved with the game record (SaveData serializes it with BinaryFormatter).
/// </summary>
[Serializable]
public class CardRecord
{
    public int ATT_Index;
    public bool ATT_Upgrade;
    public int ATT_Play;
    public int ATT_Delete;
}
