/*
 * Declares the serializable enumerations shared across the game: game modes, per-kar input keys,
 * menu screens, mutators, player slots, victory conditions and bot target modes. ScarScript
 * compares CamScript.mainMenu with MenuState.Playing and MenuState.Paused to decide whether a scar
 * stays alive.
 */
using System;

[System.Serializable]
public enum GameMode {
    Showdown = 0,
    FreeForAll = 1,
    KingOfTheHill = 2,
    Gamble = 3,
    KarBall = 4
}

[System.Serializable]
public enum KarKey {
    Up = 0,
    Down = 1,
    Left = 2,
    Right = 3,
    HandBrake = 4,
    Boost = 5,
    CursorUp = 6,
    CursorDown = 7,
    CursorLeft = 8,
    CursorRight = 9,
    Pause = 10,
    /// <summary>
    /// size equals the count of the keys above it, 11, so it can serve as the length of arrays
    /// indexed by KarKey.
    /// </summary>
    size = 11
}

[System.Serializable]
public enum MenuState {
    MainMenu = 0,
    Settings = 1,
    GameSelect = 2,
    PlayerSelect = 3,
    LevelSelect = 4,
    MutatorSelect = 5,
    Rules = 6,
    HowTo = 7,
    Playing = 8,
    Paused = 9,
    Victory = 10,
    About = 11,
    Loading = 12,
    Gambling = 13,
    Extras = 14
}

[System.Serializable]
public enum Mutators {
    WeakSpot = 0,
    SlowMo = 1,
    BattleBall = 2,
    HoldTheFlag = 3
}

[System.Serializable]
public enum PlayerKey {
    K1 = 0,
    K2 = 1,
    K3 = 2,
    K4 = 3,
    G1 = 4,
    G2 = 5,
    G3 = 6,
    G4 = 7,
    G5 = 8,
    G6 = 9,
    G7 = 10,
    G8 = 11,
    B1 = 12,
    B2 = 13,
    B3 = 14,
    B4 = 15,
    B5 = 16,
    B6 = 17,
    B7 = 18,
    B8 = 19,
    B9 = 20,
    B10 = 21,
    B11 = 22,
    B12 = 23,
    /// <summary>
    /// size is 24, one past B12, the count of the slots above it.
    /// </summary>
    size = 24
}

[System.Serializable]
public enum Victories {
    Time = 0,
    Life = 1,
    Score = 2,
    None = 3
}

[System.Serializable]
public enum BotTargetMode {
    CatchFlag = -1,
    ChaseCarrier = -2,
    GetBall = -3,
    ChaseFlag = -4,
    TrainingMode = -5
}
