/*
 * Password-removal dialog that shows a masked numeric entry box and returns an OK result with the
 * typed text through its Result array. Each time the layout is built, it clears the box and shows
 * an error message chosen from a bit mask. SetUserData picks up the shared ModalParam that the
 * base deferred-close dialog uses for its result and closing.
 */
namespace Nano3Protection {
    using Nano3FactorySettings;
    using System.ComponentModel;
    using System.Resources;
    using System.Windows.Forms;
    using Properties = global::Nano3ProtectionRemovePassword.Properties;


    internal class RemoveDialogBox : Nano3FactorySettings.DeferredCloseDialogBox {
        /// <summary>
        /// Bit flags combined into one error mask. ShowError tests the incorrect-password flag
        /// first, so a mask of 3 shows only that message.
        /// </summary>
        public const int PREVIOUS_PASSWORD_INCORRECT = 1;
        public const int PREVIOUS_PASSWORD_FORMAT_INCORRECT = 2;
        /// <summary>
        /// The error index reads from Result, while the previous-password index reads from the
        /// userData array in SetUserData.
        /// </summary>
        private const int ARG_ERROR_INDEX = 1;
        private const int ARG_PREVIOUS_PASSWORD_INDEX = 2;
        private Nano3ProtectionUtilities.NumericTextBox passwordTextBox;
        private Label changePasswordExplanationTextBox;
        private Label textBox1;
        private Label errorLabel;
        private Label label4;
        private int error;

        public RemoveDialogBox() {
            this.InitializeComponent();
            this.Title = Properties.Resources.TITLE_DIALOG_BOX;
            // Tab index order in CommandButtonbar
            this.CommandBar.TabIndex = 1;
            this.CommandBar.buttonOK.TabIndex = 2;
            this.CommandBar.buttonCancel.TabIndex = 3;
            this.CommandBar.buttonHelp.TabIndex = 4;
            // Focus on OK button
            this.CommandBar.buttonOK.Focus();
        }

        public enum ModalResult {
            mrCancel,
            mrOk,
            mrError,
            mrNone
        }

        private void InitializeComponent() {
            ComponentResourceManager manager = new ComponentResourceManager(typeof(RemoveDialogBox));
            this.passwordTextBox = new Nano3ProtectionUtilities.NumericTextBox();
            this.label4 = new Label();
            this.changePasswordExplanationTextBox = new Label();
            this.textBox1 = new Label();
            this.errorLabel = new Label();
            base.SuspendLayout();
            manager.ApplyResources(this.passwordTextBox, "passwordTextBox");
            this.passwordTextBox.Name = "passwordTextBox";
            this.passwordTextBox.UseSystemPasswordChar = true;
            this.passwordTextBox.KeyDown += new KeyEventHandler(this.passwordTextBox_KeyDown);
            manager.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            manager.ApplyResources(this.changePasswordExplanationTextBox, "changePasswordExplanationTextBox");
            this.changePasswordExplanationTextBox.Name = "changePasswordExplanationTextBox";
            manager.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.Name = "textBox1";
            this.errorLabel.BackColor = System.Drawing.SystemColors.Control;
            manager.ApplyResources(this.errorLabel, "errorLabel");
            this.errorLabel.ForeColor = System.Drawing.Color.FromArgb(0xc0, 0, 0);
            this.errorLabel.Name = "errorLabel";
            manager.ApplyResources(this, "$this");
            base.Controls.Add(this.errorLabel);
            base.Controls.Add(this.textBox1);
            base.Controls.Add(this.changePasswordExplanationTextBox);
            base.Controls.Add(this.label4);
            base.Controls.Add(this.passwordTextBox);
            this.Name = "RemoveDialogBox";
            base.PSBackColor.AttributeName = "";
            base.PSBackColor.AttributeType = "";
            base.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.ASSIGN;
            base.PSVisible.AttributeName = "";
            base.PSVisible.AttributeType = "";
            base.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.ASSIGN;
            base.PSWidgetIdentifer.AttributeName = "";
            base.PSWidgetIdentifer.AttributeType = "";
            base.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.ASSIGN;
            base.Controls.SetChildIndex(this.passwordTextBox, 0);
            base.Controls.SetChildIndex(this.label4, 0);
            base.Controls.SetChildIndex(this.changePasswordExplanationTextBox, 0);
            base.Controls.SetChildIndex(this.textBox1, 0);
            base.Controls.SetChildIndex(this.errorLabel, 0);
            base.ResumeLayout(false);
            base.PerformLayout();
            base.CommandBar.DialogBoxStyle = GUILibraryInterfaces.DialogBox.DialogBoxStyle.DefaultStyle;
        }

        protected override bool ValidateDialog() {
            // Result[0] holds the ModalResult and Result[1] holds the raw text; the password
            // format is not checked here.
            this.Result[0] = RemoveDialogBox.ModalResult.mrOk;
            this.Result[1] = this.passwordTextBox.Text;
            return true;
        }

        private void ShowError() {
            this.CleanDialogBox();

            if((error & PREVIOUS_PASSWORD_INCORRECT) == PREVIOUS_PASSWORD_INCORRECT) {
                errorLabel.Text = Properties.Resources.tapedPswDiffError;
            }
            else if((error & PREVIOUS_PASSWORD_FORMAT_INCORRECT) == PREVIOUS_PASSWORD_FORMAT_INCORRECT) {
                errorLabel.Text = Properties.Resources.pswValueNotValidError;
            }
        }

        private void CleanDialogBox() {
            this.passwordTextBox.Text = string.Empty;
            this.errorLabel.Text = string.Empty;
        }

        public override void BuildLayout(string context) {
            base.BuildLayout(context);
            // Clearing first leaves the entry empty and shows no message when the mask is 0.
            this.CleanDialogBox();
            // Result[1] must hold a boxed int here, or the cast throws.
            this.error = (int)this.Result[ARG_ERROR_INDEX];
            this.ShowError();
        }

        public override void SetUserData(params object[] userData) {
            base.SetUserData(userData);
            // reset cursor: ensure the arrow cursor is displayed for the dialog box.
            this.Cursor = Cursors.Default;

            // Only a ModalParam at index 2 replaces modalParam; shorter or other user data leaves
            // it unchanged.
            if(userData != null && userData.Length > ARG_PREVIOUS_PASSWORD_INDEX && userData[ARG_PREVIOUS_PASSWORD_INDEX] is DeferredCloseDialogBox.ModalParam) {
                this.modalParam = (DeferredCloseDialogBox.ModalParam) userData[ARG_PREVIOUS_PASSWORD_INDEX];
            }
        }

        private void passwordTextBox_KeyDown(object sender, KeyEventArgs e) {
            if(e.KeyData == Keys.Return) {
                // Enter passes button index 1 to OnButtonClicked, the same path a button press
                // takes.
                this.OnButtonClicked(sender, 1);
            }
        }
    }
}
