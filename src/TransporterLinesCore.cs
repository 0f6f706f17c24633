/*
 * Scene-wide holder of transporter line ids, steps, colours and piece prefabs, reached through the
 * static Init set in Awake.
 */
using UnityEngine;

/// <summary>
/// Для хранения префабов и их цветов
/// </summary>
public class TransporterLinesCore : MonoBehaviour
{

    public int[] LineIds;
    public int[] LineIdSteps;
    public Color[] LineColors;
    public Color[] LightLineColors;

    public GameObject horLine;
    public GameObject vertLine;
    public GameObject horStartLRLine;
    public GameObject horStartRLLine;
    public GameObject horFinalLRLine;
    public GameObject horFinalRLLine;
    public GameObject vertStartTBLine;
    public GameObject vertStartBTLine;
    public GameObject vertFinalTBLine;
    public GameObject vertFinalBTLine;

    /// <summary>
    /// Holds the most recently awakened instance; readers such as CreatorTransporterLine.SetColor
    /// need this Awake to have run first.
    /// </summary>
    public static TransporterLinesCore Init { get; set; }

    private void Awake()
    {
        Init = this;
    }
}
