/// <summary>
/// Named game-scene BGM clip indexes (BGMMgr.AudioClips). 0 basic map, 2 pause, 4 boss and 5 desert map are used as literals.
/// </summary>
public enum BgmSound_Index
{
    VictoryLoop = 3
}
