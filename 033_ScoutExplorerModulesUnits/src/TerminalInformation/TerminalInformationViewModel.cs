/*
 * Backs the terminal panel of one unit: it shows the terminal number, type and firmware, and
 * offers three profile commands. Saving serializes TerminalProfile into an XML file under a
 * Profile root tagged with the device type. Loading checks that wrapper and the device type,
 * deserializes the inner node into TerminalProfile and raises TerminalProfileLoaded. Group apply
 * lets the user pick units in a dialog, sends the current profile to their terminals, then reports
 * counts and the affected unit ids.
 */
using System;
using System.Runtime.Serialization;
using System.Xml;
using Microsoft.Win32;
using Scout.Explorer.Modules.Units.Filtration;
using Scout.Explorer.Modules.Units.UnitInformation;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Dialog.Message;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.CoreDevices;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.TerminalProfiles;
using Scout.Plugins.Core.TerminalProfiles.Serialization;

namespace Scout.Explorer.Modules.Units.TerminalInformation
{
    public sealed class TerminalInformationViewModel : ViewModelBase
    {
        /// <summary>
        /// Receives the ids of the units whose terminals were sent the profile in a group apply,
        /// after the server answers. It may be null.
        /// </summary>
        private readonly Action<int[]> _onMassProfileApplyCallback;

        /// <summary>
        /// Raised only when a profile loaded from file has replaced TerminalProfile. Saving and
        /// group apply never raise it.
        /// </summary>
        public event TerminalProfileChangedDelegate TerminalProfileLoaded;
        
        public TerminalProfileDto TerminalProfile { get; private set; }

        public UnitViewModel Unit { get; }

        public bool IsSilverlight { get; }

        public bool CanEdit { get; }

        public string TerminalNumber { get; }

        public string TerminalType { get; }

        public string FirmwareVersion { get; }

        public DelegateCommand SaveProfileCommand { get; }

        /// <summary>
        /// IsSilverlight is set to false in the constructor, so saving and loading depend only on
        /// CanEdit.
        /// </summary>
        public bool CanSaveProfile => CanEdit && !IsSilverlight;

        public DelegateCommand LoadProfileCommand { get; }

        public bool CanLoadProfile => CanEdit && !IsSilverlight;

        public DelegateCommand ApplyForUnitsGroupCommand { get; }

        public bool CanApplyProfileForUnitsGroup => CanEdit;

        public TerminalInformationViewModel(UnitViewModel unit, TerminalProfileDto profile,
            Action<int[]> onMassProfileApplyCallback)
        {
            _onMassProfileApplyCallback = onMassProfileApplyCallback;

            Unit = unit;
            TerminalProfile = profile;

            // This is a lifted comparison: a missing unit or inner unit gives null, and null >
            // Reader is false. So only roles above Reader can edit.
            CanEdit = Unit?.Unit?.Role > PositionRole.Reader;

            TerminalNumber = String.Format("{0}: {1}.", Properties.Resources.TerminalInformation_TerminalNumber, Unit?.TerminalSerialId);

            // Without a terminal the type text is null, and the line shows just the label followed
            // by ": .".
            var terminalType = Unit?.Terminal != null ? ScoutDevices.ConvertToText(Unit.Terminal.DeviceId.DeviceType) : null;
            TerminalType = String.Format("{0}: {1}.", Properties.Resources.TerminalInformation_TerminalType, terminalType);

            FirmwareVersion = String.Format("{0}: {1}.", Properties.Resources.TerminalInformation_FirmwareVersion, Unit?.Firmware);

            IsSilverlight = false;

            SaveProfileCommand = new DelegateCommand(SaveProfile, () => CanSaveProfile);
            LoadProfileCommand = new DelegateCommand(LoadProfile, () => CanLoadProfile);
            ApplyForUnitsGroupCommand = new DelegateCommand(ApplyForUnitsGroup, () => CanApplyProfileForUnitsGroup);
        }

