/*
 * Backs a yes/no confirmation dialog that carries a list of scope mask models. The constructor
 * wires the Save and Cancel commands into Yes and No footer buttons and sets the header title.
 * Pressing either button raises Completed with true or false, and the caller then reads
 * ScopeMaskModels.
 */
namespace Scout.Plugins.Core.Client.Manager.CustomizableMasks
{
    using System;
    using System.Collections.Generic;

    using Scout.Infrastructure.Client;
    using Scout.Infrastructure.Client.Commands;
    using Scout.Infrastructure.Client.Dialog;



    public class OverwriteMasksDialogViewModel : ViewModelBase, IDialog
    {
        #region Constructors and Destructors

        public OverwriteMasksDialogViewModel(string title, List<ScopeMaskModel> scopeMaskModels)
        {
            this.SaveCommand = new DelegateCommand(this.OnSave);
            this.CancelCommand = new DelegateCommand(this.OnCancel);

            // Настройка заголовка
            this.HeaderSettings = new DialogHeaderSettings(title);

            // Создание кнопок для вывода
            DialogButton[] buttons =
            {
                DialogButton.CreateNoButton(this.CancelCommand),
                DialogButton.CreateYesButton(this.SaveCommand)
            };

            // Настройка дополнительных кнопок
            this.FooterSettings = new DialogFooterSettings(buttons);

            // The list is kept by reference, so IsChecked changes on its items are visible to the
            // caller that passed it.
            this.ScopeMaskModels = scopeMaskModels;
        }

        #endregion

        #region Properties

        public List<ScopeMaskModel> ScopeMaskModels { get; set; }

        public DelegateCommand SaveCommand { get; private set; }

        public DelegateCommand CancelCommand { get; private set; }

        #endregion

        #region Methods

        private void OnCancel()
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a NullReferenceException.
            var temp = this.Completed;

            if (temp != null)
            {
                temp(this, new DialogResultEventArgs(false));
            }
        }

        /// <summary>
        /// Yes button path: reports a positive result; nothing is saved here, and the outcome is
        /// left to Completed handlers.
        /// </summary>
        private void OnSave()
        {
            var temp = this.Completed;

            if (temp != null)
            {
                temp(this, new DialogResultEventArgs(true));
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Указывает, что диалог завершен. 
        /// Свойство DialogResult установлено в необходимое значение.
        /// </summary>
        public event EventHandler<DialogResultEventArgs> Completed;

        #endregion

        #region Implementation of IDialog

        public DialogHeaderSettings HeaderSettings { get; private set; }

        public DialogFooterSettings FooterSettings { get; private set; }

        #endregion

    }
}
