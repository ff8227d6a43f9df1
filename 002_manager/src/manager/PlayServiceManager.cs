using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;
using network;

namespace manager
{
    // The game's coordinator of sign-in and matches through the Play Games service.
    public class PlayServiceManager : MonoBehaviour
    {
        private static PlayServiceManager oneInstance = null;
        public static PlayServiceManager Instance
        {
            get
            {
                if (oneInstance == null)
                {
                    oneInstance = GameObject.Find("Manager").GetComponent<PlayServiceManager>();
                }
                return oneInstance;
            }
        }

        public bool IsAuthenticated { get; private set; }
        public bool IsOnConnecting { get; private set; }
        public bool IsRoomConnected { get; private set; }
        public Participant SelfParticipant { get; private set; }

        public void GooglePlusLogin()
        {
        }

        public void StartQuickGame()
        {
        }

        public void SendData<T>(T payload, bool reliable) where T : Payload
        {
        }

        public void SendData<T>(string participantId, T payload, bool reliable) where T : Payload
        {
        }
    }
}
