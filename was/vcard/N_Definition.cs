using System;

namespace was.vcard
{
    /// <summary>
    /// Normal structure for the Name Property.
    /// </summary>
    public struct N_Definition
    {
        /// <summary>
        /// A default instance holds null in every field, so two defaults compare equal.
        /// </summary>
        public string FamilyName;
        public string GivenName;
        public string AdditionalNames;
        public string HonorificPrefixes;
        public string HonorificSuffixes;
        #region Equalizing
        /// <summary>
        /// Compares to N_Definitions for equality (FamilyName and GivenName only)
        /// </summary>
        /// <param name="a">N_Definition</param>
        /// <param name="b">N_Definition</param>
        /// <returns>true if a==b</returns>
        public static bool operator ==(N_Definition a, N_Definition b)
        {
            // Ordinal, case-sensitive comparison of the two name parts; a null part equals only
            // another null, not an empty string. Prefixes, suffixes and additional names are
            // ignored.
            if(a.FamilyName != b.FamilyName || a.GivenName != b.GivenName) return false;
            return true;
        }
        /// <summary>
        /// Compares to N_Definitions for difference (FamilyName and GivenName only)
        /// </summary>
        /// <param name="a">N_Definition</param>
        /// <param name="b">N_Definition</param>
        /// <returns>true if a != b</returns>
        public static bool operator !=(N_Definition a, N_Definition b)
        {
            // Exact negation of ==, so the two operators always give opposite results for the same
            // pair.
            if(a.FamilyName == b.FamilyName && a.GivenName == b.GivenName) return false;
            return true;
        }
        /// <summary>
        /// Equals and the hash agree with ==: only FamilyName and GivenName count.
        /// </summary>
        public override int GetHashCode()
        {            
            return (FamilyName + "\0" + GivenName).GetHashCode();
        }
        public override bool Equals(object obj)
        {
            return obj is N_Definition && this == (N_Definition)obj;
        }
        #endregion
    }
}