        private void SaveProfile()
        {
            if (Unit?.Terminal == null || TerminalProfile == null)
                return;

            var saveFileDialog = new SaveFileDialog
            {
                Filter = "xml files (*.xml)|*.xml",
                DefaultExt = ".xml",
                FileName = $"{Unit.StateNumber} {Unit.Name}"
            };
            var saveFileResult = saveFileDialog.ShowDialog(System.Windows.Application.Current?.MainWindow);
            if (saveFileResult != true)
                return;

            var saveFileName = saveFileDialog.FileName;

            var serializedProfile = new TerminalProfilesWriter().SerializeProfile(TerminalProfile);
            if (String.IsNullOrEmpty(serializedProfile))
                return;

            // The serialized text is parsed so its first node can be imported under a new Profile
            // root that carries the device type. LoadProfile expects exactly this layout.
            var xml = new XmlDocument();
            xml.LoadXml(serializedProfile);
            if (xml.FirstChild == null)
                return;

            var result = new XmlDocument();
            var root = result.CreateElement("Profile");
            // The device type is written as a Guid string, which LoadProfile reads back with
            // Guid.TryParse.
            root.SetAttribute("Device", Unit.Terminal.DeviceId.DeviceType.ToString());
            root.AppendChild(result.ImportNode(xml.FirstChild, true));
            result.AppendChild(root);

            result.Save(saveFileName);
        }

        private void LoadProfile()
        {
            if (Unit?.Terminal == null || TerminalProfile == null)
                return;

            var openFileDialog = new OpenFileDialog
            {
                Filter = "xml files (*.xml)|*.xml",
                DefaultExt = ".xml"
            };
            var openFileResult = openFileDialog.ShowDialog(System.Windows.Application.Current?.MainWindow);
            if (openFileResult != true)
                return;

            var openFileName = openFileDialog.FileName;
            // With no resolver, external DTDs or entities named in the chosen file are not fetched
            // while loading.
            var loadResult = new XmlDocument { XmlResolver = null };
            try
            {
                // Malformed XML, an I/O error, and any other exception each get their own alert
                // and end the load.
                loadResult.Load(openFileName);
            }
            catch (XmlException)
            {
                DialogHelper.ShowAlertMessage(Properties.Resources.UnitInformation_FileIsNotXml, null);
                return;
            }
            catch (System.IO.IOException)
            {
                DialogHelper.ShowAlertMessage(Properties.Resources.UnitInformation_FileNowOpenAnotherProgram, null);
                return;
            }
            catch
            {
                DialogHelper.ShowAlertMessage(Properties.Resources.UnitInformation_UnknownError, null);
                return;
            }

            try
            {
                var root = loadResult.FirstChild;
                // Each structural check throws SerializationException, so every malformed file
                // ends in the same invalid-profile alert below.
                if (root == null || root.Name != "Profile" || root.FirstChild == null)
                    throw new SerializationException();

                var deviceAttribute = root.Attributes?["Device"];

                if (deviceAttribute == null)
                    throw new SerializationException();

                // Files written by SaveProfile hold a Guid here. An integer is also accepted and
                // converted by ScoutDevices.ConvertFromObsolete, but a Guid.Empty result rejects
                // the file.
                if (!Guid.TryParse(deviceAttribute.Value, out var device))
                {
                    if (!int.TryParse(deviceAttribute.Value, out var obsolete))
                        throw new SerializationException();

                    device = ScoutDevices.ConvertFromObsolete(obsolete);
                    if (device == Guid.Empty)
                        throw new SerializationException();
                }

                // A type mismatch doesn't block loading. The user is asked to confirm, and
                // SetProfile runs only inside the dialog callback on Yes, so the return below
                // keeps it from also running unconditionally.
                if (device != Unit.Terminal.DeviceId.DeviceType)
                {
                    DialogHelper.ShowMessage(
                        "Тип текущего устройства и профиля настроек не совпадают. Хотите продолжить?",
                        MessageButtons.YesNo, dialogResult =>
                        {
                            if (dialogResult == true)
                                SetProfile(root.FirstChild);
                        });
                    return;
                }

                SetProfile(root.FirstChild);
            }
            catch (NullReferenceException)
            {
                DialogHelper.ShowAlertMessage(Properties.Resources.UnitInformation_LoadProfileInvalidError, null);
            }
            catch (SerializationException)
            {
                DialogHelper.ShowAlertMessage(Properties.Resources.UnitInformation_LoadProfileInvalidError, null);
            }
        }

        private void SetProfile(XmlNode profileXml)
        {
            if (Unit == null || TerminalProfile == null)
                return;

            try
            {
                var tpReader = new TerminalProfilesReader();
                // A null result ends quietly. The caught exceptions become the invalid-profile
                // alert.
                var profile = tpReader.DeserializeProfile(profileXml?.OuterXml);
                if (profile == null)
                    return;

                // The loaded settings take over, but this unit's terminal id and the existing
                // profile id are kept, so the file's ids never replace them.
                profile.TerminalId = Unit.TerminalId;
                profile.ProfileId = TerminalProfile.ProfileId;

                TerminalProfile = profile;
                RaiseTerminalProfileChanged(TerminalProfile);
            }
            catch (NullReferenceException)
            {
                DialogHelper.ShowAlertMessage(Properties.Resources.UnitInformation_LoadProfileInvalidError, null);
            }
            catch (SerializationException)
            {
                DialogHelper.ShowAlertMessage(Properties.Resources.UnitInformation_LoadProfileInvalidError, null);
            }
        }

