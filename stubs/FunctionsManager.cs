// Stand-in for the host's functions manager and its message box settings.
namespace DD.FM {
    using System.Windows.Forms;

    /// <summary>
    /// Message box icons; the values are the Windows Forms ones.
    /// </summary>
    public enum MsgIco {
        allInformational = (int) MessageBoxIcon.Information
    }

    public enum MsgStyle {
        appModal
    }

    /// <summary>
    /// Message box buttons; the values are the Windows Forms ones.
    /// </summary>
    public enum MsgBt {
        btOK = (int) MessageBoxButtons.OK
    }

    /// <summary>
    /// How a message box looks.
    /// </summary>
    public class MsgConf {
        public MsgConf(MsgIco icon, MsgStyle style, MsgBt buttons, string title) {
            this.Icon = icon;
            this.Buttons = buttons;
            this.Title = title;
        }

        public MsgIco Icon { get; private set; }

        public MsgBt Buttons { get; private set; }

        public string Title { get; private set; }
    }
}

namespace DD.FM.Architecture {
    using GUILibrary.DialogBox;
    using System;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Shows the plug-ins' dialogs: each plug-in ships a *.dialogs file of "context=type" lines.
    /// </summary>
    public class FunctionsManagerBrick {
        public void DisplayComplexDialogBox(string context, params object[] userData) {
            string typeName = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dialogs")
                .SelectMany(File.ReadAllLines)
                .Select(line => line.Split(new[] { '=' }, 2))
                .First(mapping => mapping[0] == context)[1];
            using(BaseDialogBox dialogBox = (BaseDialogBox) Activator.CreateInstance(Type.GetType(typeName, true))) {
                dialogBox.SetUserData(userData);
                dialogBox.BuildLayout(context);
                dialogBox.ShowDialog();
            }
        }
    }
}
