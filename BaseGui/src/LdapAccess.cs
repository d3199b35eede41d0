using System;
using System.DirectoryServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace BaseGui
{
    /// <summary>
    /// This class provides methods for testing whether the current user, or an alternate user, has an LDAP user
    /// record granting a requested access level.
    /// </summary>
    public class LdapAccess
    {
        /// <summary>
        /// This routine permits the current user to authenticate himself/herself to the indicated access level.  For the
        /// production levels, an alternate user name and password may be entered if the current user lacks the access.
        /// </summary>
        /// <returns>True if the user succeeds in authenticating as having the required level of access.</returns>
        public bool Authorized(Level level)
        {
            // Attempt initial access based on current user name
            if (HasAccess(level, null, null))
                return true;
            // Only the production levels fall back to an alternate user name and password
            if (level <= Level.NaSolrovio)
                return false;
            // This is GS-C200 access - if access by current user fails, check alternate user name and password, if specified.
            if (level == Level.ProductionEngineer && HasAccess(Level.ProductionManager, null, null))
                return true;
            // Only reached for ProductionEngineer and ProductionManager, after the current user
            // failed; the prompt supplies an alternate account for a second lookup.
            UserAuthorizationForm authenticator = new UserAuthorizationForm();
            if (authenticator.ShowDialog() != DialogResult.OK)
                return false;
            // The entered account is used both to bind to the directory and as the sAMAccountName
            // searched for, so a wrong password fails the bind and yields false.
            if (HasAccess(level, authenticator.id, authenticator.pw))
                return true;
            // As with the current user, a ProductionManager record also satisfies a
            // ProductionEngineer request.
            if (level == Level.ProductionEngineer && HasAccess(Level.ProductionManager, authenticator.id, authenticator.pw))
                return true;
            MessageBox.Show("Invalid GroupAD_account name specified.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return false;
        }

        /// <summary>
        /// This is the main access authentication routine.  This routine connects to the directory, searches for
        /// the named account or if unspecified, the current user, and reports whether a matching record was found.
        /// </summary>
        /// <remarks>
        /// The lookup is filtered to the records matching sAMAccountName where the value is the named account or
        /// else the current user's username.  For the ProductionEngineer and ProductionManager levels the record
        /// must also match the required dial-in permission.
        /// </remarks>
        private bool HasAccess(Level access, string name, string pw)
        {
            // Any needs no directory lookup and succeeds even with no network.
            if (access == Level.Any)
            {
                return true;
            }
            // For T2000 and AE134 software, these are the two tests for this request
            if (access == Level.AnySolrovio)
            {
                // AnySolrovio is satisfied by a record in either domain; the EU domain is tried
                // first and the NA domain only if that fails.
                if (HasAccess(Level.EuSolrovio, name, pw))
                    return true;
                return HasAccess(Level.NaSolrovio, name, pw);
            }
            // If this code is determined that the user has the requisite access rights,
            // the code returns true, otherwise it returns false.
            DirectoryEntry entry;
            SearchResult result;
            try
            {
                string domain;
                // Set the domain
                if (access == Level.EuSolrovio)
                    domain = @"directory.example/Corp/EH";
                else
                    domain = @"directory.example/Corp/PC/UM";
                // Create a DirectoryEntry item for the Directory Services, allowing override
                // username and password if non-null.
                if (name == null)
                    entry = new DirectoryEntry(domain);
                else
                    entry = new DirectoryEntry(domain, name, pw);
                // Create a DirectorySearcher for the directory searching service.  The lookup method
                // is set to search the entire tree for records whose account matches either the
                // current user's account or, if not null, the name.
                DirectorySearcher Search = new DirectorySearcher(entry);
                Search.SearchScope = SearchScope.Subtree;
                // Only the two production levels set a filter; for EuSolrovio and NaSolrovio the
                // searcher keeps its default filter, so any object found under the domain counts
                // as access.
                switch (access)
                {
                    case Level.ProductionEngineer:
                        // The account name is escaped so characters like '*' or ')' in it cannot
                        // widen or break the filter.
                        Search.Filter = "(&(sAMAccountName=" + EscapeFilterValue((name == null) ? Environment.UserName : name) +
                            ")(msNPAllowDialin=TRUE))";
                        break;
                    case Level.ProductionManager:
                        // ProductionManager requires that msNPAllowDialin is not TRUE, the
                        // opposite of ProductionEngineer, so one account matches exactly one of
                        // the two levels.
                        Search.Filter = "(&(sAMAccountName=" + EscapeFilterValue((name == null) ? Environment.UserName : name) +
                            ")(!(msNPAllowDialin=TRUE)))";
                        break;
                }

                // FindOne returns null when nothing matches, which is reported as no access.
                result = Search.FindOne();
            }
            catch (COMException)
            {
                // Bind failures, bad credentials and an unreachable directory all surface as
                // exceptions here and are treated as no access rather than as errors.
                result = null;
            }
            catch (InvalidOperationException)
            {
                result = null;
            }
            catch (NotSupportedException)
            {
                result = null;
            }
            catch (UriFormatException)
            {
                // Mono reports a path without the LDAP:// prefix this way (Windows: COMException).
                result = null;
            }
            return (result != null);
        }

        // Escapes the characters that have a special meaning in an LDAP search filter.
        private static string EscapeFilterValue(string value)
        {
            // Each special character becomes a backslash and two hex digits, e.g. "a*b" becomes
            // "a\2ab"; other characters pass through unchanged.
            StringBuilder escaped = new StringBuilder();
            foreach (char ch in value)
            {
                switch (ch)
                {
                    case '\\': escaped.Append(@"\5c"); break;
                    case '*': escaped.Append(@"\2a"); break;
                    case '(': escaped.Append(@"\28"); break;
                    case ')': escaped.Append(@"\29"); break;
                    case '\0': escaped.Append(@"\00"); break;
                    default: escaped.Append(ch); break;
                }
            }
            return escaped.ToString();
        }

        public enum Level
        {
            Any,
            AnySolrovio,
            EuSolrovio,
            NaSolrovio,
            ProductionEngineer,
            ProductionManager,
        }
    }
}
