/*
 * Platform stubs for browser utilities: RectMask2DWeb is an empty component, AppFocus does
 * nothing, and the browser and user-agent queries throw NotSupportedException. GetAppRequestIds
 * reads request ids from the app's query string.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System;


    public class RectMask2DWeb:MonoBehaviour{

    }

    public static class WebGLUtils
    {
        public static void AppFocus()
        {
        }

        public static string GetBrowserVersion()
        {
            throw new NotSupportedException( "Not supported on this platform" );
        }

        public static string GetOperatingSystem()
        {
            throw new NotSupportedException( "Not supported on this platform" );
        }

        public static string GetUserAgentString()
        {
            throw new NotSupportedException( "Not supported on this platform" );
        }

        private static Regex _requestIdRegex = new Regex(@"&request_ids=([\d,]+)");
        
        
        public static string[] GetAppRequestIds()
        {
            string qs = AppUtils.GetQueryString();

            // The string is unescaped twice, so a double-encoded "%2526" becomes "%26" and then
            // "&".
            qs = WWW.UnEscapeURL( qs );
            qs = WWW.UnEscapeURL( qs );

            Debug.Log(qs);

            Match requestId_match = _requestIdRegex.Match( qs );

            // Ids are matched only after an "&", so "&request_ids=12,34" gives "12" and "34"; when
            // nothing matches, the result is null rather than an empty array.
            if (requestId_match.Success)
            {
                string requestIds = requestId_match.Groups[1].Value;

                return requestIds.Split( ',' );
            }
            
            return null;
        }
    }
