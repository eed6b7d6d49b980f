/*
 * Posts string data to a URL, by callback or blocking call.
 */
using System;

namespace CLSCLientLibrary.Interface
{
    internal interface ICLSWebRequest
    {
        void SendDataAsync(Uri url, string data, Action<Status> callBack);
        Status SendDataSync(Uri url, string data);
    }
}
