/*
 * Keeps a static reference to the live manager and a list of registered location parts, and
 * forwards showing, hiding and building or skin linking to each part. Its OnStart event runs a
 * handler at once if Awake has already happened. Otherwise the handler is queued until Awake fires
 * the queue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocationAssetManager : MonoBehaviour {
    public static LocationAssetManager Instance;

    public List<LocationAssetPart> subParts;

    public static bool Started { get; private set; }

    void Awake() {
        Instance = this;
        // Started is set before the queued handlers fire, so a handler that subscribes during that
        // call runs at once instead of being queued.
        Started = true;

        EventHelper.SafeCall(m_OnStart);
    }

    void OnDestroy() {
        Instance = null;
    }

    public void AddSubPart(LocationAssetPart part) {
        subParts.Add(part);
    }

    public void ShowAssets(bool show) {
        foreach (var subPart in subParts)
            subPart.gameObject.SetActive(show);
    }

    public void LinkBuildings(Dictionary<string, Building> sourceBuildings) {
        foreach (var part in subParts)
            part.LinkBuildings(sourceBuildings);
    }
    public void LinkSkins(Dictionary<string, Building> sourceBuildings) {
        foreach (var part in subParts)
            part.LinkSkins(sourceBuildings);
    }

    static event Action m_OnStart;
    public static event Action OnStart {
        add {
            if (Started) {
                // A late subscriber is invoked directly and never stored, so removing it later
                // changes nothing.
                value();
            } else {
                m_OnStart += value;
            }
        }
        remove {
            m_OnStart -= value;
        }
    }
}
