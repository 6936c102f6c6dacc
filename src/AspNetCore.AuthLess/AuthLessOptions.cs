/*
 * Options for the AuthLess scheme: an optional trust code, which must be printable ASCII, and the
 * events object typed as AuthLessEvents.
 */
using AspNetCore.AuthLess.Events;
using Microsoft.AspNetCore.Authentication;
using System.Security.Claims;
using System.Text.Encodings.Web;

namespace AspNetCore.AuthLess
{
    public class AuthLessOptions : AuthenticationSchemeOptions
    {
        private string _trustCode;
        //信任码，此字段将会与X-Less请求头的值比对，不等则认为非法请求，拒绝请求。为空则不比对
        public string TrustCode {
            get => _trustCode; 
            set
            {
                // Null or empty clears the trust code, which turns off the X-Less check in the
                // handler.
                if (!string.IsNullOrEmpty(value) && !IsAscii(value))
                {
                    throw new System.ArgumentException($"{nameof(TrustCode)} must be US ASCII");
                }
                _trustCode = value;
            }
        }

        /// <summary>
        /// Accepts only characters from space (32) through 126; tabs, control characters and
        /// non-ASCII are rejected, so "abcé" fails on é (233).
        /// </summary>
        private static bool IsAscii(string input)
        {
            foreach (char c in input)
            {
                if (c < ' ' || c >= 127)
                {
                    return false;
                }
            }
            return true;
        }

        public new AuthLessEvents Events
        {
            get { return (AuthLessEvents)base.Events; }
            set { base.Events = value; }
        }
    }
}
