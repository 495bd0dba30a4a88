// Stand-in for the host's GUI library: its base dialog, command bar and property models.
namespace GUILibraryInterfaces.Common {
    /// <summary>
    /// How a widget property is bound to a model attribute.
    /// </summary>
    public class PropertyModel {
        public enum OperationValue {
            ASSIGN
        }

        public string AttributeName;
        public string AttributeType;
        public OperationValue Operation;
    }
}

namespace GUILibraryInterfaces.DialogBox {
    public enum DialogBoxStyle {
        DefaultStyle
    }
}

namespace GUILibrary.DialogBox {
    using GUILibraryInterfaces.Common;
    using GUILibraryInterfaces.DialogBox;
    using System.Windows.Forms;

    /// <summary>
    /// The OK, Cancel and Help buttons at the bottom of a dialog.
    /// </summary>
    public class CommandButtonBar : FlowLayoutPanel {
        public readonly Button buttonOK = new Button { Text = "OK" };
        public readonly Button buttonCancel = new Button { Text = "Cancel" };
        public readonly Button buttonHelp = new Button { Text = "Help" };

        public CommandButtonBar() {
            this.Dock = DockStyle.Bottom;
            this.FlowDirection = FlowDirection.RightToLeft;
            this.Height = 34;
            this.Controls.AddRange(new Control[] { this.buttonHelp, this.buttonCancel, this.buttonOK });
        }

        public DialogBoxStyle DialogBoxStyle { get; set; }
    }

    /// <summary>
    /// Base dialog: slot 0 of Result is the modal result, the user data follow from slot 1 on.
    /// </summary>
    public class BaseDialogBox : Form {
        public readonly CommandButtonBar CommandBar = new CommandButtonBar();
        public readonly PropertyModel PSBackColor = new PropertyModel();
        public readonly PropertyModel PSVisible = new PropertyModel();
        public readonly PropertyModel PSWidgetIdentifer = new PropertyModel();

        public BaseDialogBox() {
            this.CommandBar.buttonOK.Click += (sender, e) => this.OnButtonClicked(sender, 1);
            this.CommandBar.buttonCancel.Click += (sender, e) => this.OnButtonClicked(sender, 2);
            this.CommandBar.buttonHelp.Click += (sender, e) => this.OnButtonClicked(sender, 3);
            this.Controls.Add(this.CommandBar);
        }

        public string Title {
            get { return this.Text; }
            set { this.Text = value; }
        }

        public object[] Result { get; private set; }

        public virtual void BuildLayout(string context) {
        }

        public virtual void SetUserData(params object[] userData) {
            this.Result = new object[userData.Length + 1];
            userData.CopyTo(this.Result, 1);
        }

        protected virtual bool ValidateDialog() {
            return true;
        }

        /// <summary>
        /// Button 1 is OK, 2 Cancel, 3 Help.
        /// </summary>
        protected virtual void OnButtonClicked(object sender, int buttonId) {
        }
    }
}
