/*
 * At start, instantiates the object given by cutsceneReference under this transform and relays the
 * cutscene's callback event to onEnd.
 */
using UnityEngine;
using UnityEngine.Events;

public class UIFirstCutscene : MonoBehaviour
{
    public AssetBundleGameObject cutsceneReference;
    public UnityEvent onEnd;

    // Start is called before the first frame update
    private void Start()
    {
        var source = cutsceneReference.GetSource();
        var cutscene = Instantiate(source, transform);
        var callbackEvent = cutscene.GetComponent<MonoBehaviourEvents.CallbackEvent>();
        // Listeners on onEnd run whenever the cutscene's CallbackEvent fires.
        callbackEvent.AddListener(onEnd.Invoke);
    }
}
