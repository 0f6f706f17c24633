/// <summary>
/// Game event payload holding a value's previous and new state.
/// </summary>
public class ValueChangedArgs<T> : GameEventArgs
{
    public T Old { get; set; }

    public T New { get; set; }
}
