namespace Nano3Protection {
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// The password rules and the box that the password is typed in.
    /// </summary>
    public static class Nano3ProtectionUtilities {
        /// <summary>
        /// True for a password: digits only, from 0 to 65535.
        /// </summary>
        public static bool IsValidPassword(string password) {
            ushort value;
            return ushort.TryParse(password, out value) && password.All(IsDigit);
        }

        private static bool IsDigit(char character) {
            return character >= '0' && character <= '9';
        }

        /// <summary>
        /// Text box that lets only digits and control keys be typed.
        /// </summary>
        public class NumericTextBox : TextBox {
            protected override void OnKeyPress(KeyPressEventArgs e) {
                e.Handled = !IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar);
                base.OnKeyPress(e);
            }
        }
    }
}
