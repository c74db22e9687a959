using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// A board's geometry: its holes (ids 1..N in reading order) with their positions around the
    /// board's centre, the row each hole is in, and the jumps wherever three holes lie evenly on
    /// a line (from, over, to; both directions).
    /// </summary>
    public sealed class BoardShape
    {
        public Vector3[] Positions;
        public int[] Rows;
        public List<(int from, int over, int to)> Jumps = new List<(int from, int over, int to)>();

        public int Count => Positions.Length;
    }

    /// <summary>
    /// The board shapes, drawn as rows of 'o' on a square grid or on a triangular grid. On a
    /// triangular grid each row is shifted half a hole from the next, so one character column is
    /// half a hole and the neighbours of a hole are two columns aside or one column aside in the
    /// next row. The four daily boards have the holes DailyLevelManager counts on: Circle and
    /// DoubleDiamond 17, Hexagon 22, Cross 32.
    /// </summary>
    public static class Boards
    {
        /// <summary>Distance between two neighbouring holes.</summary>
        public const float Spacing = 1f;

        private static readonly Dictionary<Board.BoardType, (bool triangular, string rows)> Drawings = new Dictionary<Board.BoardType, (bool, string)>
        {
            [Board.BoardType.Triangle] = (true, "    o|   o o|  o o o| o o o o|o o o o o"),
            [Board.BoardType.Star] = (true, "   o|o o o o| o o o|o o o o|   o"),
            [Board.BoardType.Square] = (false, "oooo|oooo|oooo|oooo"),
            [Board.BoardType.DoubleDiamond] = (true, "  o   o| o o o o|o o o o o| o o o o|  o   o"),
            [Board.BoardType.Circle] = (true, " o o o|o o o o| o o o|o o o o| o o o"),
            [Board.BoardType.Hexagon] = (true, " o o o o|o o o o o| o o o o|o o o o o| o o o o"),
            [Board.BoardType.Cross] = (false, "   oo|   oo|  oooo|oooooooo|oooooooo|  oooo|   oo|   oo"),
            [Board.BoardType.Line] = (false, "ooooooo"),
        };

        private static readonly Dictionary<Board.BoardType, BoardShape> Shapes = new Dictionary<Board.BoardType, BoardShape>();

        /// <summary>Every board type that has a board, in the enum's order.</summary>
        public static readonly Board.BoardType[] Types = Drawings.Keys.OrderBy(t => (int)t).ToArray();

        /// <summary>The shape of a board type.</summary>
        public static BoardShape Of(Board.BoardType type)
        {
            if (Shapes.TryGetValue(type, out BoardShape shape)) { return shape; }
            (bool triangular, string drawing) = Drawings[type];
            string[] rows = drawing.Split('|');
            var cells = new List<(int column, int row)>();
            for (int row = 0; row < rows.Length; row++)
            {
                for (int column = 0; column < rows[row].Length; column++)
                {
                    if (rows[row][column] == 'o') { cells.Add((column, row)); }
                }
            }

            float width = triangular ? Spacing / 2f : Spacing, height = triangular ? Spacing * Mathf.Sqrt(3f) / 2f : Spacing;
            float middleColumn = (cells.Min(c => c.column) + cells.Max(c => c.column)) / 2f, middleRow = (rows.Length - 1) / 2f;
            shape = new BoardShape
            {
                Positions = cells.Select(c => new Vector3((c.column - middleColumn) * width, (middleRow - c.row) * height, 0f)).ToArray(),
                Rows = cells.Select(c => c.row).ToArray()
            };
            var directions = triangular ? new[] { (2, 0), (1, 1), (-1, 1) } : new[] { (1, 0), (0, 1) };
            for (int from = 0; from < cells.Count; from++)
            {
                foreach ((int dc, int dr) in directions.Concat(directions.Select(d => (-d.Item1, -d.Item2))))
                {
                    int over = cells.IndexOf((cells[from].column + dc, cells[from].row + dr));
                    int to = cells.IndexOf((cells[from].column + 2 * dc, cells[from].row + 2 * dr));
                    if (over >= 0 && to >= 0) { shape.Jumps.Add((from + 1, over + 1, to + 1)); }
                }
            }
            return Shapes[type] = shape;
        }
    }
}
