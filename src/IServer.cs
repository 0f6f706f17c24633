/*
 * Posts typed requests; the response type must derive from BaseServerResponse and be constructible
 * with new().
 */
using Backoffice;

public interface IServer
{
	void Post<TReq, TResp>(GameServerPostRequest<TReq, TResp> gsRequest) where TResp : BaseServerResponse, new();
}
