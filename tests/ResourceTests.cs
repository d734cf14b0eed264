/*
 * Checks the embedded resources. Each of the 200 PB entries must parse as a FEN with white to
 * move, carry a best move that is legal in it and give a mate depth of 1 to 3. Each public static
 * string in AppResources must be non-empty.
 */
using System;
using System.Reflection;
using Xunit;
using Zenronor.ChessProblems.Engine;
using Zenronor.ChessProblems.PGN;
using Zenronor.ChessProblems.Resources;

namespace Zenronor.ChessProblems.Tests
{
    public class ResourceTests
    {
        [Fact]
        public void EveryProblemLoadsAsTheGameReadsIt()
        {
            // An entry holds three ';'-separated fields: the FEN, "bm" with the best move in UCI
            // and "dm" with the mate depth.
            Assert.Equal("k3r3/2K5/4p3/1Q6/8/8/8/8 w - - 0 1;bm b5a4;dm 1", PB.ResourceManager.GetString("PB1"));
            Position position = new Position();
            for (int id = 1; id <= 200; id++)
            {
                string[] split = PB.ResourceManager.GetString("PB" + id).Split(';');
                position.InitializeFromFen(split[0]);
                Assert.Equal(Color.White, position.ToMove);
                // Trim drops the space after each ';', and Substring(3) drops the "bm " or "dm "
                // prefix.
                Assert.True(position.MakeMove(MoveHelper.GetMoveFromUCIString(position, split[1].Trim().Substring(3))));
                Assert.InRange(int.Parse(split[2].Trim().Substring(3)), 1, 3);
            }
            // The IDs stop at 200, so a lookup past them returns null.
            Assert.Null(PB.ResourceManager.GetString("PB201"));
        }

        [Fact]
        public void EveryAppTextHasAValue()
        {
            foreach (PropertyInfo property in typeof(AppResources).GetProperties(BindingFlags.Public | BindingFlags.Static))
            {
                if (property.PropertyType == typeof(string))
                {
                    // The property name is the failure message, so a failure names the empty text.
                    Assert.False(String.IsNullOrEmpty((string)property.GetValue(null)), property.Name);
                }
            }
        }
    }
}
