/*
 * Moves requests between the save and RequestsManager. Update takes requestsToSave by reference,
 * and Apply passes the saved list to FillRequests. Both skip when no manager exists.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RequestData : BaseData
{
    [System.Serializable]
    public struct SRequest
    {
        public int          index;
        public string       pack;
        public string       prod;
    }

    public List<SRequest>       requests = new List<SRequest>();

    public override void Update()
    {
        if (MonoSingleton<RequestsManager>.HasInstance)
        {
            requests = MonoSingleton<RequestsManager>.Instance.requestsToSave;
        }
    }

    public override void Apply()
    {
        if (!MonoSingleton<RequestsManager>.HasInstance)
        {
            return;
        }
        MonoSingleton<RequestsManager>.Instance.FillRequests(requests);
    }
}
