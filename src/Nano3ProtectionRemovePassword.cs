namespace Nano3Protection {
    using ArchitectureLayer.Architecture;
    using ArchitectureLayer.Services;
    using DD.FM;
    using DD.FM.Architecture;
    using DD.SysDev.Architecture;
    using DD.SysDev.Device;
    using Nano3FactorySettings;
    using Nano3SystemServices.Common;
    using ParametersManager.Architecture;
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using Properties = global::Nano3ProtectionRemovePassword.Properties;

    /// <summary>
    /// Removes the device protection by checking the entered password against the drive and then
    /// writing "0".
    /// </summary>
    public class Nano3ProtectionRemovePassword : FunctionService {

        public const string _FunctionModelId = "RemovePasswordService";
        public const string _ServiceId = "RemovePasswordService";

        private readonly IDeviceBrick deviceBrick;

        private IParametersManagerPort parameterManager;
        private readonly FunctionsManagerBrick functionManager;

        private readonly Nano3ProtectionManager nano3ProtectionManager;
        private int errorMask;
        private string currentPassword = string.Empty;


        /// <summary>
        /// Function service constructor.
        /// </summary>
        /// <param name="serviceOwner"> the service owner DeviceBrick element.
        /// </param>
        public Nano3ProtectionRemovePassword(IArchitectureElement serviceOwner) : base(_FunctionModelId, _ServiceId, serviceOwner) {
            this.deviceBrick = (IDeviceBrick) serviceOwner;
            this.nano3ProtectionManager = new Nano3ProtectionManager((DeviceBrick) this.deviceBrick);
            this.parameterManager = this.deviceBrick.ParametersManager;
            // The functions manager is looked up under a fixed element path; the dialog is
            // displayed through it.
            this.functionManager = this.deviceBrick.Kernel.ElementsProvider.GetElement<FunctionsManagerBrick>("ATV12#FunctionModule#FunctionModule.DD.UserFunctions");
        }

        /// <summary>
        /// Loops the dialog until the password is removed, the removal fails with its message
        /// shown, or the user cancels. Parameter synchronisation stays suspended for the whole loop
        /// and is restored only after it ends.
        /// </summary>
        protected override bool ExecuteFunction() {
            bool closeDialog = false;
            errorMask = 0;

            // Freeze parameter synchronisation.
            this.nano3ProtectionManager.SuspendParameterSynchro();

            // Result wait table used to maintain the dialog while there are errors.
            DeferredCloseDialogBox.ModalParam closeRemoveDialogParam = new DeferredCloseDialogBox.ModalParam(RemoveDialogBox.ModalResult.mrOk);

            // loop
            do {
                // Show dialog box
                Thread showDialogTask = new Thread(ShowDialogBox);
                // Each pass runs the dialog on a new thread and blocks here until the dialog
                // signals BeforeClosing.
                showDialogTask.Start(closeRemoveDialogParam);
                // Wait for the dialog box action(Apply/OK or Cancel).
                closeRemoveDialogParam.BeforeClosing.WaitOne();
                // Check on value
                if(closeRemoveDialogParam.Result != null && (RemoveDialogBox.ModalResult) closeRemoveDialogParam.Result == RemoveDialogBox.ModalResult.mrOk) {
                    // Reset error mask
                    errorMask = 0;

                    // Save current password
                    currentPassword = (string) closeRemoveDialogParam.Param[0];

                    // Check the entered password format.
                    bool validPassword = Nano3ProtectionUtilities.IsValidPassword(currentPassword);
                    // Convert.ToUInt16 below relies on this check; a value outside 0..65535 would
                    // throw if it got through.
                    if(validPassword) {

                        // Entered password value
                        ushort currentPasswordValue = Convert.ToUInt16(currentPassword);

                        // Read drive password value
                        ushort driveProtectionPassword = nano3ProtectionManager.ReadPassword();

                        // synchronize UI text parameter with the protected parameter.
                        // Else 1st entry in UI will return an invalid value...
                        if(driveProtectionPassword == 1) {
                            // A drive value of 1 is first overwritten with the entered password
                            // and read back, so the comparison below then matches.
                            nano3ProtectionManager.WritePassword(currentPassword);
                            driveProtectionPassword = nano3ProtectionManager.ReadPassword();
                        }

                        if(driveProtectionPassword == currentPasswordValue) {
                            // Writing "0" clears the protection; the dialog closes whether the
                            // write succeeds or fails, since either outcome is reported.
                            closeDialog = this.nano3ProtectionManager.WritePassword("0");  // Reset the protection

                            if(closeDialog) {
                                CommonMessageBox.ShowModal(new MsgConf(MsgIco.allInformational, MsgStyle.appModal, MsgBt.btOK, Properties.Resources.TITLE_DIALOG_BOX), new List<string> {
                                        Properties.Resources.PROTECTION_PASSWORD_DELETION_SUCCESSFULL
                                    }, this.kernel);
                            }
                            else {
                                CommonMessageBox.ShowModal(new MsgConf(MsgIco.allInformational, MsgStyle.appModal, MsgBt.btOK, Properties.Resources.TITLE_DIALOG_BOX), new List<string> {
                                        Properties.Resources.PROTECTION_PASSWORD_DELETION_FAILED
                                    }, this.kernel);
                                closeDialog = true;
                            }

                        }
                        else {
                            // A mismatch leaves closeDialog false, so the dialog reopens with this
                            // flag shown.
                            errorMask |= RemoveDialogBox.PREVIOUS_PASSWORD_INCORRECT;  // Protected password is wrong, display error message
                        }

                    }
                    else {
                        errorMask |= RemoveDialogBox.PREVIOUS_PASSWORD_FORMAT_INCORRECT;  // Password format is wrong, display error message
                    }
                }
                else {
                    // A null or non-OK result ends the loop.
                    closeDialog = true;   // Cancel button was pressed, exit dialog box
                }

                // Close dialog box.
                closeRemoveDialogParam.CloseDialogBox.Set();
                // Joining before the next pass keeps only one dialog thread alive, and errorMask
                // is read by the next ShowDialogBox after it is set.
                showDialogTask.Join();  // Wait for the dialog box task to finished.
            } while(!closeDialog);

            // Unfreeze parameter synchronisation.
            this.nano3ProtectionManager.RestoreParameterSynchro();

            // Always true, whether the password was removed, the removal failed, or the user
            // cancelled.
            return true;
        }

        private void ShowDialogBox(object param) {
            // Display dialog box
            this.functionManager.DisplayComplexDialogBox("RemovePasswordServiceId", errorMask, currentPassword, param); // Context RemovePasswordServiceId is mapped to the 'RemoveDialogBox' class
        }
    }
}
