/// <summary>
/// Request and response shapes exchanged with the server as JSON. Json.NET maps each public field
/// to a JSON key of the same name. Requests are serialized into the ReqData form field, and
/// responses are read from the reply body.
/// </summary>
public class LoginReq
{
    public string AccountID;
    public string DisplayName;
}

public class LoginRes
{
    public int Succeed;
}

public class SetResultReq
{
    public string AccountID;
    public int Rating;
    public int Score;
}

public class SetResultRes
{
    public int Rating;
}

public class GetPointReq
{
    public string AccountID;
}

public class GetRatingRes
{
    public string AccountID;
    public int Rating;
}

public class GetScoreRes
{
    public string AccountID;
    public int Score;
}

public class GetRankingReq
{
    public string AccountID;
}

public class GetRankingRes
{
    public int Rank;
    public string AccountID;
    public string DisplayName;
    public int Score;
}

public class GetRemainTimeRes
{
    public int RemainSeconds;
}

public class GetAdProbRes
{
    /// <summary>
    /// Comes as text, and GameConfig parses it as a float.
    /// </summary>
    public string probability;
}

public class GetGameVersionRes
{
    public string version;
}
