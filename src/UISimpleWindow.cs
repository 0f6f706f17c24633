/*
 * A plain window that adds nothing to the base creation.
 */
using UnityEngine;
using UnityEngine.UI;
public class UISimpleWindow : UIBaseWindow
{

    #region Opening
    protected override void CreateWindow()
    {
        base.CreateWindow();
    }

    #endregion
}
