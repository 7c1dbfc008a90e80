/*
 * Corrects names so they fit the character, prefix and length rules applied here, returning the
 * corrected name together with a list of every problem found. A single lazily created instance
 * holds the lookup tables; Validate and ValidateWithoutAssertion both create it on first use and
 * run the same check. ValidateName scans characters first, then fixes prefixes, then handles empty
 * and overlong results, and that order decides the outcome.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace HyperCasual.Analytics
{
    public class Validation
    {
        public string validName;

        public bool HasError => errors.Count > 0;

        public override string ToString()
        {
            return string.Join("\n", errors.ToArray());
        }

        public List<string> errors = new List<string>();
    }

    public class EventKeyValidator
    {
        // https://firebase.google.com/docs/reference/kotlin/com/google/firebase/analytics/FirebaseAnalytics.Event
        private readonly char[] replaceToUnderScore = new[] {'.', '-', '+', ' '};
        private readonly string[] prohibitedPrefixes = new[] {"firebase_", "google_", "ga_", "unity_"};
        private const int MaxLength = 40;
        private static EventKeyValidator instance;

        private readonly HashSet<char> validChars = new HashSet<char>();

        private EventKeyValidator()
        {
            // Only ASCII letters, digits and underscore are kept; other characters, including
            // accented letters, are dropped unless listed in replaceToUnderScore.
            for (int i = 0; i < 26; i++)
            {
                validChars.Add((char) ('a' + i));
                validChars.Add((char) ('A' + i));
            }

            foreach (var c in "1234567890_")
                validChars.Add(c);
        }

        public static Validation Validate(string name)
        {
            if (instance == null)
                instance = new EventKeyValidator();
            return instance.ValidateName(name);
        }

        public static Validation ValidateWithoutAssertion(string name)
        {
            if (instance == null)
                instance = new EventKeyValidator();
            return instance.ValidateName(name);
        }

        private Validation ValidateName(string name)
        {
            // Stays null while every character so far is valid, so an already valid name is
            // returned unchanged without copying.
            StringBuilder builder = null;

            var v = new Validation();
            for (var i = 0; i < name.Length; i++)
            {
                // e.g. "level.start!" becomes level_start with two errors: the dot is replaced and
                // the exclamation mark removed.
                if (replaceToUnderScore.Contains(name[i]))
                {
                    //replace to underscore
                    if (builder == null)
                        builder = new StringBuilder(name.Substring(0, i));
                    builder.Append('_');
                    v.errors.Add("Wrong char:" + name[i]);
                }
                else if (!validChars.Contains(name[i]))
                {
                    //remove
                    if (builder == null)
                        builder = new StringBuilder(name.Substring(0, i));
                    v.errors.Add("Wrong char:" + name[i]);
                }
                else
                {
                    builder?.Append(name[i]);
                }
            }

            if (builder != null)
                v.validName = builder.ToString();
            else
                v.validName = name;

            foreach (var prefix in prohibitedPrefixes)
            {
                // Runs on the corrected name, so ga.x becomes ga_x and then Xga_x; the check is
                // case-sensitive.
                if (v.validName.StartsWith(prefix))
                {
                    v.validName = "X" + v.validName;
                    v.errors.Add("Invalid prefix:" + prefix);
                }
            }

            // Checked after prefixing, so the added X counts toward MaxLength; a name of only
            // removed characters, such as "!!", becomes Invalid.
            if (v.validName.Length == 0)
            {
                v.validName = "Invalid";
                v.errors.Add("Name is empty");
            }
            else if (v.validName.Length > MaxLength)
            {
                // e.g. a 45-character name keeps its first 40 characters.
                v.validName = v.validName.Substring(0, MaxLength);
                v.errors.Add("Name is too long");
            }

            return v;
        }
    }
}
