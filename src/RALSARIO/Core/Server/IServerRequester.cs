/*
 * Sends typed request data to a path and delivers a typed server response through a callback.
 */
using System;

namespace RALSARIO.Core.Server
{
    public interface IServerRequester
    {
        void Request<TReq, TResp>(TReq requestData, string path, Action<ServerResponse<TResp>> callback);
    }
}
