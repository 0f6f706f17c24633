/*
 * Handlers that either complete a match-3 level with arguments 1 and 50 or take a heart away, then
 * load scene index 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TestMatch3Progres : MonoBehaviour {
    public TestMatch3Progres()
    {
    }

    public void CompleteLevelMatch3()
    {
        MonoSingleton<GameController>.Instance.CompleteMatch3Level(1, 50);
        SceneManager.LoadScene(1);
    }

    public void FailLevelMatch3()
    {
        MonoSingleton<GameController>.Instance.TrySubstractHeart();
        SceneManager.LoadScene(1);
    }
}
