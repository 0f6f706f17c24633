using System.Collections.Generic; 
using UnityEngine; 

public class UIScenePreloader : MonoBehaviour {
  public string[] preloadPrefabs;
  public List<UIBaseWindow> preloadInstances;

  private void Awake() {
    // Unsubscribed in OnDestroy, so the static event does not keep a reference to this object
    // after it is destroyed.
    GameController.OnGameReady += OnStart;
  }

  private void OnStart() {
    foreach (var preloadPrefab in preloadPrefabs) {
      var instance = MonoSingleton<UIMainController>.Instance.GetWindow(preloadPrefab);
      if (instance) {
        instance.OpenWindow();
        // Only windows found and opened here are closed in OnDestroy.
        preloadInstances.Add(instance);
      }
    }
  }

  private void OnDestroy() {
    GameController.OnGameReady -= OnStart;
    // Skips closing when the controller is already gone, as during scene unload or shutdown.
    if (MonoSingleton<UIMainController>.HasInstance) {
      foreach (var preloadInstance in preloadInstances) {
        if (preloadInstance) {
          preloadInstance.CloseWindow();
        }
      }
    }
  }
}
