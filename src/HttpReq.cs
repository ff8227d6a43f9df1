/*
 * Sends a request to the game server as a coroutine, repeating it until it gets a usable answer,
 * and passes the outcome to one of two callbacks. The caller must hand the returned IEnumerator to
 * StartCoroutine. The two-type overload POSTs the request object as JSON, and the one-type
 * overload sends a plain GET. Both deserialize the reply body into the response type with
 * Json.NET.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json;
using GooglePlayGames;
using network;

#region 응답 처리 델리게이트
/// <summary>
/// Each request ends with exactly one call, to either this delegate or HttpResFailed.
/// </summary>
public delegate void HttpResSucceed<T>(T res);
public delegate void HttpResFailed(string error);
#endregion

public static class HttpReq
{
    /// <summary>
    /// Read on every call, so the environment variable overrides the built-in address whenever it
    /// is set.
    /// </summary>
    static string BaseURL { get { return System.Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://gameserver.example/12Botserver/"; } }
    #region 완성된 소스
    public static IEnumerator Request<T1, T2>(string strReqPage, T1 ReqProtocol, HttpResSucceed<T2> procSucceed, HttpResFailed procFailed)
    {
        string strURL = BaseURL;
        strURL += strReqPage;

        WWWForm postdata = new WWWForm();
        // The whole request object travels as one JSON string in the ReqData form field.
        postdata.AddField("ReqData", JsonConvert.SerializeObject(ReqProtocol));

        int nErrorCnt = 0;

        while (true)
        {
            using WWW www = new WWW(strURL, postdata);

            yield return www;

            // A transport error or a body of exactly "Error" counts as a failure, and the same
            // request is sent again. The sixth failure raises nErrorCnt to 6 and ends the loop, so
            // at most six attempts are made.
            if (www.error != null || www.text == "Error")
            {
                Debug.Log(string.Format("{0} Error", nErrorCnt));
                nErrorCnt++;

                if (nErrorCnt > 5)
                {
                    procFailed(www.error);
                    break;
                }
            }
            else
            {
                T2 ResProtocol;
                try
                {
                    // Malformed JSON is not retried: the catch passes the parser message to the
                    // failure callback and ends the loop.
                    ResProtocol = JsonConvert.DeserializeObject<T2>(www.text);
                }
                catch (JsonException e)
                {
                    procFailed(e.Message);
                    break;
                }

                procSucceed(ResProtocol);
                break;
            }
        }
    }

    public static IEnumerator Request<T>(string strReqPage, HttpResSucceed<T> procSucceed, HttpResFailed procFailed)
    {
        string strURL = BaseURL;
        strURL += strReqPage;

        Debug.Log(strURL);

        int nErrorCnt = 0;

        while (true)
        {
            using WWW www = new WWW(strURL);

            yield return www;

            if (www.error != null || www.text == "Error")
            {
                Debug.Log(string.Format("{0} Error URL : " + strReqPage, nErrorCnt));
                nErrorCnt++;

                if (nErrorCnt > 5)
                {
                    procFailed(www.error);
                    break;
                }
            }
            else
            {
                T ResProtocol;
                try
                {
                    ResProtocol = JsonConvert.DeserializeObject<T>(www.text);
                }
                catch (JsonException e)
                {
                    procFailed(e.Message);
                    break;
                }

                procSucceed(ResProtocol);
                break;
            }
        }
    }
    #endregion
}
