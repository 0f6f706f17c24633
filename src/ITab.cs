/*
 * Tab in a TabGroup with id, availability and open state, plus init, update, open and close
 * methods.
 */
using UnityEngine;

public interface ITab
{
    string Id { get; set; }
    bool IsAvailable { get; }
    
    bool IsOpened { get; set; }

    TabGroup ParentGroup { get; set; }
    

    void UpdateTab();

    void InitTab();

    void OpenTab();

    void CloseTab();
}
