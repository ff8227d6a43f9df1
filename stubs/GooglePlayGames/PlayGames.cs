// Stand-in for the Play Games sign-in service: sign-in succeeds with the account named by
// PLAYER_ID and PLAYER_NAME. RealTime (RealTime.cs) is its multiplayer part.
using System;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
        public bool IsAuthenticated { get; private set; }
        public BasicApi.Multiplayer.RealTimeMultiplayer RealTime { get; } = new BasicApi.Multiplayer.RealTimeMultiplayer();
        static string Setting(string name, string fallback) { return Environment.GetEnvironmentVariable(name) ?? fallback; }
        public string GetUserId() { return IsAuthenticated ? Setting("PLAYER_ID", "player1") : "0"; }
        public string GetUserDisplayName() { return IsAuthenticated ? Setting("PLAYER_NAME", "Player") : ""; }
        /// <summary>
        /// Always succeeds at once and calls back synchronously, unlike Play Games, which signs in
        /// asynchronously and can report failure.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            IsAuthenticated = true;
            callback(true);
        }
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Player
    {
        public string PlayerId { get; set; }
        public string userName { get; set; }
    }

    public class Participant
    {
        public string ParticipantId { get; set; }
        public string DisplayName { get; set; }
        public Player Player { get; set; }
    }
}
