/*
 * Copies each Unity log message into a TextMeshPro text area. It listens only while the component
 * is enabled. Its queue keeps every entry it has received, and the whole text is rebuilt from that
 * queue on each message.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class MyLog : MonoBehaviour
{
    public TMP_Text TextArea;
    string myLog;
    private Queue myLogQueue = new Queue();

    void OnEnable()
    {
        Application.logMessageReceived += HandleLog;
    }

    void OnDisable()
    {
        Application.logMessageReceived -= HandleLog;
    }

    void HandleLog(string logString, string stackTrace, LogType type)
    {
        myLog = logString;
        string newString = "\n [" + type + "] : " + myLog;
        myLogQueue.Enqueue(newString);
        // Exception entries also add their stack trace as a second queue entry.
        if (type == LogType.Exception)
        {
            newString = "\n" + stackTrace;
            myLogQueue.Enqueue(newString);
        }
        // The text is rebuilt from the full queue each time, so it shows every entry since the
        // component first subscribed.
        myLog = string.Empty;
        foreach (string mylog in myLogQueue)
        {
            myLog += mylog;
        }


        if(TextArea != null)
            TextArea.text = myLog;

    }
} 
