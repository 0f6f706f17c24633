/*
 * Text helpers for localized timers, dialogue placeholders and number-comparison rules. Timer
 * texts use Language formats from the Common table. %key% tokens are filled from GameController
 * user input. Rules such as ">= 3" are parsed by NumberCompare, which ComplexNumberCompare applies
 * to comma-separated lists.
 */
using System;
using System.Text.RegularExpressions;
using Assets.Scripts.Core;

public static class TextUtils
{
    private static readonly Regex _dialogueRegex = new Regex( @"%(\w+)%" );
    private static readonly Regex _numberRegex = new Regex( @"^\>{0,1}\<{0,1}\!{0,1}\={0,2}?\s[0-9]+$" );
    
    /// <summary>
    /// Shows the largest unit that reaches one, plus the next smaller unit: 90061 gives 1 day 1
    /// hour, 3700 gives 1 hour 1 minute, and 75 gives 1 minute 15 seconds.
    /// </summary>
    public static string SecondsToText(int seconds)
    {
        System.TimeSpan span = new TimeSpan(0, 0, seconds);

        if ( span.TotalDays >= 1 )
        {
            return string.Format( Language.Get( "TimerFormat.Days", "Common" ), span.Days, span.Hours );
        }

        if ( span.TotalHours >= 1 )
        {
            return string.Format( Language.Get( "TimerFormat.Hours", "Common" ), span.Hours, span.Minutes );
        }

        if ( span.Minutes >= 1 )
        {
            return string.Format( Language.Get( "TimerFormat.Minutes", "Common" ), span.Minutes, span.Seconds );
        }

        return string.Format( Language.Get( "TimerFormat.Seconds", "Common" ), span.Seconds );
    }

    /// <summary>
    /// A span under a day gives the "today" text; otherwise whole days fill the LastVisit format,
    /// so 200000 seconds gives 2.
    /// </summary>
    public static string SecondsToText(int seconds, bool onlyDay)
    {
        System.TimeSpan span = new TimeSpan(0, 0, seconds);

        if (span.Days < 1)
        {
            return string.Format( Language.Get( "Time.LastVisitToday", "Common" ) );
        }
        else
        {
            return string.Format( Language.Get( "Time.LastVisit", "Common" ), span.Days );
        }
    }
    
    public static string ReplaceDialogueTextByUserInput(string dialogue)
    {
        return _dialogueRegex.Replace( dialogue, EvaluateUserInput );
    }

    private static string EvaluateUserInput(Match match) {

        string key = match.Groups[1].Value;
        string input = GameController.Instance.GetUserInput(key);

        // Empty or missing input leaves the bare key, so "Hi %hero%" becomes "Hi hero".
        return string.IsNullOrEmpty( input ) ? key : input;
    }
    
    public static bool ComplexNumberCompare(this string input, int toCompare)
    {
        // All parts must pass, and parts are not trimmed: with 5, "> 2,< 10" is true but "> 2, <
        // 10" fails.
        bool success = true;
        if (input.Contains(","))
        {
            foreach (string part in input.Split(','))
            {
                success &= NumberCompare( part, toCompare );
            }
        }
        else
        {
            success = NumberCompare( input, toCompare );
        }
        return success;
    }

    public static bool NumberCompare( this string input, int toCompare)
    {
        bool success = false;
        if (string.IsNullOrEmpty( input ))
        {
            return success;
        }

        // The pattern takes optional >, <, ! and up to two =, then one whitespace character and
        // unsigned digits, so negative numbers never match. Operators outside the switch, such as
        // "=" or none at all, leave the result false.
        if (!_numberRegex.IsMatch( input ))
        {
            return success;
        }

        string[] arr = input.Split( ' ' );
        string desig = arr[0];
        // Values beyond the Int32 range fail to parse and also give false.
        var success_Parse = Int32.TryParse( arr[1], out var A );
        if (success_Parse)
            switch (desig)
            {
                case ">":
                    success = toCompare > A;
                    break;
                case "<" :
                    success = toCompare < A;
                    break;
                case "==" :
                    success = toCompare == A;
                    break;
                case "!=" :
                    success = !(toCompare == A);
                    break;
                case "<=":
                    success = toCompare <= A;
                    break;
                case ">=":
                    success = toCompare >= A;
                    break;
            }

        return success;
    }
}
