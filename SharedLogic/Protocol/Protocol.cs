// The game's shared logic: the client-server protocol (a request holds one of its requests; the answer is a Response and a DataCollection of serialized data).
using System.Collections.Generic;

namespace S
{
    public class Request
    {
        public int UserId;
        public string DeviceId;
        public int SharedLogicVersion;
        public CommandBatch CommandsBatch;

        public InitRequest InitRequest;
        public ResetRequest ResetRequest;
        public ReplaceStateRequest ReplaceStateRequest;
        public SyncTime SyncTime;
        public DeleteAccount DeleteAccount;
        public AddPolicyLog AddPolicyLog;
        public SendFeedback SendFeedback;
        public SetPlayGamesIdRequest SetPlayGamesIdRequest;
        public MkTowerRequest MkTowerRequest;
        public GetProfileByFacebookIdRequest GetProfileByFacebookIdRequest;
        public GetRandomUserIds GetRandomUserIds;
        public GetSortProfileByFacebookIdRequest GetSortProfileByFacebookIdRequest;
        public GetFriendsSortProfileByFacebookIdRequest GetFriendsSortProfileByFacebookIdRequest;
        public DebugAllPlayersRequest DebugAllPlayersRequest;
        public DebugCustomRequest DebugCustomRequest;
    }

    public class Response
    {
        public ResponseCode ResponseCode;
        public int PlayerId;
        public long Timestamp;
        public string DebugInfo;
    }

    public class DataCollection
    {
        public byte[] Data;
    }

    public class InitRequest
    {
        public byte[] State;
    }

    public class ResetRequest
    {
    }

    public class ReplaceStateRequest
    {
        public byte[] State;
    }

    public class SyncTime
    {
    }

    public class DeleteAccount
    {
    }

    public class AddPolicyLog
    {
    }

    public class SendFeedback
    {
        public string caption;
        public string description;
        public string email;
    }

    public class SetPlayGamesIdRequest
    {
        public string PlayGamesId;
        public bool Forced;
    }

    public class SetPlayGamesIdResponse
    {
        public bool Success;
        public int NewPlayerId;
    }

    public class MkTowerRequest
    {
    }

    public class MkTowerResponse
    {
        public bool ShowTimer;
        public long EndDate;
    }

    public class GetProfileByFacebookIdRequest
    {
        public string FacebookId;
        public int PlayerId;
    }

    public class GetProfileByFacebookIdResponse
    {
        public string FacebookId;
        public byte[] Profile;
    }

    public class GetRandomUserIds
    {
        public List<int> IgnorePlayerIds = new List<int>();
    }

    public class GetRandomUserIdsResponse
    {
        public List<int> UserIds = new List<int>();
    }

    public class FacebookModel
    {
        public string Id;
        public string Name;
    }

    public class GetSortProfileByFacebookIdRequest
    {
        public float fromPower;
        public float beforePower;
        public int Version;
        public List<string> StackIds = new List<string>();
        public List<FacebookModel> FacebookModels = new List<FacebookModel>();
    }

    public class GetFriendsSortProfileByFacebookIdRequest
    {
        public float fromPower;
        public float beforePower;
        public int Version;
        public List<string> StackIds = new List<string>();
    }

    public class GetSortProfileFacebookResponce
    {
        public bool HasProfile;
        public string FacebookId;
        public byte[] Profile;
    }

    public class DebugAllPlayersRequest
    {
        public int Limit;
        public bool CheckUpdateVersion;
    }

    public class DebugAllPlayersResponse
    {
        public int FailedCount;
        public int SuccessfulCount;
    }

    public class DebugCustomRequest
    {
        public string Id;
        public string StringParam1;
    }

    public class DebugCustomResponse
    {
        public string StringParam1;
        public int IntParam1;
    }
}
