/*
 * Loads bad-word lists from text assets (one per filter language from asset bundles, plus any
 * assigned in the inspector) and builds one case-insensitive whole-word regex per list. Load
 * starts one coroutine per asset, each coroutine parses its lines, and the last one to finish
 * calls Init. Init compiles the regexes and marks the controller ready. HasBadWord delegates to a
 * static filter created during Load. BaseHelper supplies the line splitter and a dictionary merge
 * that keeps existing keys.
 */
using System;

using System.Collections.Generic;
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;
using Object=UnityEngine.Object;

namespace Censored
{
	public class BadWordController : MonoSingleton<BadWordController>, ITextAssetLoader
	{
		private bool _loading;
		public List<TextAsset> badWordLists = new List<TextAsset>();
		private readonly List<BadWords> _badWords = new List<BadWords>();
		private bool _isReady;
		/// <summary>
		/// Ids of coroutines still parsing; Init runs once this list becomes empty.
		/// </summary>
		private List<string> coRoutines = new List<string> ();
		public Dictionary<string, Regex> ExactBadWordsRegex = new Dictionary<string, Regex> ();
		private static BadWordFilter filter;
		/// <summary>
		/// The lookbehind and lookahead reject matches touching letters or digits, and the optional
		/// s covers simple plurals: with the word "cat", "cat" and "cats" match but "scatter" does
		/// not.
		/// </summary>
		private const string exactRegexStart = "(?<![\\w\\d])";
		private const string exactRegexEnd = "s?(?![\\w\\d])";
		private RegexOptions RegexOption1 = RegexOptions.IgnoreCase;
		private RegexOptions RegexOption2 = RegexOptions.CultureInvariant;

		private void OnEnable()
		{
			Load();
		}

		private void Load()
		{
			_badWords.Clear();
			// Appends to badWordLists, which is not cleared, so every enable adds the bundle
			// assets again.
			LoadAllTextAsset();
			if (badWordLists != null)
			{
				_loading = true;
				foreach (var textAsset in badWordLists)
				{
					if (textAsset != null)
					{
						StartCoroutine(SetData(textAsset));
					}
				}
			}
			// Created right away, so HasBadWord can run while the regexes are still being built.
			filter = new BadWordFilter(this);
		}

		private IEnumerator SetData(TextAsset src)
		{
			string uid = Guid.NewGuid().ToString();
			coRoutines.Add(uid);
			if (src != null)
			{
				var list = BaseHelper.SplitStringToLines(src.text, true, 0, 0);
				yield return null;
				if (list.Count > 0)
				{
					_badWords.Add(new BadWords(src.name, list));
				}
				else
				{
					Debug.LogWarning("Resource: '" + src + "' does not contain any active bad words!");
				}
			}
			else
			{
				Debug.LogWarning("Resource field 'Source' is null or empty!" + Environment.NewLine + "Please add a valid resource.");
			}
			coRoutines.Remove(uid);
			// Only the coroutine that empties the list runs Init, and each coroutine yields once
			// before reaching this check.
			if (_loading && coRoutines.Count == 0)
			{
				_loading = false;
				Init();
			}
		}

		protected override void Init()
		{
			ExactBadWordsRegex.Clear();
			foreach (var badWords in _badWords)
			{
				try
				{
					// Lists that share an asset name keep only the first regex.
					if (!ExactBadWordsRegex.ContainsKey(badWords.currentId))
					{
						// Joins the list into one alternation, so ["cat","dog"] becomes
						// (?<![\w\d])(cat|dog)s?(?![\w\d]); entries go in as raw pattern text.
						ExactBadWordsRegex.Add(badWords.currentId,
							new Regex(exactRegexStart + "(" + string.Join("|", badWords.BadWordList.ToArray()) + ")" + exactRegexEnd,
								RegexOption1 | RegexOption2));
					}
				}
				catch (Exception ex)
				{
					Debug.LogError("Could not generate exact regex for source '" + badWords.currentId + "': " + ex);
				}
			}
			_isReady = true;
		}

		public static bool HasBadWord(string text)
		{
			bool result = false;
			// Returns false for empty text, or before Load has created the filter.
			if (!string.IsNullOrEmpty(text) && filter != null)
			{
				result = filter.HasBadWord(text);
			}
			return result;
		}

		public void LoadAllTextAsset()
		{
			foreach (LanguageCode languageCode in Language.languageFilter)
			{
				TextAsset textAsset = MonoSingleton<AssetBundlesLoader>.Instance.GetSettingsAsset<TextAsset>("settings_text", "BadWords", languageCode.ToString(), "txt");
				if (textAsset)
				{
					badWordLists.Add(textAsset);
				}
			}
		}
	}
	public static class BaseHelper
	{
		/// <summary>
		/// Converts a string into a list of sub-strings by splitting it into lines.<br/>
		/// Handles all kinds of lineendings, inlcuding <b>CRLF</b> (Windows), <b>LF</b> (Unix) and <b>CR</b> (Mac).
		/// </summary>
		/// <param name="text">The string to split into lines.</param>
		/// <param name="ignoreCommentedLines">Whether or not to ignore commented lines inside the given text.</param>
		public static List<string> SplitStringToLines(string text, bool ignoreCommentedLines = true, int skipHeaderLines = 0, int skipFooterLines = 0)
		{
			// Splits on CRLF, CR or LF and drops empty lines, the first skipHeaderLines lines and
			// the last skipFooterLines lines. It can also drop lines starting with #. For example,
			// "a\r\n#c\n\nb" with the defaults yields ["a","b"].
			var splittedResult = new List<string>(100);
			if (String.IsNullOrEmpty(text))
			{
				Debug.LogWarning(("Parameter 'text' is null or empty!" + Environment.NewLine +
				                             "=> 'SplitStringToLines()' will return an empty string list."));
				return splittedResult;
			}

			var lines = lineEndingsRegex.Split(text);
			for (var index = 0; index < lines.Length; index++)
			{
				// index + 1 <= skipHeaderLines skips indexes 0 to skipHeaderLines - 1; the footer
				// test skips the last skipFooterLines entries.
				if (index + 1 <= skipHeaderLines || index >= lines.Length - skipFooterLines ||
				    String.IsNullOrEmpty(lines[index])) continue;

				if (ignoreCommentedLines)
				{
					if (!lines[index].StartsWith("#")) splittedResult.Add(lines[index]);
				}
				else
				{
					splittedResult.Add(lines[index]);
				}
			}

			return splittedResult;
		}
		public static readonly Regex lineEndingsRegex = new Regex("\\r\\n|\\r|\\n");
		/// <summary>
		/// Copies only entries whose keys are absent from source, so existing keys keep their
		/// values. A null collection throws.
		/// </summary>
		public static void CTAddRange<K, V>(this IDictionary<K, V> source, IDictionary<K, V> collection)
		{
			if (collection == null)
			{
				throw new ArgumentNullException("collection");
			}
			foreach (KeyValuePair<K, V> current in collection)
			{
				if (!source.ContainsKey(current.Key))
				{
					source.Add(current.Key, current.Value);
				}
			}
		}
		
	}
	[Serializable]
	public class BadWords
	{
		public string currentId;
		public List<string> BadWordList = new List<string> ();
		/// <summary>
		/// Keeps the text before the first '#' in each line, so "word # note" becomes "word " with
		/// its trailing space, and that space becomes part of the pattern.
		/// </summary>
		public BadWords(string id, List<string> badWordList)
		{
			this.currentId = id;
			foreach (var current in badWordList)
			{
				BadWordList.Add (current.Split (new char[]
				{
					'#'
				}) [0]);
			}
		}
		
	}
}
