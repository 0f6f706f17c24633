/*
 * The inspector's Fill context menu rebuilds steps by parsing fue.txt, relative to the working
 * directory, adding one entry per matching line.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Objects/Analytics/TutorialSteps")]
public class TutorialStepIdSettings : ScriptableObject
{
    public int minId = 1;
    public int maxLevel = 10;
    public List<TutorialStepId> steps = new List<TutorialStepId>();

    [ContextMenu("Fill")]
    public void Fill()
    {
        // A line such as "12 intro_step" gives tutorialId 12 and stepId intro_step; lines that do
        // not start with digits followed by spaces or tabs are skipped.
        Regex regex = new Regex(@"^(\d+)[ \t]+([A-za-z_<>0-9]+)");


        string[] lines = File.ReadAllLines("fue.txt");
        steps.Clear();

        for (int i = 0; i < lines.Length; i++)
        {
            var ma = regex.Match(lines[i]);
            if (ma.Success)
            {
                steps.Add(new TutorialStepId()
                {
                    tutorialId = int.Parse(ma.Groups[1].Value),
                    stepId = ma.Groups[2].Value
                });
            }
        }
    }
}

[System.Serializable]
public class TutorialStepId
{
    public string stepId;
    public int tutorialId;
}
