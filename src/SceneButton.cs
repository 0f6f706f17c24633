/*
 * Switches the main scene by name; the request is ignored while ActionManager reports that it is
 * running.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;
using UnityEngine.UI;

public class SceneButton : MonoBehaviour
{
    public void LoadScene( string name )
    {
        if ( !ActionManager.Instance.IsRunning )
            SceneLoader.Instance.ChangeMainScene( name );
    }
}
