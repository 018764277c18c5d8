// Stand-in for the game server (not rebuilt): answers each S.Request in process, plainly. The init request gets back the
// state it was sent (a new default state when none was sent); opponents, friends and leaderboards it can't know come back
// empty, the MK tower's period is over; everything else (command batches, feedback, resets...) is accepted.
using System;
using PestelLib.ServerShared;
using PestelLib.SharedLogic.Defs;
using S;
using UnityDI;

namespace GameServer
{
    public static class GameServerStandIn
    {
        // The id a new player gets when the request carries none.
        public const int NewPlayerId = 1;

        // The end of the MK tower's period, which only the server keeps: none (the tower is over) unless a test opens one.
        public static DateTime TowerEndDate { get; set; }

        public static Response Handle(Request request, out DataCollection data)
        {
            var playerId = request.UserId > 0 ? request.UserId : NewPlayerId;
            var response = new Response
            {
                ResponseCode = ResponseCode.Ok,
                PlayerId = playerId,
                Timestamp = DateTime.UtcNow.Ticks
            };
            data = new DataCollection { Data = Answer(request, playerId) };
            return response;
        }

        private static byte[] Answer(Request request, int playerId)
        {
            if (request.InitRequest != null)
            {
                var state = request.InitRequest.State;
                return state != null && state.Length > 0 ? state : CommonSerializer.Serialize(NewState(playerId));
            }
            if (request.SetPlayGamesIdRequest != null)
            {
                return CommonSerializer.Serialize(new SetPlayGamesIdResponse { Success = true, NewPlayerId = playerId });
            }
            if (request.MkTowerRequest != null)
            {
                return CommonSerializer.Serialize(new MkTowerResponse { EndDate = TowerEndDate.Ticks });
            }
            if (request.GetProfileByFacebookIdRequest != null)
            {
                return CommonSerializer.Serialize(new GetProfileByFacebookIdResponse { FacebookId = request.GetProfileByFacebookIdRequest.FacebookId });
            }
            if (request.GetRandomUserIds != null)
            {
                return CommonSerializer.Serialize(new GetRandomUserIdsResponse());
            }
            if (request.GetSortProfileByFacebookIdRequest != null || request.GetFriendsSortProfileByFacebookIdRequest != null)
            {
                return CommonSerializer.Serialize(new GetSortProfileFacebookResponce { HasProfile = false });
            }
            if (request.DebugAllPlayersRequest != null)
            {
                return CommonSerializer.Serialize(new DebugAllPlayersResponse());
            }
            if (request.DebugCustomRequest != null)
            {
                return CommonSerializer.Serialize(new DebugCustomResponse { StringParam1 = "Unknown command " + request.DebugCustomRequest.Id });
            }
            return null;
        }

        private static SportsmanState NewState(int playerId)
        {
            var container = ContainerHolder.Container;
            var defs = container == null ? null : container.Resolve<Definitions>();
            return defs == null ? new SportsmanState { UserId = playerId } : DefaultState.CreateDefaultState(defs, playerId);
        }
    }
}
