namespace Nano3SystemServices.Common {
    using ArchitectureLayer.Architecture;
    using DD.FM;
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    /// <summary>
    /// Message boxes of the system services.
    /// </summary>
    public static class CommonMessageBox {
        /// <summary>
        /// Shows the lines in a modal message box with the conf's title, icon and buttons.
        /// </summary>
        public static DialogResult ShowModal(MsgConf msgConf, List<string> lines, Kernel kernel) {
            return MessageBox.Show(string.Join(Environment.NewLine, lines), msgConf.Title, (MessageBoxButtons) msgConf.Buttons, (MessageBoxIcon) msgConf.Icon);
        }
    }
}
