// Marker interfaces that Packet.cs's payloads carry: RUDP payloads are acknowledged and resent,
// and each kind keeps its own Order counter.
namespace network
{
    public interface RUDP { }

    public interface Request { }

    public interface Response { }

    public interface Notification { }

    public interface GamePlayerIdentification
    {
        int GetGamePlayerID();
    }
}
