using System.ComponentModel.DataAnnotations;
using System.Text.RegularExpressions;

namespace RalraLor.Model
{
    /// <summary>
    /// E-mail format rule behind ValidationRuleCollection.EMail. A missing value passes, so an
    /// empty field is reported by the Required rule alone; any other value must be a string of
    /// the form local@domain.
    /// </summary>
    internal class ValidEmail : ValidationAttribute
    {
        // Local part: one or two characters, or alphanumeric first and then '-', '_' or '.'.
        // Domain: alphanumeric first, dotted parts optional.
        private static readonly Regex EmailRegex = new Regex(@"^([a-zA-Z0-9][a-zA-Z0-9_]?|[a-zA-Z0-9][a-zA-Z0-9\-_\.]*[a-zA-Z0-9\-_\.])@[a-zA-Z0-9][a-zA-Z0-9\-_]*(\.[a-zA-Z0-9\-_]+)*$");

        public override bool IsValid(object value)
        {
            if (value == null)
            {
                return true;
            }

            string email = value as string;
            return email != null && EmailRegex.IsMatch(email);
        }
    }
}
