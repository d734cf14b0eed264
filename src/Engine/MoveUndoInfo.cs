/*
 * Holds nine values in one object, set field by field by the constructor and marked with data
 * contract attributes so a DataContractSerializer can write and read each of them.
 */
using System.Runtime.Serialization;

namespace Zenronor.ChessProblems.Engine {
    /// <summary>
    /// Under DataContract, only members marked DataMember are serialized.
    /// </summary>
    [DataContract]
    public class MoveUndoInfo {

        [DataMember]
        public ushort move;

        [DataMember]
        public ulong hashKey;

        [DataMember]
        public int baseEval;

        [DataMember]
        public byte epSquare;

        [DataMember]
        public byte castleRights;

        [DataMember]
        public byte capturedPiece;

        [DataMember]
        public bool inCheck;

        [DataMember]
        public int fullMove;

        [DataMember]
        public int halfMove;

        /// <summary>
        /// Takes every field in declaration order; the DataContractSerializer skips this
        /// constructor when reading and sets the fields directly.
        /// </summary>
        public MoveUndoInfo(ushort move, ulong hashKey, int baseEval, byte epSquare, byte castleRights, byte capturedPiece, bool inCheck, int fullMove, int halfMove) {
            this.move = move;
            this.hashKey = hashKey;
            this.baseEval = baseEval;
            this.epSquare = epSquare;
            this.castleRights = castleRights;
            this.capturedPiece = capturedPiece;
            this.inCheck = inCheck;
            this.fullMove = fullMove;
            this.halfMove = halfMove;
        }
        
    }

}
