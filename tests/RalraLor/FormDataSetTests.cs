/*
 * Tests per-field form validation: rules are attached through each field's ValidationRules chain,
 * setting Data or IsDirty reruns them, and the form collects the fields' messages in Errors.
 */
using RalraLor.Model;
using Xunit;

namespace Tests.CalveVio
{
    public class FormDataSetTests
    {
        [Fact]
        public void EMailFieldIsRevalidatedOnEveryChange()
        {
            var form = new FormDataSet();
            form["UserName"].ValidationRules.Required("enter an e-mail").EMail("enter an e-mail");
            // The error appears before any Data is set, so the rules are checked as soon as they
            // are added.
            Assert.Equal(new[] { "enter an e-mail" }, form.Errors);

            form["UserName"].Data = "user@";
            Assert.True(form.HasErrors);

            form["UserName"].Data = "user.name@mail.example.com";
            Assert.True(form.NoErrors);
            Assert.Equal("", form["UserName"].Errors.First);
        }

        [Fact]
        public void RegisterRulesCheckPasswordLengthConfirmationAndTerms()
        {
            var form = new FormDataSet();
            form["Password"].ValidationRules.Required("password").StringLength(8, 25, "8 to 25");
            form["ComfirmPassword"].ValidationRules.Match(() => form["Password"].Data, "no match");
            form["IsAgreeTerms"].ValidationRules.Required("terms").True("terms");

            form["Password"].Data = "short";
            form["ComfirmPassword"].Data = "short";
            form["IsAgreeTerms"].Data = false;
            // "short" has 5 characters, below the minimum of 8. The confirmation equals it, so
            // there is no "no match" error yet.
            Assert.Equal(new[] { "8 to 25", "terms" }, form.Errors);

            // The confirmation is compared with the password as it is now.
            form["Password"].Data = "longenough";
            // Setting IsDirty reruns the confirmation's Match rule against the new password
            // "longenough", which it no longer equals.
            form["ComfirmPassword"].IsDirty = true;
            form["IsAgreeTerms"].Data = true;
            Assert.Equal(new[] { "no match" }, form.Errors);

            form["ComfirmPassword"].Data = "longenough";
            Assert.True(form.NoErrors);
            Assert.Equal("longenough", form.ToDictionary()["Password"]);
        }

        [Fact]
        public void ValidationAfterHoldsBackAutomaticChecks()
        {
            // With ValidationAfter set, setting an empty value on a Required field still leaves
            // the form without errors.
            var form = new FormDataSet { ValidationAfter = true };
            form["EMail"].ValidationRules.Required("required");
            form["EMail"].Data = "";
            Assert.True(form.NoErrors);
        }
    }
}
