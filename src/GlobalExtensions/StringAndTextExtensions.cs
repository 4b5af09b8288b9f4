/*
 * Holds string helpers and shortcuts for Charset text objects, which are built from child
 * character sprites.
 */
using UnityEngine;

namespace GlobalExtensions
{
    public static class StringAndTextExtensions
    {
        /// <summary>
        /// Only the first character changes, so "abc" becomes "Abc". Null or empty strings come
        /// back as they are.
        /// </summary>
        public static string FirstCharToUpper(this string s)
        {
            if (string.IsNullOrEmpty(s))
                return s;
            return char.ToUpperInvariant(s[0]) + s.Substring(1);
        }

        /// <summary>
        /// As an extension method it can be called on a null reference without throwing.
        /// </summary>
        public static bool IsNullOrEmpty(this string s)
        {
            return string.IsNullOrEmpty(s);
        }

        // Sets the order of every character sprite of a Charset text object.
        public static void SortingOrder(this GameObject text, int order)
        {
            foreach (SpriteRenderer r in text.GetComponentsInChildren<SpriteRenderer>())
                r.sortingOrder = order;
        }

        /// <summary>
        /// Passes the call through to Charset, so it can be written as a call on the text object.
        /// </summary>
        public static void AnimateAlpha(this GameObject text, float alpha, float duration)
        {
            Charset.AnimateAlpha(text, alpha, duration);
        }

        public static void ColourCharSetSprite(this GameObject text, Color c)
        {
            Charset.ColourCharSetSprite(text, c);
        }
    }
}
