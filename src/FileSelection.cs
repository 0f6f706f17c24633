/*
 * Keeps a paged, regex-filtered list of level file paths. Find loads the full list into allPaths,
 * and Filter reads that list to fill result with one page of matches. Awake builds a pool of
 * UIOptionItem from the template under this transform.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class FileSelection : MonoBehaviour
{
    public string path = "Assets/SettingsBundles/Levels/";
    public string pattern = string.Empty;

    public UIOptionItem template;
    public ObjectsPool<UIOptionItem> objectsPool;
    public List<UIOptionItem> optionItems;
    public IEnumerable<string> allPaths;
    public List<string> result;
    public string selectedPath;
    public int perPage;
    public int page;

    public void Awake()
    {
        objectsPool = new ObjectsPool<UIOptionItem>(template, transform);
    }

    public string GetFolder(string path)
    {
        // Cuts the path at the last occurrence of its file name. For example,
        // "Assets/Levels/a.xml" becomes "Assets/Levels/", keeping the trailing separator.
        return path.Remove(path.LastIndexOf(Path.GetFileName(path)));
    }

    [ContextMenu("Find")]
    public void Find()
    {
        allPaths = GetPaths(path);
    }

    public void Filter(string pattern)
    {
        System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        // Matching ignores case, then a page window is taken. With perPage 10 and page 2 it skips
        // 20 matches and keeps the next 10, the 21st to 30th.
        result = allPaths.Where(x => regex.IsMatch(x)).Skip(perPage * page).Take(perPage).ToList();
    }

    private IEnumerable<string> GetPaths(string root)
    {
        return null;
    }
}
