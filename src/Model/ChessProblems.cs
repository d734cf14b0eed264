/*
 * Keeps 200 chess problems, each created with its 1-based number, and stores each one's play state
 * as one byte in an isolated-storage file. Load copies the stored bytes back onto the problems in
 * order. SetProblemStatus and ResetResults change states and then rewrite the whole file through
 * Save. GetNextProblemID offers the next unsolved problem, wrapping round, and switches to random
 * picks once none is left unsolved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;

namespace Zenronor.ChessProblems.Model
{
    public class ChessProblems
    {
        /// <summary>
        /// Not saved, so a new instance always starts with sequential picking.
        /// </summary>
        private bool randomMode = false;
        private System.Collections.Generic.List<ChessProblem> problems = new System.Collections.Generic.List<ChessProblem>();

        private int maxProblems = 200;
        string Filename = "Achievements.bin";

        public ChessProblems()
        {
            for (int i = 1; i <= maxProblems; i++)
            {
                problems.Add(new ChessProblem(i));
            }
        }

        public IEnumerable<IEnumerable<ChessProblem>> SplitInPart(int part)
        {
            List<IEnumerable<ChessProblem>> splitted = new List<IEnumerable<ChessProblem>>();
            // Rounds up so a partial last chunk is kept: 200 problems in parts of 5 give 40
            // chunks, and 7 problems would give 2 chunks of 5 and 2.
            double loop = Math.Ceiling(1.0 * problems.Count / part);
            for (int i = 0; i < loop; i++)
            {
                splitted.Add(problems.Skip(i * part).Take(part).ToList());
            }
            return splitted;
        }

        public int Count
        {
            get
            {
                return problems.Count;
            }
        }

        public ChessProblem GetProblem(int i)
        {
            return problems[i - 1];
        }

        public void SetProblemStatus(int i, ChessProblem.ProblemState state)
        {
            problems[i - 1].State = state;
            // Each status change rewrites the file at once, so the stored states match memory
            // after every call.
            Save();
        }

        public void Load()
        {
            using (IsolatedStorageFile file = IsolatedStorageFile.GetUserStoreForApplication(
               ))
            {
                if (file.FileExists(Filename))
                {
                    int numRead = 0;
                    // Sized to the problem count, so at most that many bytes are read. A shorter
                    // file updates only the first numRead problems.
                    byte[] bytes = new byte[problems.Count];
                    using (IsolatedStorageFileStream isfs = new IsolatedStorageFileStream(Filename, FileMode.Open, file))
                    {
                        using (BinaryReader reader = new BinaryReader(isfs))
                        {
                            numRead = reader.Read(bytes, 0, bytes.Length);
                        }
                    }

                    for (int i = 0; i < numRead; i++)
                    {
                        // Byte i becomes the state of problem number i + 1.
                        problems[i].State = (ChessProblem.ProblemState)bytes[i];
                    }
                }
            }
        }

        /// <summary>
        /// Save the current achievement status.
        /// </summary>
        public void Save()
        {
            byte[] bytes = new byte[problems.Count];
            foreach (var item in problems)
            {
                // Uses ID minus one as the index, so IDs must lie within 1..Count for the layout
                // to match Load.
                bytes[item.ID - 1] = (byte)item.State;
            }
            using (IsolatedStorageFile file = IsolatedStorageFile.GetUserStoreForApplication(
               ))
            {
                if (file.FileExists(Filename))
                {
                    file.DeleteFile(Filename);
                }
                using (IsolatedStorageFileStream isfs = new IsolatedStorageFileStream(Filename, FileMode.Create

, file))
                {
                    using (BinaryWriter writer = new BinaryWriter(isfs))
                    {
                        writer.Write(bytes, 0, problems.Count);
                    }
                }
            }
        }

        public int GetNextProblemID(int currentProblem)
        {
            int nextProblem;
            // Random mode is entered only once every problem is solved and stays on until the
            // results are reset.
            if (randomMode)
            {
                Random rnd = new Random((int)DateTime.Now.Ticks);
                while (currentProblem == (nextProblem = rnd.Next(problems.Count) + 1)) ;
                return nextProblem;
            }
            else
            {
                for (nextProblem = currentProblem + 1; nextProblem <= this.Count; nextProblem++)
                {
                    if (GetProblem(nextProblem).State != ChessProblem.ProblemState.SOLVED)
                        return nextProblem;
                }
                // Wraps to the start: with current 198, problems 199 and 200 solved and problem 5
                // unsolved, this loop returns 5.
                for (nextProblem = 1; nextProblem < currentProblem; nextProblem++)
                {
                    if (GetProblem(nextProblem).State != ChessProblem.ProblemState.SOLVED)
                        return nextProblem;
                }

                randomMode = true;
                // randomMode is now set, so the recursive call takes the random branch and
                // returns.
                return GetNextProblemID(currentProblem);
            }
        }

        public void ResetResults()
        {
            for (int i = 0; i < maxProblems; i++)
            {
                problems[i].State = ChessProblem.ProblemState.NOT_PLAYED;
            }
            // The next GetNextProblemID call scans sequentially again.
            randomMode = false;
            Save();
        }
    }
}
