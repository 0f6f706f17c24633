/*
 * Base class for per-level side logic. It exposes four state flags through overridable properties
 * and provides an Initialize that only re-enables playing. ResetAll restores the flags to
 * playing-only and stops every coroutine this component started, including any MainRoutine a
 * subclass launched.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine
{

public class LevelMiniLogic : MonoBehaviour
{
    protected bool _playing = true;
    protected bool _complete = false;
    protected bool _failed = false;
    protected bool _finished = false;
    
    public virtual bool IsPlaying => _playing;
    public virtual bool IsComplete => _complete;
    public virtual bool IsFailed => _failed;
    public virtual bool IsFinished => _finished;
    
    public virtual void Initialize(Match3Level.FieldData fd)
    {
        _playing = true;
    }
    
    public virtual void ResetAll()
    {
        _playing = true;
        _complete = false;
        _failed = false;
        _finished = false;
        
        StopAllCoroutines();
    }
    
    protected virtual IEnumerator MainRoutine()
    {
        yield break;
    }
}

}
