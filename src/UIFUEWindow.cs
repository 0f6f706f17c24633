/*
 * Window that shows one FUE stage at a time. LoadFUE freezes the camera, destroys earlier stage
 * objects, instantiates the stage prefab from an asset bundle under a root and hands it this
 * window. Stage objects can call back to show the localized text box. Closing unfreezes the
 * camera, fires the completion callback, notifies the remaining stage objects and hides the text
 * box.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using TMPro;
#region Main FUE Classes
public class UIGameFUEWindow : UIBaseWindow
{
    public Transform fueObjectsRoot;
    public RectTransform textPanel;
    public UIBaseWindowAnimation textPanelAnimation;
    public TMP_Text textElement;
    public Action OnFUEComplete;

    /// <summary>
    /// Live stage objects keyed by stage name; LoadFUE clears it first, so after a load it holds at
    /// most one entry.
    /// </summary>
    private Dictionary<string, UIFUEObject> _fueObjects = new Dictionary<string, UIFUEObject>();

    public void LoadFUE(string stageName)
    {
        CameraController.Instance.IsFreezed = true;
        ClearFUEObjects();
        UIFUEObject fueObject = GetFUEGO(stageName);
        if (fueObject != null)
        {
            fueObject.OnOpen(stageName, this);
        }
    }

    public void UnloadFUE(string stageName)
    {
        // Clearing before CloseWindow empties the dictionary, so these objects never receive
        // OnClose.
        ClearFUEObjects();
        CloseWindow();
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
        CameraController.Instance.IsFreezed = false;
        EventHelper.SafeCall(OnFUEComplete);
        // Runs after the completion callback, so stage objects still in the dictionary are
        // notified after listeners.
        foreach (KeyValuePair<string, UIFUEObject> fueObj in _fueObjects)
        {
            fueObj.Value.OnClose();
        }
        HideTextBox();
    }

    public void ShowTextBox(string localizationTextKey, RectTransform targetRect)
    {
        textPanel.transform.position = targetRect.position;
        textElement.text = Language.Get(localizationTextKey, "FUE");
        textPanelAnimation.gameObject.SetActive(true);
        textPanelAnimation.PlayOpenAnimation();
    }

    public void HideTextBox()
    {
        textPanelAnimation.PlayCloseAnimation();
    }

    public GameObject GetFUE(string fueObjectName)
    {
        return MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<GameObject>("settings_fue", "FUEPrefabs", fueObjectName, "prefab", true);
    }

    public bool HasFUE(string fueObjectName)
    {
        return GetFUE(fueObjectName) != null;
    }

    private UIFUEObject GetFUEGO(string fueObjectName)
    {
        // If creation fails nothing is added, TryGetValue leaves the result null and LoadFUE skips
        // OnOpen.
        if (!_fueObjects.ContainsKey(fueObjectName))
        {
            CreateFUEGO(fueObjectName);
        }
        UIFUEObject fueObject;
        _fueObjects.TryGetValue(fueObjectName, out fueObject);
        return fueObject;
    }

    private void CreateFUEGO(string fueObjectName)
    {
        GameObject fueGO = GetFUE(fueObjectName);
        if (fueGO == null)
        {
            Debug.LogErrorFormat("Fue is null {0}", fueObjectName);
            this.CloseWindow();
            return;
        }
        UIFUEObject fueObj = GameObject.Instantiate(fueGO).GetComponent<UIFUEObject>();
        // Passing false keeps the prefab's local layout relative to the root.
        fueObj.transform.SetParent(fueObjectsRoot, false);
        _fueObjects.Add(fueObjectName, fueObj);
        SetRootDirty();
    }

    private void ClearFUEObjects()
    {
        foreach (UIFUEObject fue in _fueObjects.Values)
        {
            Destroy(fue.gameObject);
        }
        _fueObjects.Clear();
    }

    private void SetRootDirty()
    {
        // Turning the root off and on makes its active children run their disable and enable
        // callbacks again.
        fueObjectsRoot.gameObject.SetActive(false);
        fueObjectsRoot.gameObject.SetActive(true);
    }
}
#endregion
#region FUE Specific Constants

public class FUEConstants
{
    // FUE FLOWS
    public const string FUE_NAME_UNLIMITED_BOOSTERS = "unlock_unlim_booster";
}


#endregion
