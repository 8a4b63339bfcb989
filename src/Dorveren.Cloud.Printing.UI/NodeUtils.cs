/*
 * Builds and strips the status suffix that tree nodes show after a print destination's name.
 * GetDisplayName appends a space and the localized enabled or disabled text, and GetBareName
 * removes that text again. Both checks in GetBareName test the original string, so at most one
 * suffix is removed, and the enabled check wins if both match.
 */
namespace Dorveren.Cloud.Printing.UI {

    internal class NodeUtils {

        public static string GetDisplayName(string name, bool isEnabled) {
            if (isEnabled) {
                return name + " " + Properties.Resources.Node_Enabled;
            }
            return name + " " + Properties.Resources.Node_Disabled;
        }

        public static string GetBareName(string displayName) {
            string bareName = displayName;
            if (displayName.EndsWith(Properties.Resources.Node_Disabled)) {
                int statusLength = Properties.Resources.Node_Disabled.Length;
                // TrimEnd with an empty array removes trailing white space, which drops the
                // separating space GetDisplayName added, so "p" + " " + Node_Disabled comes back
                // as "p".
                bareName = displayName.Substring(0, displayName.Length - statusLength).TrimEnd(new char[] {});
            }
            if (displayName.EndsWith(Properties.Resources.Node_Enabled)) {
                int statusLength = Properties.Resources.Node_Enabled.Length;
                bareName = displayName.Substring(0, displayName.Length - statusLength).TrimEnd(new char[] {});
            }
            return bareName;
        }
    }
}
