namespace Nano3FactorySettings {
    using GUILibrary.DialogBox;
    using System;
    using System.Linq;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// Dialog that hands its result to a caller on another thread and, for a result in the
    /// caller's wait table, stays open until the caller lets it close.
    /// </summary>
    public class DeferredCloseDialogBox : BaseDialogBox {
        protected ModalParam modalParam;
        private bool answered;

        /// <summary>
        /// What the dialog and its caller exchange.
        /// </summary>
        public class ModalParam {
            public readonly EventWaitHandle BeforeClosing = new AutoResetEvent(false);
            public readonly EventWaitHandle CloseDialogBox = new AutoResetEvent(false);
            internal readonly object[] waitTable;

            public ModalParam(params object[] waitTable) {
                this.waitTable = waitTable;
            }

            public object Result { get; internal set; }

            public object[] Param { get; internal set; }
        }

        protected override void OnButtonClicked(object sender, int buttonId) {
            if(buttonId == 1 && this.ValidateDialog()) {
                this.Answer(this.Result[0]);
                this.Close();
            }
            else if(buttonId == 2) {
                this.Close();
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e) {
            this.Answer(null);
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Answers the caller once; a result in the wait table waits for CloseDialogBox.
        /// </summary>
        private void Answer(object result) {
            if(this.answered) {
                return;
            }
            this.answered = true;
            this.modalParam.Result = result;
            this.modalParam.Param = this.Result.Skip(1).ToArray();
            this.modalParam.BeforeClosing.Set();
            if(result != null && Array.IndexOf(this.modalParam.waitTable, result) >= 0) {
                this.modalParam.CloseDialogBox.WaitOne();
            }
        }
    }
}
