// The game's shared logic: data records kept with the state or loaded as data (reward cards, notifications, moves animation data, battle protocol).
using System.Collections.Generic;

namespace S
{
    public class MoneyCard
    {
        public MoneyType moneyType;
        public int value;
    }

    public class CardState
    {
        public ItemCardState itemCardState;
        public MoneyCard hardMoneyCard;
        public MoneyCard softMoneyCard;
    }

    public class MoveFrameData
    {
        public int FrameNum;
        public AnimationId AnimId;
        public bool IsInTransition;
        public MoveFrameState State;
        public Vect3 AttackerPos;
        public Vect3 WeaponRootPos;
        public Vect3 WeaponTipPos;
        public Vect3 HeadCollisionPos;
        public Vect3 ChestCollisionPos;
    }

    public class MoveRecordData
    {
        public BattleActionType ActionType;
        public AnimationId FromAnim;
        public AnimationId ToAnim;
        public float BlendParameter;
        public float NormalizedTime;
        public float MoveDistance;
        public List<MoveFrameData> Frames = new List<MoveFrameData>();
    }

    public class MovesAnimationData
    {
        public List<MoveRecordData> ManRecords = new List<MoveRecordData>();
        public List<MoveRecordData> WomanRecords = new List<MoveRecordData>();
    }

    public class BattleProtocolRecord
    {
        public BattleActionType Action;
        public float Distance;
        public EloRatingGameResult Result;
        public long Timestamp;
    }

    public class TilePuzzleDef
    {
        public string Id;
        public string Image;
    }

    public class BattleProtocol
    {
        public List<BattleProtocolRecord> Records = new List<BattleProtocolRecord>();
    }
}
