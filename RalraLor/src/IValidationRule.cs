/*
 * Declares a rule that checks one value and supplies an error message.
 */
namespace RalraLor
{
    namespace Model
    {

        internal interface IValidationRule
        {
            string ErrorMessage { get; }
            bool IsValid(object value);
        }

    }
}