        private void RaiseTerminalProfileChanged(TerminalProfileDto terminalProfile) => TerminalProfileLoaded?.Invoke(this, new TerminalProfileChangedDelegateArgs(terminalProfile));

        private void ApplyForUnitsGroup()
        {
            if (!CanEdit)
                return;

            // IsBusy stays set across the group fetch, the dialog and the update request. It is
            // cleared only on cancel or after the result message.
            IsBusy = true;
            UnitsModel.Instance?.GetUnitGroups(units =>
            {
                // The groups arrive in a callback, and the tree building and window display are
                // posted to the UI thread.
                ThreadExtensions.BeginInvokeInUiThread(() =>
                {
                    int[] currentUnitIds = null;
                    // The current unit is passed for preselection only when its role is Dispatcher
                    // or higher; otherwise null is passed.
                    if (Unit?.Role >= PositionRole.Dispatcher)
                        currentUnitIds = new[] {Unit.UnitId};

                    var treeData = UnitProfileCheckableTreeHelper.BuildUnitsTreeWithExpanding(units, currentUnitIds,
                        new Guid[] {}, PositionRole.Dispatcher);
                    var treeDataSelected = UnitProfileCheckableTreeHelper.GetSelectedItems(treeData);

                    var filterApplyTargetsViewModel =
                        new UnitProfileApplyTargetsViewModel(treeData, treeDataSelected);

                    var dialogView = new UnitProfileApplyTargetsView {ViewModel = filterApplyTargetsViewModel};
                    DialogHelper.ShowWindow(dialogView, filterApplyTargetsViewModel, dialogResult =>
                    {
                        // Cancelling clears IsBusy and sends nothing.
                        if (dialogResult != true)
                        {
                            IsBusy = false;
                            return;
                        }

                        var selectedUnits = filterApplyTargetsViewModel.GetSelectedTargets();

                        // The two lists grow in step, and a selected unit without a terminal is
                        // skipped in both. Example: three selected units, one without a terminal,
                        // give two terminal ids to update and two unit ids for the callback.
                        var unitsTerminalsId = new System.Collections.Generic.List<int>(selectedUnits?.Length ?? 0);
                        var unitIds = new System.Collections.Generic.List<int>(selectedUnits?.Length ?? 0);
                        if (selectedUnits != null)
                            foreach (var unit in selectedUnits)
                                if (unit?.Terminal != null)
                                {
                                    unitsTerminalsId.Add(unit.Terminal.TerminalId);
                                    unitIds.Add(unit.UnitId);
                                }

                        var newTerminalProfile = TerminalProfile;

                        UnitsModel.Instance.RequestUpdateTerminalProfilesFor(newTerminalProfile,
                            unitsTerminalsId.ToArray(), updateResponse =>
                            {
                                // A missing response or list counts as zero. Example: 4 updated
                                // and 1 failed shows both lines, while 0 failed shows only the
                                // updated line.
                                var successCount = updateResponse?.SuccessTerminalsSerialIds?.Length ?? 0;
                                var failureCount = updateResponse?.FailureTerminalsSerialIds?.Length ?? 0;


                                var dialogMessage = new System.Text.StringBuilder();
                                dialogMessage.Append(String.Format("{0}: {1}.",
                                    Properties.Resources.UnitInformationViewModel_Profiles_updated, successCount));

                                if (failureCount != 0)
                                    dialogMessage.Append(string.Format("{0}: {1}.",
                                       Properties.Resources.UnitInformationViewModel_Profiles_not_updated, failureCount));

                                // The callback gets every unit id that was sent, not only those
                                // whose terminals succeeded.
                                _onMassProfileApplyCallback?.Invoke(unitIds.ToArray());

                                DialogHelper.ShowMessage(dialogMessage.ToString(), MessageButtons.Ok, null);
                                IsBusy = false;
                            });
                    });
                });
            });
        }
    }

    /// <summary>
    /// Carries the profile that replaced TerminalProfile when TerminalProfileLoaded is raised.
    /// </summary>
    public class TerminalProfileChangedDelegateArgs
    {
        public TerminalProfileChangedDelegateArgs(TerminalProfileDto terminalProfile)
        {
            TerminalProfile = terminalProfile;
        }

        public TerminalProfileDto TerminalProfile { get; set; }
    }
}
