/*
 * WPF validation rule that rejects the bound string when Setting.regexNotForFilename finds a
 * match, and reports the disallowed file name characters.
 */
using System.Globalization;
using System.Windows.Controls;

namespace MCenterPListSave {
    public class PathValidationRule : ValidationRule {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo) {
            if (Setting.regexNotForFilename.IsMatch((string)value)) {
                return new ValidationResult(false, "<>:\"/\\|?*などの不可文字が使われています");
            }

            return new ValidationResult(true, null);
        }
    }
}
