/*
 * Holds a problem's fixed ID and its outcome state, which starts as NOT_PLAYED. The brush
 * converter uses the enum's integers 0–4 as array indexes, so their order must stay aligned with
 * it.
 */
namespace Zenronor.ChessProblems.Model
{
    public class ChessProblem
    {
        public enum ProblemState
        {
            NOT_PLAYED = 0,
            SOLVED = 1,
            SOLVED_TOO_MANY_MOVES = 2,
            FAILED = 3,
            NOT_FINISHED = 4
        }

        public ChessProblem(int id)
        {
            this.ID = id;
            this.State = ProblemState.NOT_PLAYED;
        }

        public int ID
        {
            get;
            private set;
        }

        public ProblemState State
        {
            get;
            set;
        }
    }
}
