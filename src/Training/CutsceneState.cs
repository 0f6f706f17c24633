/*
 * Two cutscene states: NotOpen is the default value 0 and Finished is 1.
 */
namespace Training
{
    public enum CutsceneState
    {
        NotOpen,
        Finished
    }
}
