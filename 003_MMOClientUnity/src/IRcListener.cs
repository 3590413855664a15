/*
 * Callbacks for connecting, logging in with an account id and token, and disconnecting with a
 * Photon status code.
 */
using System;
using ExitGames.Client.Photon;

namespace MMO.Client.Unity
{
    public interface IRcListener
    {
        void OnConnect();
        void OnLogining(int iAccountId, String strToken);
        void OnDisconnect(StatusCode returnCode);
    }
}
