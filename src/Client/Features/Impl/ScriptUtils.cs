using System.Collections.Generic;
using System.Text;

namespace EvteNex.ClientInterface.Client.Features.Impl
{
  /// <summary>
  /// Constants and utilities for scripts.
  ///
  /// @since 5.2
  /// </summary>
  internal static class ScriptUtils
  {
    /// <summary>Space character.</summary>
    private const char Space = ' ';

    /// <summary>Backslash character.</summary>
    private const char Backslash = '\\';

    /// <summary>Single quote character.</summary>
    private const char SingleQuote = '\'';

    /// <summary>
    /// Quote and escape the given string,
    /// escaping any embedded quote and escape characters
    /// as appropriate.
    /// </summary>
    /// <param name="s">The <see cref="string">string</see> to escape.</param>
    /// <returns>
    /// The quoted <see cref="string">string</see>.
    /// </returns>
    /// <exception cref="System.ArgumentNullException">If
    /// the given <see cref="string">string</see> is <c>null</c>.</exception>
    public static string QuoteAndEscape(string s)
    {
      // Capacity is a hint of 10% over the input length, e.g. length 20 gives 22. The builder
      // grows if escapes need more.
      var sb = new StringBuilder((int)(s.Length * 1.1)); // string + quotes + some escape characters

      sb.Append(SingleQuote);

      // Check to see whether we actually need to escape anything.
      if (s.IndexOf(SingleQuote) < 0 && s.IndexOf(Backslash) < 0)
      {
        sb.Append(s); // No need to build escaped copy.
      }
      else
      {
        char[] c = s.ToCharArray();

        for (int i = 0; i < c.Length; i++)
        {
          char ch = c[i];

          if (ch == SingleQuote || ch == Backslash)
          {
            // Each quote and each backslash gets a backslash in front. For example, it's becomes
            // 'it\'s' and a\b becomes 'a\\b'.
            sb.Append(Backslash);
          }

          // We want the backslashes to occur immediately before a
          // single quote or another backslash.
          sb.Append(ch);
        }
      }

      // The closing quote is always added, so an empty input gives ''.
      sb.Append(SingleQuote);

      return sb.ToString();
    }

    /// <summary>
    /// Transforms the given <see cref="System.Collections.Generic.ICollection{T}">ICollection{T}</see>
    /// of <see cref="string">strings</see>
    /// representing the roles of a user into a
    /// quoted and escaped string representation ready for use in
    /// a script.
    /// </summary>
    /// <param name="roles">The <see cref="System.Collections.Generic.ICollection{T}">ICollection{T}</see>
    /// of roles to process.</param>
    /// <returns>A <see cref="string">string</see> containing
    /// the input roles.</returns>
    /// <exception cref="System.ArgumentNullException">If
    /// the given <see cref="System.Collections.Generic.ICollection{T}">ICollection{T}</see>
    /// is <c>null</c>.</exception>
    public static string RolesToString(ICollection<string> roles)
    {
      // Bit over-optimistic maybe, but should be big enough in most cases.
      var sb = new StringBuilder(roles.Count * 20);

      // Roles are quoted, escaped and separated by single spaces. For example, a and b's give ['a'
      // 'b\'s'], and an empty collection gives [].
      sb.Append('[');

      bool first = true;

      foreach (string role in roles)
      {
        if (first)
        {
          first = false;
        }
        else
        {
          // The space goes only between items, so there is never a leading or trailing space.
          sb.Append(Space);
        }

        sb.Append(QuoteAndEscape(role));
      }

      sb.Append(']');

      return sb.ToString();
    }

    /// <summary>
    /// Transforms the given <see cref="System.Collections.Generic.ICollection{T}">ICollection{T}</see>
    /// of <see cref="string">strings</see>
    /// representing the permissions of a user into a
    /// quoted string representation ready for use in
    /// a script. Permissions are in the form {@code path|permission}
    /// where {@code path} is quoted but {@code permission} is not.
    /// </summary>
    /// <param name="permissions">The <see cref="System.Collections.Generic.ICollection{T}">ICollection{T}</see>
    /// of permissions to process.</param>
    /// <returns>A <see cref="string">string</see> containing
    /// the input permissions.</returns>
    /// <exception cref="System.ArgumentNullException">If
    /// the given <see cref="System.Collections.Generic.ICollection{T}">ICollection{T}</see>
    /// is <c>null</c>.</exception>
    public static string PermissionsToString<T>(ICollection<T> permissions)
    {
      // The capacity of 10 characters per item is only a starting size.
      var sb = new StringBuilder(permissions.Count * 10);

      sb.Append('[');

      bool first = true;

      foreach (var permission in permissions)
      {
        if (first)
        {
          first = false;
        }
        else
        {
          sb.Append(Space);
        }

        // We deliberately don't quote the permission.
        sb.Append(permission.ToString());
      }

      sb.Append(']');

      return sb.ToString();
    }
  }
}
