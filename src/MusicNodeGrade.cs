/// <summary>
/// Result code of a touch on a note, as passed to OnControllerAttacked: 1 is a miss, 2 a plain
/// hit, 3 and up the graded hits (3 great, 4 perfect).
/// </summary>
public enum MusicNodeGrade
{
    HIT = 2,
}
