/*
 * Holds a position as a FEN string together with a maximum count, both private.
 */
using System;

namespace Zenronor.ChessProblems.Model
{
    public class ProblemDefinition
    {
        private String fen;

        private int maxCount;
    }
}
