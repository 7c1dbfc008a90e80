/*
 * Static lookup that reports whether the device's region code, taken from PreciseLocale.GetRegion,
 * is in a fixed set of two-letter codes. The set is built once in the static constructor and never
 * changed afterwards. ConsentManager calls this outside debug builds and caches the answer, so it
 * normally runs once per saved consent record.
 */
namespace HyperCasual.Consent {
    public static class SensitiveResion {
        /// <summary>
        /// A HashSet gives constant-time lookups, and its default string comparer is ordinal and
        /// case-sensitive, so only exact uppercase matches such as FR count.
        /// </summary>
        static readonly System.Collections.Generic.HashSet<string> SensitiveRegions;

        /// <summary>
        /// The runtime runs a static constructor once, before the class is first used, so the set
        /// is complete before IsInSensitiveRegion reads it.
        /// </summary>
        static SensitiveResion () {
            SensitiveRegions = new System.Collections.Generic.HashSet<string> ();
            // Every code is stored in uppercase; a region reported in lowercase would not match
            // any entry.
            SensitiveRegions.Add ("AT");
            SensitiveRegions.Add ("BE");
            SensitiveRegions.Add ("BG");
            SensitiveRegions.Add ("HR");
            SensitiveRegions.Add ("CY");
            SensitiveRegions.Add ("CZ");
            SensitiveRegions.Add ("DK");
            SensitiveRegions.Add ("EE");
            SensitiveRegions.Add ("FI");
            SensitiveRegions.Add ("FR");
            SensitiveRegions.Add ("DE");
            SensitiveRegions.Add ("GR");
            SensitiveRegions.Add ("HU");
            SensitiveRegions.Add ("IE");
            SensitiveRegions.Add ("IT");
            SensitiveRegions.Add ("LV");
            SensitiveRegions.Add ("LT");
            SensitiveRegions.Add ("LU");
            SensitiveRegions.Add ("MT");
            SensitiveRegions.Add ("NL");
            SensitiveRegions.Add ("PL");
            SensitiveRegions.Add ("PT");
            SensitiveRegions.Add ("RO");
            SensitiveRegions.Add ("SK");
            SensitiveRegions.Add ("SI");
            SensitiveRegions.Add ("ES");
            SensitiveRegions.Add ("SE");
            SensitiveRegions.Add ("GB");
            SensitiveRegions.Add ("GF");
            SensitiveRegions.Add ("GP");
            SensitiveRegions.Add ("MQ");
            SensitiveRegions.Add ("ME");
            SensitiveRegions.Add ("YT");
            SensitiveRegions.Add ("RE");
            SensitiveRegions.Add ("MF");
            SensitiveRegions.Add ("GI");
            SensitiveRegions.Add ("AX");
            SensitiveRegions.Add ("PM");
            SensitiveRegions.Add ("GL");
            SensitiveRegions.Add ("BL");
            SensitiveRegions.Add ("SX");
            SensitiveRegions.Add ("AW");
            SensitiveRegions.Add ("CW");
            SensitiveRegions.Add ("WF");
            SensitiveRegions.Add ("PF");
            SensitiveRegions.Add ("NC");
            SensitiveRegions.Add ("TF");
            SensitiveRegions.Add ("AI");
            SensitiveRegions.Add ("BM");
            SensitiveRegions.Add ("IO");
            SensitiveRegions.Add ("VG");
            SensitiveRegions.Add ("KY");
            SensitiveRegions.Add ("FK");
            SensitiveRegions.Add ("MS");
            SensitiveRegions.Add ("PN");
            SensitiveRegions.Add ("SH");
            SensitiveRegions.Add ("GS");
            SensitiveRegions.Add ("TC");
            SensitiveRegions.Add ("AD");
            SensitiveRegions.Add ("LI");
            SensitiveRegions.Add ("MC");
            SensitiveRegions.Add ("SM");
            SensitiveRegions.Add ("VA");
            SensitiveRegions.Add ("JE");
            SensitiveRegions.Add ("GG");
            SensitiveRegions.Add ("GI");
            SensitiveRegions.Add ("NO");
            SensitiveRegions.Add ("IS");
            SensitiveRegions.Add ("CH");
        }

        /// <summary>
        /// Returns true only when the exact code is present; for example, DE gives true and US
        /// gives false, and a null code gives false because HashSet.Contains accepts null without
        /// throwing.
        /// </summary>
        public static bool IsInSensitiveRegion () {
            string regionCode = PreciseLocale.GetRegion ();
            return SensitiveRegions.Contains (regionCode);
        }
    }
}
