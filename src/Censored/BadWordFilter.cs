namespace Censored
{
    /// <summary>
    /// Checks a text against the bad-word expressions the controller built, one per word list;
    /// a text with a match in any list has a bad word.
    /// </summary>
    public class BadWordFilter
    {
        private readonly BadWordController _controller;

        public BadWordFilter(BadWordController controller)
        {
            _controller = controller;
        }

        public bool HasBadWord(string text)
        {
            foreach (System.Text.RegularExpressions.Regex regex in _controller.ExactBadWordsRegex.Values)
            {
                if (regex.IsMatch(text))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
