/*
 * Declares three exception types that each derive directly from Exception: two take a caller-given
 * message, and the invalid-move one always carries a fixed message.
 */
using System;

namespace Zenronor.ChessProblems.Engine
{
    public class ChessEngineException : Exception
    {
        public ChessEngineException(String message)
            : base(message)
        {
        }
    }

    public class SearchException : Exception
    {
        public SearchException(String message)
            : base(message)
        {
        }
    }

    public class SearchExceptionInvalidMove : Exception
    {
        public SearchExceptionInvalidMove() : base("Invalid move found") { }
    }
}
