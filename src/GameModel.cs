/// <summary>
/// Race modes: normal (the one-car race, as the car and camera know it), OnePerson (the same race
/// as GamePanel knows it), Multiplayer (against AI cars) and EndLess (the endless challenge).
/// </summary>
public enum GameModel
{
    normal,
    OnePerson,
    Multiplayer,
    EndLess,
}
