/*
 * Checks loopdata.txt, which holds 100 puzzles, each a 49-character clue line followed by a
 * 112-character answer line. Every clue other than 5 must equal the number of answer lines around
 * its cell. Every grid point the answer touches must have exactly two lines, and one walk from the
 * first line must cover them all, so the answer is a single closed loop.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

public class DataTests
{
    /// <summary>
    /// Lines are numbered 0 to 111: horizontal lines in row y are H, and vertical ones are V.
    /// H(7,6) is 56, so V(0,0) takes the otherwise unused 7, and V(0,1) starts at 57.
    /// </summary>
    static int H(int y, int x) => y == 0 ? x : 7 * y + 1 + x;
    static int V(int y, int x) => y == 0 && x == 0 ? 7 : 56 + 8 * y + x;

    [Fact]
    public void LoopData_HoldsOneHundredPuzzlesWhoseNumbersCountTheirOneClosedLoop()
    {
        var ends = new Dictionary<int, (int, int)>(); // each line's grid points, numbered 9y + x
        for (int y = 0; y < 8; y++)
            for (int x = 0; x < 8; x++)
            {
                if (x < 7) ends[H(y, x)] = (9 * y + x, 9 * y + x + 1);
                if (y < 7) ends[V(y, x)] = (9 * y + x, 9 * y + x + 9);
            }
        string[] data = File.ReadAllLines("loopdata.txt");
        Assert.Equal(200, data.Length);
        for (int p = 0; p < 200; p += 2)
        {
            string clues = data[p], answer = data[p + 1];
            Assert.Matches("^[01235]{49}$", clues);
            Assert.Matches("^[01]{112}$", answer);
            for (int cell = 0, y, x; cell < 49; cell++)
            {
                (y, x) = (cell / 7, cell % 7);
                int sides = new[] { H(y, x), H(y + 1, x), V(y, x), V(y, x + 1) }.Count(k => answer[k] == '1');
                Assert.True(clues[cell] == '5' || clues[cell] - '0' == sides);
            }
            var on = ends.Where(e => answer[e.Key] == '1').Select(e => e.Value).ToList();
            Assert.All(on.SelectMany(e => new[] { e.Item1, e.Item2 }).GroupBy(point => point), g => Assert.Equal(2, g.Count()));
            // The walk along the loop from its first line meets every line on it.
            var walked = new List<(int, int)> { on[0] };
            // The walk steps to an unwalked line that shares the current point, then continues
            // from that line's far end. It stops when no such line is left, which gives the
            // default (0,0); that value can never be a real line, since its two ends are always
            // distinct.
            for (int point = on[0].Item2; on.FirstOrDefault(e => !walked.Contains(e) && (e.Item1 == point || e.Item2 == point)) is var next && next != default;)
            {
                walked.Add(next);
                point = next.Item1 == point ? next.Item2 : next.Item1;
            }
            Assert.Equal(on.Count, walked.Count);
        }
    }
}
