using System.Collections.Generic;

/// <summary>
/// A playable level: the board it is played on and the pegs it starts with. Both the level assets
/// (LevelSO) and the generated daily levels (CachedDailyLevel) are loaded through it.
/// </summary>
public interface ILevel
{
    Board.BoardType LevelBoard { get; set; }

    List<LevelPiece> LevelPieces { get; set; }
}
