/*
 * Runs the remove-password function service end to end against the in-memory drive. Each test
 * writes a starting password, starts the service on its own thread, then finds the service's
 * dialog and message boxes by polling the application's open forms, and answers them on the forms'
 * own thread. AssertEnded then joins that thread and checks that parameter synchro was restored
 * and what password the drive holds. Open forms, and the drive that each test builds, are reached
 * from both threads, and open forms are shared by the whole process, so tests must not run in
 * parallel.
 */
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests {
    using ArchitectureLayer.Architecture;
    using DD.SysDev.Device;
    using GUILibrary.DialogBox;
    using Nano3Protection;
    using System;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Windows.Forms;
    using Xunit;
    using Resources = global::Nano3ProtectionRemovePassword.Properties.Resources;

    /// <summary>
    /// Runs the function service on the stand-in drive as the host does, and answers its dialog
    /// and message boxes as a user would.
    /// </summary>
    public class RemovePasswordTests {
        private readonly DeviceBrick drive = new DeviceBrick(new Kernel());
        private readonly Nano3ProtectionManager protectionManager;
        private const int WM_KEYDOWN = 0x100;
        private const int WM_CHAR = 0x102;
        private Thread service;
        /// <summary>
        /// The dialog answered last. Dialog skips it, so the next wait returns the following dialog
        /// and not one that is still closing.
        /// </summary>
        private Form answeredDialogBox;

        public RemovePasswordTests() {
            this.protectionManager = new Nano3ProtectionManager(this.drive);
        }

        [Fact]
        public void TypingTheDrivePasswordRemovesIt() {
            this.Start("1234");
            this.Submit("1234");
            // Checked while the success message is still open; AssertEnded later expects synchro
            // to be back on.
            Assert.True(this.drive.SynchroSuspended);
            this.CloseMessage(Resources.PROTECTION_PASSWORD_DELETION_SUCCESSFULL);
            this.AssertEnded(0);
        }

        [Fact]
        public void AWrongOrMalformedPasswordReopensTheDialogWithItsError() {
            this.Start("1234");
            this.TypeAndPressReturn("43a21");
            Assert.Equal(Resources.tapedPswDiffError, this.DialogText("errorLabel"));
            Assert.Equal(string.Empty, this.DialogText("passwordTextBox"));
            Assert.Equal(1234, this.protectionManager.ReadPassword());
            this.Submit("70000");
            Assert.Equal(Resources.pswValueNotValidError, this.DialogText("errorLabel"));
            this.Submit("1234");
            this.CloseMessage(Resources.PROTECTION_PASSWORD_DELETION_SUCCESSFULL);
            this.AssertEnded(0);
        }

        [Fact]
        public void CancelOrClosingTheWindowEndsAndKeepsThePassword() {
            this.Start("1234");
            // Both runs reuse the same drive, and the second Start writes 1234 again before
            // starting a new service thread.
            this.Answer(dialogBox => dialogBox.CommandBar.buttonCancel.PerformClick());
            this.AssertEnded(1234);
            this.Start("1234");
            this.Answer(dialogBox => dialogBox.Close());
            this.AssertEnded(1234);
        }

        [Fact]
        public void ADriveReadingOneTakesTheTypedPasswordThenRemovesIt() {
            this.Start("1");
            this.Submit("5678");
            this.CloseMessage(Resources.PROTECTION_PASSWORD_DELETION_SUCCESSFULL);
            this.AssertEnded(0);
        }

        [Fact]
        public void ARefusedWriteIsReportedAndEnds() {
            this.Start("1234");
            // Set after Start, so Start's write of 1234 goes through and only the service's own
            // write is refused. The drive therefore still reads 1234.
            this.drive.Offline = true;
            this.Submit("1234");
            this.CloseMessage(Resources.PROTECTION_PASSWORD_DELETION_FAILED);
            this.AssertEnded(1234);
        }

        [Theory]
        [InlineData("65535", true)]
        [InlineData("65536", false)]
        [InlineData("", false)]
        [InlineData("+12", false)]
        public void IsValidPasswordTakesDigitsFrom0To65535(string password, bool valid) {
            Assert.Equal(valid, Nano3ProtectionUtilities.IsValidPassword(password));
        }

        private void Start(string drivePassword) {
            this.protectionManager.WritePassword(drivePassword);
            this.service = new Thread(() => new Nano3ProtectionRemovePassword(this.drive).Execute());
            this.service.Start();
        }

        private void AssertEnded(int drivePassword) {
            // Join waits up to 10 seconds. False means the service thread is still running.
            Assert.True(this.service.Join(10000));
            Assert.False(this.drive.SynchroSuspended);
            Assert.Equal(drivePassword, this.protectionManager.ReadPassword());
        }

        /// <summary>
        /// Waits for a dialog not yet answered.
        /// </summary>
        private BaseDialogBox Dialog() {
            return (BaseDialogBox) WaitForForm(form => form.Name == "RemoveDialogBox" && form != this.answeredDialogBox);
        }

        private void Answer(Action<BaseDialogBox> answer) {
            BaseDialogBox dialogBox = this.Dialog();
            this.answeredDialogBox = dialogBox;
            // BeginInvoke runs the answer on the dialog's own thread without making the test
            // thread wait for it. A click that opens another modal box therefore cannot hold the
            // test.
            dialogBox.BeginInvoke((Action) (() => answer(dialogBox)));
        }

        private void Submit(string password) {
            this.Answer(dialogBox => {
                dialogBox.Controls["passwordTextBox"].Text = password;
                dialogBox.CommandBar.buttonOK.PerformClick();
            });
        }

        /// <summary>
        /// Sends the password box the window messages of typing the text, then of pressing Return.
        /// </summary>
        private void TypeAndPressReturn(string text) {
            MethodInfo windowProcedure = typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);
            this.Answer(dialogBox => {
                Control passwordTextBox = dialogBox.Controls["passwordTextBox"];
                // Calls Control.WndProc by reflection with a message built on the text box's
                // handle. Each character then goes through the control's own key handling, as real
                // typing would.
                Action<int, int> send = (message, key) => windowProcedure.Invoke(passwordTextBox, new object[] { Message.Create(passwordTextBox.Handle, message, (IntPtr) key, IntPtr.Zero) });
                foreach(char character in text) {
                    send(WM_CHAR, character);
                }
                send(WM_KEYDOWN, (int) Keys.Return);
            });
        }

        private string DialogText(string controlName) {
            Form dialogBox = this.Dialog();
            // Controls are read on the thread that created them, so Invoke reads the text there
            // and returns it to the test thread.
            return (string) dialogBox.Invoke((Func<string>) (() => dialogBox.Controls[controlName].Text));
        }

        private void CloseMessage(string message) {
            // Matched by type name. The shown text is taken from the form's private msgbox_text
            // field, because it is not exposed otherwise.
            Form messageBox = WaitForForm(form => form.GetType().Name == "MessageBoxForm");
            Assert.Equal(Resources.TITLE_DIALOG_BOX, messageBox.Text);
            Assert.Equal(message, messageBox.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(messageBox));
            messageBox.BeginInvoke((Action) messageBox.Close);
        }

        private static Form WaitForForm(Func<Form, bool> match) {
            // 200 tries at 50 ms apart, about 10 seconds, before the TimeoutException.
            for(int wait = 0; wait < 200; wait++) {
                Form form = OpenForms().FirstOrDefault(open => open.Visible && open.IsHandleCreated && match(open));
                if(form != null) {
                    return form;
                }
                Thread.Sleep(50);
            }
            throw new TimeoutException("No such form opened.");
        }

        private static Form[] OpenForms() {
            try {
                // The service thread may open or close forms during enumeration. The resulting
                // InvalidOperationException gives an empty array, so WaitForForm simply tries
                // again on its next pass.
                return Application.OpenForms.Cast<Form>().ToArray();
            }
            catch(InvalidOperationException) {
                return new Form[0];
            }
        }
    }
}
