using UnityEngine;
using System.Collections;
using LanviRex;
using LitJson;
using System;
using System.Text;
using System.Collections.Generic;

namespace LanviRex
{
    public class NetworkManager : Unity_Singleton<NetworkManager> 
    {
        public string DefaultURL = "http://203.0.113.10/";
        public NetworkManager()
        {
        }


        #region Network
        public void Web_Request(NetworkBase requestPacket, bool isForced = false)
        {
            // With no network, the packet is marked finished and failed, and Receive(-1) runs at
            // once on the caller's frame without starting a coroutine.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                requestPacket.m_bIsFinished = true;
                requestPacket.m_bIsSuccess = false;

                if (requestPacket != null)
                {
                    requestPacket.Receive(-1, string.Empty, string.Empty);
                }
                return;
            }
            StartCoroutine(SendPacket(requestPacket.GetURL(), requestPacket));
        }

        //get request
        IEnumerator SendPacket(string URL, NetworkBase baseData)
        {
            string data = baseData.Request();
            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();

            Dictionary<string, string> header = new Dictionary<string, string>();
            header.Add("Content-Type", "text/json");
            header.Add("Content-Length", data.Length.ToString());


            // Passing a body makes WWW send a POST with these headers.
            WWW sendWWW = new WWW(URL, encoding.GetBytes(data), header);
            float timer = 0.0f;
            bool failed = false;
            // The timer adds each frame's Time.deltaTime. Once it passes 5 seconds, the wait stops
            // even if the request is still running.
            while (!sendWWW.isDone)
            {
                if (timer > 5f)
                {
                    failed = true;
                    break;
                }
                timer += Time.deltaTime;
                yield return null;
            }

            // An unfinished request has no text or error to read: it fails as an offline one does.
            if (failed)
            {
                sendWWW.Dispose();
                if (baseData != null)
                {
                    baseData.Receive(-1, string.Empty, string.Empty);
                }
                yield break;
            }

            // A null or empty error means success: Receive gets code 0 and the response text.
            // Otherwise it gets -1 along with both the text and the error.
            if (string.IsNullOrEmpty(sendWWW.error))
            {
                if (baseData != null)
                {
                    baseData.Receive(0, sendWWW.text, sendWWW.error);
                }
            }
            else
            {
                if (baseData != null)
                {
                    baseData.Receive(-1, sendWWW.text, sendWWW.error);
                }
            }
            sendWWW.Dispose();
        }
        #endregion

        #region Direct Network

        public void Web_DirectRequest(string URL)
        {
            StartCoroutine(SendDirectPacket(URL));
        }

        /// <summary>
        /// Fire-and-forget GET with no callback; the result is discarded, and the request is disposed
        /// when it completes or after 5 seconds.
        /// </summary>
        IEnumerator SendDirectPacket(string URL)
        {
            WWW sendWWW = new WWW(URL);
            float timer = 0.0f;
            while (!sendWWW.isDone)
            {
                if (timer > 5f)
                {
                    break;
                }
                timer += Time.deltaTime;
                yield return null;
            }

            sendWWW.Dispose();
        }
        #endregion

    }
}
