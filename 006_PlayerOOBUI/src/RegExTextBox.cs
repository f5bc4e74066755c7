/*
 * Text box that checks its text against a regular expression taken from Regular_Expression, or
 * from a built-in email pattern that ValidateControl writes into that property when the type is
 * Email.
 */
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace PlayerOOB.UI 
{
    public class RegExTextBox : TextBox    
    {
        #region RegEx types enumeration

        public enum TypeRegEx
        {
            None,
            Email,
        }

        #endregion

        #region properties

        public string Regular_Expression { get; set; }
        public TypeRegEx Regular_Expression_Type { get; set; }

        #endregion

        #region metodos

        public bool ValidateControl()
        {        

            switch (Regular_Expression_Type)
            {
                case TypeRegEx.Email:
                    Regular_Expression = @"^[\w!#$%&'*+\-/=?\^_`{|}~]+(\.[\w!#$%&'*+\-/=?\^_`{|}~]+)*@((([\-\w]+\.)+[a-zA-Z]{2,4})|(([0-9]{1,3}\.){3}[0-9]{1,3}))$";
                    break;
            }
            // With type None, Regular_Expression must already be set.
            return Regex.IsMatch(this.Text, Regular_Expression);
        }

        #endregion
    }
}
